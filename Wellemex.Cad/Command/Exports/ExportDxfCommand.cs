/*
 * Saves the canvas as DXF to the path carried by ExportDxfCommandParameters and returns the
 * canvas's result.
 */
namespace Wellemex.Cad.Command.Exports
{
    public class ExportDxfCommand : CADCommandBase
    {
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            var p = parameter as ExportDxfCommandParameters;
            return canvas.SaveAsDXF(p.Path);
        }
    }
    /// <summary>
    /// Holds the target file path, set once in the constructor.
    /// </summary>
    public class ExportDxfCommandParameters : ICADCommandParameters{
        public string Path { get; private set; }
        public ExportDxfCommandParameters(string path){
            this.Path = path;
        }
    }
}
