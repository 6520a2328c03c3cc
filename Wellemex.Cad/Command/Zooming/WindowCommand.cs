/*
 * Runs comandoZoomVentana, then redisplays once with the default argument, and returns the zoom
 * result.
 */
namespace Wellemex.Cad.Command.Zooming
{
	public class WindowCommand : CADCommandBase
	{
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            var res = canvas.CADControl.comandoZoomVentana();
            canvas.ForceRedisplay();

            return res;
        }
    }
}
