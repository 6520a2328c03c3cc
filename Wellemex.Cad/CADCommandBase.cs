/*
 * Base command: CanExecute requires a non-null canvas that accepts user input; Execute stays
 * abstract.
 */
namespace Wellemex.Cad {
    public abstract class CADCommandBase : ICADCommand {
        public virtual bool CanExecute(ICadCanvas canvas) {
            return canvas != null && canvas.AllowUserInput;
        }

        public abstract bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null);
    }
}
