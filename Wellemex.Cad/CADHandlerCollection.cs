/*
 * Maps handler IDs to CAD handles. Clean deletes each handle's entity from the control before
 * emptying the map, and Find scans the values for a handle.
 */
using System.Collections.Generic;
using WraperCAD;

namespace Wellemex.Cad {
    public class CADHandlerCollection : Dictionary<string, CADHandler> {

        public void Clean(WrapDibujoCAD CADControl) {
            foreach (CADHandler h in Values) {
                CADControl.borraEntidad(h.Item2);
            }
            Clear();
        }

        /// <summary>
        /// Keyed by HandlerID, so adding a second handler with the same ID throws
        /// ArgumentException.
        /// </summary>
        public void Add(CADHandler handler) {
            Add(handler.HandlerID, handler);
        }

        public CADHandler Find(long handler) {
            foreach (CADHandler h in Values) {
                if (h.Handler == handler) {
                    return h;
                }
            }
            // No handler with that handle was found.
            return null;
        }
    }
}
