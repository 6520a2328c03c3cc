/*
 * Zooms to one entity's extent. The handler comes from FitToEntityCommandParameters or, failing
 * that, from an interactive pick, and the zoom runs between two ForceRedisplay(true) calls.
 */
using System;

namespace Wellemex.Cad.Command.Zooming
{
    public class FitToEntityCommandParameters : ICADCommandParameters
    {
        public Int64 Handler { get; private set; }
        public FitToEntityCommandParameters(Int64 h) { Handler = h; }
    }
	public class FitToEntityCommand : CADCommandBase
	{
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            var p = parameter as FitToEntityCommandParameters;
            Int64 h = 0;
            if (p == null)
            {
                canvas.CADControl.seleccionaEntidad("Seleccione entidad: ", ref h);
            }
            else
            {
                h = p.Handler;
            }

            // Rejects zero or negative handlers before any redisplay, including a cancelled pick
            // that leaves h at 0.
            if (h <= 0) return false;
            
            canvas.ForceRedisplay(true);
            
            var res = canvas.CADControl.comandoZoomExtension(h);
            
            canvas.ForceRedisplay(true);
            
            return res;
        }
    }
}
