/*
 * Runs the snapped distance command on the drawing control and returns only its boolean result.
 */
namespace Wellemex.Cad.Command.Meassuring
{
    public class SnappedRuleCommand:CADCommandBase
    {
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            // These zeroed locals are passed by reference; whatever points, distance and angle
            // come back are discarded.
            double x0 = 0.0;
            double y0 = 0.0;
            double z0 = 0.0;
            double x1 = 0.0;
            double y1 = 0.0;
            double z1 = 0.0;
            double distance = 0.0;
            double angle = 0.0;

            return canvas.CADControl.comandoDistanciaConSnap(ref x0, ref y0, ref z0, ref x1, ref y1, ref z1, ref distance, ref angle);
        }
    }
}
