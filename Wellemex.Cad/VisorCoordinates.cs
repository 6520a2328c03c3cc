/*
 * Plain data holder for X and Y extents, a Z value and the integer viewport width and height.
 */
namespace Wellemex.Cad {
    public class VisorCoordinates {
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
        public double Z { get; set; }
        public int ViewportWidth { get; set; }
        public int ViewportHeight { get; set; }
    }

}
