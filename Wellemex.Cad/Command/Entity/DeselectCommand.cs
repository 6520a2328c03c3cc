/*
 * Calls deselecciona on the drawing control. It passes the handler when DeselectCommandParameters
 * are given and uses the no-argument form for any other or null parameter. It always returns true.
 */
using System;

namespace Wellemex.Cad.Command.Entity
{
    public class DeselectCommandParameters : ICADCommandParameters
    {
        public Int64 Handler { get; private set; }
        public DeselectCommandParameters(Int64 h) { Handler = h; }
    }
    public class DeselectCommand : CADCommandBase
    {
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            var p = parameter as DeselectCommandParameters;
            if (p == null)
                canvas.CADControl.deselecciona();
            else
                canvas.CADControl.deselecciona(p.Handler);
            return true;
        }
    }
}
