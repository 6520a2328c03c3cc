/*
 * Runs comandoFusionPolilineas. It uses the native handler resolved from a
 * CADCommandEntityHandlerParameter when one is given, otherwise no arguments, and returns the
 * control's result.
 */
namespace Wellemex.Cad.Command.VertexManipulation
{
    public class MergePolylinesCommand:CADCommandBase
    {
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            var p = parameter as CADCommandEntityHandlerParameter;
            if (p != null)
                return canvas.CADControl.comandoFusionPolilineas(p.NativeHandler);
            return canvas.CADControl.comandoFusionPolilineas();
        }
    }
}
