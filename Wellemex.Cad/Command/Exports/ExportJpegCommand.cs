/*
 * Calls SaveAsImg with its defaults and always reports success.
 */
namespace Wellemex.Cad.Command.Exports
{
	public class ExportJpegCommand : CADCommandBase
	{
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            canvas.SaveAsImg();
            return true;
        }
    }
}
