using System;

namespace Wellemex.Cad {
    /// <summary>
    /// Tuple containing a string ID and a long CAD handler.
    /// </summary>
    public class CADHandler : Tuple<string, long> {
        /// <summary>
        /// Key under which CADHandlerCollection stores this handler.
        /// </summary>
        public string HandlerID { get { return Item1; } }
        /// <summary>
        /// Handle passed to the control's entity calls.
        /// </summary>
        public long Handler { get { return Item2; } }

        public CADHandler(string item1, long item2) : base(item1, item2) {
        }
    }
}
