/*
 * Holds a bitmask of entity reference modes and pushes it to the canvas's CAD control. Each
 * boolean property sets or clears its bit, and the result is sent at once through Apply. While
 * Enabled is false, Apply sends 0 instead, and the stored mask is kept. Enabled starts false, and
 * Switch toggles it.
 */
using System.ComponentModel;

namespace Wellemex.Cad {
    public class EntityReferenceMode : INotifyPropertyChanged {
        /// <summary>
        /// The flags are distinct bits (1, 2, 8, 16), so they combine with OR; for example,
        /// FinalPoint plus NearestPoint gives Mode 17.
        /// </summary>
        public const int FINAL_POINT = 1;
        public const int MIDDLE_POINT = 2;
        public const int POINT_MASK = 8;
        public const int NEAREST_POINT =16;

        private ICadCanvas owner;

        public EntityReferenceMode(ICadCanvas canvas) {
            this.owner = canvas;
        }

        public int Mode {
            get;
            private set;
        }

        public bool FinalPoint {
            get {
                return IsActive(FINAL_POINT);
            }
            set {
                SetActive(FINAL_POINT, value); Notify("FinalPoint");
            }
        }

        public bool PointMask {
            get {
                return IsActive(POINT_MASK);
            }
            set {
                SetActive(POINT_MASK, value); Notify("PointMask");
            }
        }

        public bool MiddlePoint {
            get {
                return IsActive(MIDDLE_POINT);
            }
            set {
                SetActive(MIDDLE_POINT, value); Notify("MiddlePoint");
            }
        }

        public bool NearestPoint {
            get {
                return IsActive(NEAREST_POINT);
            }
            set {
                SetActive(NEAREST_POINT, value); Notify("NearestPoint");
            }
        }

        public bool Enabled {
            get; private set;
        }

        private bool IsActive(int mode) {
            // A nonzero AND means the bit is set; for example, Mode 10 with MIDDLE_POINT (2) gives
            // 2, which is true.
            return (Mode & mode) > 0;
        }

        private void SetActive(int mode, bool active) {
            if (active) {
                Mode = Mode | mode;
            } else {
                // For these flags, mode & 0xFFFFFF equals mode, so only that flag is cleared; for
                // example, Mode 11 without FINAL_POINT becomes 10.
                Mode = Mode & ~(mode & 0xFFFFFF);
            }
            // Every assignment is sent to the control, even when the bit was already in that
            // state.
            Apply(owner);
        }

        /// <summary>
        /// Mode is kept, so modes toggled while disabled apply once enabled again.
        /// </summary>
        public void Switch() {
            Enabled = !Enabled;
            Notify("Enabled");
            Apply(owner);
        }

        public void Apply(ICadCanvas canvas) {
            if (!Enabled) {
                // The first argument is true in both branches; only the mask differs.
                canvas.CADControl.setReferenciaEntidades(true, 0);
            } else {
                canvas.CADControl.setReferenciaEntidades(true, Mode);
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void Notify(string prop) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
        #endregion
    }
}
