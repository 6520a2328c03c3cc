using System.Collections.Generic;

namespace Wellemex.Cad {
    /// <summary>
    /// A Dictionary-type collection of CADLayer, with the layer name being the key type.
    /// </summary>
    public class CADLayerCollection : Dictionary<string, CADLayer> {
        /// <summary>
        /// No copy is made, so later changes to this collection show through the returned view.
        /// </summary>
        public IReadOnlyDictionary<string, CADLayer> AsReadOnly() {
            return this;
        }
    }
}
