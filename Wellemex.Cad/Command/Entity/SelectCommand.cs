/*
 * Selects an entity on the drawing control, either by a given handler or by prompting the user.
 */
using System;

namespace Wellemex.Cad.Command.Entity
{
    public class SelectCommandParameters : ICADCommandParameters
    {
        public Int64 Handler { get; private set; }
        public SelectCommandParameters(Int64 h) { Handler = h; }
    }
    public class SelectCommand : CADCommandBase
    {
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            var p = parameter as SelectCommandParameters;
            if (p == null)
            {
                Int64 h = 0;
                // In the prompt path the call's own result is ignored. Success means the returned
                // handler is positive, so an h left at 0 counts as failure.
                canvas.CADControl.seleccionaEntidad("Seleccione entidad:", ref h);
                return h > 0;
            }

            return canvas.CADControl.seleccionaEntidad(p.Handler);
        }
    }
}
