/*
 * Stores a segment in world coordinates and draws it on a CAD canvas as a line, with its
 * horizontal and vertical legs when asked, and with a label giving its world length to three
 * decimals. Set replaces all five values together, then raises one notification for Length. The
 * engine gets no way to edit the measure, because ValidateEdition returns false for every edit,
 * and every removal request is accepted.
 */
using System;
using Wellemex.Cad;
using WraperCAD;

namespace Wellemex.App.Editor.Models.Cad
{
    /// <summary>
    /// A measured distance between two points in world coordinates: drawn as a line with its
    /// length written at the middle, and with ShowXY also as its horizontal and vertical legs.
    /// </summary>
    public class CadMeasure : CADEntity
    {
        public double StartX { get; private set; }
        public double StartY { get; private set; }
        public double EndX { get; private set; }
        public double EndY { get; private set; }
        public bool ShowXY { get; private set; }

        /// <summary>
        /// Measured in world units, before any canvas transform: start (0,0) and end (3,4) give 5.
        /// </summary>
        public double Length => Math.Sqrt((EndX - StartX) * (EndX - StartX) + (EndY - StartY) * (EndY - StartY));

        public void Set(double x0, double y0, double x1, double y1, bool showXY)
        {
            StartX = x0;
            StartY = y0;
            EndX = x1;
            EndY = y1;
            ShowXY = showXY;
            // Only Length is announced, and only after all five values are in place.
            Notify(nameof(Length));
        }

        protected override void InternalRender(ICadCanvas canvas)
        {
            // Both ends are moved into the canvas's local coordinates before anything is drawn; z
            // is always 0.
            double x0 = StartX, y0 = StartY, z0 = 0, x1 = EndX, y1 = EndY, z1 = 0;
            canvas.CADCRS.FromWorldToLocal(ref x0, ref y0, ref z0);
            canvas.CADCRS.FromWorldToLocal(ref x1, ref y1, ref z1);

            cadHandlers.Add(new CADHandler("LINE", canvas.CADControl.nuevaLinea(x0, y0, 0, x1, y1, 0)));
            if (ShowXY)
            {
                // The X leg runs from the start to (x1, y0) and the Y leg from there to the end,
                // so from (0,0) to (3,4) the corner is at (3,0).
                cadHandlers.Add(new CADHandler("X", canvas.CADControl.nuevaLinea(x0, y0, 0, x1, y0, 0)));
                cadHandlers.Add(new CADHandler("Y", canvas.CADControl.nuevaLinea(x1, y0, 0, x1, y1, 0)));
            }

            // The text is a twentieth of the drawn line high.
            var height = Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0)) / 20;
            cadHandlers.Add(new CADHandler("TEXT", canvas.CADControl.nuevoTexto(Length.ToString("0.000"), (x0 + x1) / 2, (y0 + y1) / 2, 0,
                WrapDibujoCAD.alineacionTexto.kAlineacionInfCen, height, 0)));
        }

        protected override bool ValidateEdition(CADHandler handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z)
        {
            // Every edit the engine proposes is turned down, so ApplyEdition never has anything to
            // do.
            return false;
        }

        protected override void ApplyEdition(CADEditionData editionData)
        {
        }

        public override bool RemovalRequested(long handler)
        {
            // Accepts every removal, whatever the handler.
            return true;
        }
    }
}
