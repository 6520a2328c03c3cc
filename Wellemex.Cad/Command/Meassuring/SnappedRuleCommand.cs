namespace Wellemex.Cad.Command.Meassuring
{
    public class SnappedRuleCommand:CADCommandBase
    {
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            // The ref locals only receive the native outputs. They are discarded, and only the
            // native success flag is returned.
            double x = 0.0;
            double y = 0.0;
            double z = 0.0;
            double xx = 0.0;
            double yy = 0.0;
            double zz = 0.0;
            double d = 0.0;
            double ang = 0.0;

            return canvas.CADControl.comandoDistanciaConSnap(ref x, ref y, ref z, ref xx, ref yy, ref zz, ref d, ref ang);
        }
    }
}
