/*
 * Zooms by 1/0.85, about 1.176, the inverse of InCommand. One zoom in followed by one zoom out
 * gives 0.85 × 1.176 = 1.
 */
namespace Wellemex.Cad.Command.Zooming
{
    public class OutCommand : CADCommandBase
    {
        const double ZoomIncrement = 0.85;

        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            canvas.ForceRedisplay(true);
            canvas.CADDisplay.zoom(1 /ZoomIncrement);
            canvas.ForceRedisplay(true);
            return true;
        }
    }
}
