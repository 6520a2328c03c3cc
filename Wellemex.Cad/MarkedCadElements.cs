using System;
using System.Collections.Generic;

namespace Wellemex.Cad {

    // Initial vertex index and last one --> Mark values.
    public class MarkedCadElements : List<Tuple<uint, uint>> { }
}
