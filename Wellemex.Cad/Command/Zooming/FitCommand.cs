/*
 * Runs comandoZoomExtension between two ForceRedisplay(true) calls and returns the zoom command's
 * result.
 */
namespace Wellemex.Cad.Command.Zooming
{
	public class FitCommand : CADCommandBase
	{
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            canvas.ForceRedisplay(true);

            var res = canvas.CADControl.comandoZoomExtension();

            canvas.ForceRedisplay(true);

            return res;
        }
    }
}
