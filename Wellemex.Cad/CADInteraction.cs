using System.Collections.Generic;

namespace Wellemex.Cad {

    /// <summary>
    /// Represents a CAD user interaction with the drawing control.
    /// </summary>
    public class CADInteraction {
        public ICADCommand Command { get; private set; }
        public ICADCommandParameters Parameters { get; private set; }
        public ICADPresentationMetadata Metadata { get; private set; }

        /// <summary>
        /// Parameters is optional and may stay null. Command and Metadata are stored as given, with
        /// no null checks.
        /// </summary>
        public CADInteraction(ICADCommand cmd, ICADPresentationMetadata meta, ICADCommandParameters parameters = null) {
            this.Command = cmd;
            this.Parameters = parameters;
            this.Metadata = meta;
        }
    }

    /// <summary>
    /// A collection of CADInteractions
    /// </summary>
    public class CADInteractionCollection : List<CADInteraction> { }

}
