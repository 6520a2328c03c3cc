/*
 * Zooms the display by a factor of 0.85 on each run, with a forced redisplay before and after, and
 * always returns true.
 */
namespace Wellemex.Cad.Command.Zooming
{
    public class InCommand : CADCommandBase
    {
        const double ZoomIncrement = 0.85;

        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            canvas.ForceRedisplay(true);
            canvas.CADDisplay.zoom(ZoomIncrement);
            canvas.ForceRedisplay(true);
            return true;
        }
    }
}
