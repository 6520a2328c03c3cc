using System.Collections.Generic;

namespace Wellemex.Cad {
    /// <summary>
    /// A collection of MarkedCadElements.
    /// Using CADEntity-persistent IDs as keys.
    /// </summary>
    public class MarkedCADHandlersCollection : Dictionary<string, MarkedCadElements> {
    }
}
