namespace Wellemex.Cad {
    /// <summary>
    /// A highlighted 2D coordinate: a horizontal one is a Y value, a vertical one an X value. The
    /// canvas shares one instance between the requests for the same coordinate and counts them.
    /// The engine call that draws the mark is not in this tree: Apply only binds the mark to the
    /// canvas it is shown on, and Clear releases it.
    /// </summary>
    public class CadHighlightedCoordinates2d {
        private int _RefCounter = 1;

        public bool Horizontal { get; private set; }

        public double Coord { get; private set; }

        /// <summary>
        /// The canvas the mark was last applied to, null once cleared.
        /// </summary>
        public ICadCanvas Canvas { get; private set; }

        public CadHighlightedCoordinates2d(bool horizontal, double coord) {
            Horizontal = horizontal;
            Coord = coord;
        }

        public void Apply(ICadCanvas canvas) {
            Canvas = canvas;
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
            Canvas = null;
        }
    }
}
