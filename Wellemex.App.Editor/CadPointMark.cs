/*
 * Draws a point as a small cross: two line segments through (X, Y, Z) whose full length is Size.
 * The segments are created on each render and registered as handlers on the entity. Each
 * coordinate, Size and IsVisible call Notify only when the value actually differs. The mark
 * refuses removal and every edit, so it works as a fixed marker.
 */
using Wellemex.Cad;

namespace Wellemex.App.Editor
{
    public class CadPointMark : CADEntity
    {
        private bool _IsVisible;
        public bool IsVisible
        {
            get => _IsVisible;
            set
            {
                // Notify runs only on a real change, so setting the same value again is silent.
                if (value != _IsVisible)
                {
                    _IsVisible = value;
                    Notify(nameof(IsVisible));
                }
            }
        }

        private double _X;
        public double X
        {
            get => _X;
            set
            {
                if (value != _X)
                {
                    _X = value;
                    Notify(nameof(X));
                }
            }
        }

        private double _Y;
        public double Y
        {
            get => _Y;
            set
            {
                if (value != _Y)
                {
                    _Y = value;
                    Notify(nameof(Y));
                }
            }
        }

        private double _Z;
        public double Z
        {
            get => _Z;
            set
            {
                if (value != _Z)
                {
                    _Z = value;
                    Notify(nameof(Z));
                }
            }
        }

        private double _Size;
        public double Size
        {
            get => _Size;
            set
            {
                if (value != _Size)
                {
                    _Size = value;
                    Notify(nameof(Size));
                }
            }
        }

        /// <summary>
        /// Coordinates and size are written straight to the fields, so construction raises no
        /// Notify for them. Size defaults to 0.1, the full length of each stroke.
        /// </summary>
        public CadPointMark(double x, double y, double z, double size = 0.1)
        {
            _X = x;
            _Y = y;
            _Z = z;
            _Size = size;

            // This goes through the property on purpose. _IsVisible starts false, so this is a
            // real change and Notify runs for IsVisible.
            IsVisible = true;
        }

        /// <summary>
        /// This is the two-dimensional form, with Z fixed at 0.
        /// </summary>
        public CadPointMark(double x, double y, double size = 0.1)
        {
            _X = x;
            _Y = y;
            _Z = 0;
            _Size = size;

            IsVisible = true;
        }

        /// <summary>
        /// Always false, whatever the handler.
        /// </summary>
        public override bool RemovalRequested(long handler)
        {
            return false;
        }

        protected override void ApplyEdition(CADEditionData editionData)
        {
            // do nothing
        }

        /// <summary>
        /// Every edition is rejected, whatever the handler, state, index or target coordinates;
        /// ApplyEdition is likewise empty.
        /// </summary>
        protected override bool ValidateEdition(CADHandler handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z)
        {
            return false;
        }

        protected override void InternalRender(ICadCanvas canvas)
        {
            if (!IsVisible)
            {
                return;
            }

            // Half the size is the arm on each side of the centre. Size 0.1 gives r 0.05, so each
            // stroke is 0.1 long end to end before scaling.
            double r = this._Size*0.5;
            double fCenterX = this._X;
            double fCenterY = this._Y;
            double fCenterZ = this._Z;
            // With no CADCRS the coordinate conversion is skipped and the scale below is 1.
            if (canvas.CADCRS != null)
                canvas.CADCRS.FromWorldToLocal(ref fCenterX, ref fCenterY, ref fCenterZ);

            // Arms are scaled per axis by the CRS scale. With Scale.X of 2 and r of 0.05, the
            // horizontal stroke spans ±0.1 around the centre.
            double sx = r * (canvas.CADCRS?.Scale.X ?? 1);
            double sy = r * (canvas.CADCRS?.Scale.Y ?? 1);

            // Both strokes lie in the plane z = fCenterZ, and the ids returned here become the
            // handlers below.
            long verticalLine = canvas.CADControl.nuevaLinea(fCenterX, fCenterY - sy, fCenterZ, fCenterX, fCenterY + sy, fCenterZ);
            long horizontalLine = canvas.CADControl.nuevaLinea(fCenterX - sx, fCenterY, fCenterZ, fCenterX + sx, fCenterY, fCenterZ);

            // The handler names are swapped relative to the lines: "HORIZONTAL" holds the vertical
            // stroke and "VERTICAL" the horizontal one.
            this.cadHandlers.Add(new CADHandler("HORIZONTAL", verticalLine));
            this.cadHandlers.Add(new CADHandler("VERTICAL", horizontalLine));
        }
    }
}
