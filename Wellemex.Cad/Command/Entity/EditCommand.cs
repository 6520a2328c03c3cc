/*
 * Runs comandoEditar on the drawing control. It passes handler and index when
 * EditEntityCommandParameters are given and uses the no-argument form otherwise. The control's
 * result is returned.
 */
using System;
using System.Linq;

namespace Wellemex.Cad.Command.Entity
{
    public class EditEntityCommandParameters : ICADCommandParameters
    {
        public Int64 Handler { get; private set; }
        public int Index { get; private set; }
        /// <summary>
        /// Index defaults to -1 when the caller gives none.
        /// </summary>
        public EditEntityCommandParameters(Int64 h, int index=-1) {
            Handler = h;
            Index = index;
        }
    }
    public class EditCommand : CADCommandBase
    {
        public override bool Execute(ICadCanvas canvas, ICADCommandParameters parameter = null)
        {
            var p = parameter as EditEntityCommandParameters;
            if (p == null) return canvas.CADControl.comandoEditar();
            return canvas.CADControl.comandoEditar(p.Handler, p.Index);
        }
    }
}
