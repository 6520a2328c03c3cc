/*
 * Command contract: a per-canvas availability check plus Execute with optional parameters.
 */
namespace Wellemex.Cad
{
    public interface ICADCommand
    {
        bool CanExecute(ICadCanvas canvas);
        bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null);
    }
}
