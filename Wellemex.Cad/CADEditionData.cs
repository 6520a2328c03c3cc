/*
 * Record of one edit event, set once in the constructor, that CADEntity queues and passes to
 * ApplyEdition.
 */
namespace Wellemex.Cad {
    public class CADEditionData {
        public CAD_EDITION_STATE Type { get; private set; }
        public CADHandler Handler { get; private set; }
        /// <summary>
        /// CADEntity builds a record with a negative index only for the BlockStart and BlockEnd
        /// states.
        /// </summary>
        public int Index { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public CADEditionData(
            CAD_EDITION_STATE type, CADHandler handler, int index,
            double x, double y, double z
        ) {
            this.Type = type;
            this.Handler = handler;
            this.Index = index;
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
