/*
 * Toggles the canvas grid on each run and always reports success.
 */
namespace Wellemex.Cad.Command.Canvas
{
	public class ChangeGridVisibilityCommand : CADCommandBase
	{
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            canvas.ShowGrid = !canvas.ShowGrid;
            return true;
        }
    }
}
