/*
 * First-in, first-out queue of edits, drained by CADEntity.ApplyPendingEditions.
 */
using System.Collections.Generic;

namespace Wellemex.Cad {
    public class CADEditionsQueue : Queue<CADEditionData> {

    }
}
