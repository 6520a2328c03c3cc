namespace Wellemex.Cad {
    /// <summary>
    /// A highlighted 2D coordinate: a horizontal one is a Y value, a vertical one an X value. The
    /// canvas shares one instance between the requests for the same coordinate and counts them.
    /// The engine call that draws the mark is not in this tree, so Apply and Clear draw and erase
    /// nothing.
    /// </summary>
    public class CadHighlightedCoordinates2d {
        private int _RefCounter = 1;

        public bool Horizontal { get; private set; }

        public double Coord { get; private set; }

        public CadHighlightedCoordinates2d(bool horizontal, double coord) {
            Horizontal = horizontal;
            Coord = coord;
        }

        public void Apply(ICadCanvas canvas) {
        }

        public void IncRefCounter() {
            _RefCounter++;
        }

        /// <summary>
        /// Returns true when the last reference is released.
        /// </summary>
        public bool DecRefCounter() {
            return --_RefCounter <= 0;
        }

        public void Clear() {
        }
    }
}
