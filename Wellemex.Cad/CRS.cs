/*
 * Local coordinate system defined by an origin and a per-axis scale. World to local subtracts the
 * origin and then multiplies by Scale; local to world divides by Scale and then adds the origin.
 * The setters raise PropertyChanged only when the value actually changes. Each instance takes a
 * sequential ID from a static counter.
 */
using System.ComponentModel;
using System.Windows.Media.Media3D;

namespace Wellemex.Cad {
    public class CRS : INotifyPropertyChanged {

        /// <summary>
        /// Shared by all instances: the first instance gets ID 1, the next one 2.
        /// </summary>
        private static int _lastID = 0;
        private int ID = ++_lastID;

        public event PropertyChangedEventHandler PropertyChanged;

        private void Notify(string prop) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Built from the instance ID, for example "sl-3" for the third instance.
        /// </summary>
        private string _CADLocalSystemID {
            get {
                return $"sl-{ID}";
            }
        }
        private Point3D _Origin = new Point3D(0, 0, 0);
        public Point3D Origin {
            get {
                return _Origin;
            } set {
                if (_Origin != value) {
                    _Origin = value; Notify("Origin");
                }
            }
        }
        private Vector3D _Scale = new Vector3D(1, 1, 1);
        public Vector3D Scale {
            get {
                return _Scale;
            }
            set {
                if (_Scale != value) {
                    _Scale = value; Notify("Scale");
                }
            }
        }

        /// <summary>
        /// Example: with Origin (10,0,0) and Scale (2,2,2), world (13,1,0) gives the vector
        /// (3,1,0), so local (6,2,0).
        /// </summary>
        public Point3D FromWorldToLocal(Point3D worldPoint) {
            Vector3D vec = worldPoint - Origin;
            return new Point3D(vec.X * Scale.X, vec.Y * Scale.Y, vec.Z * Scale.Z);
        }

        public void FromWorldToLocal(ref double x, ref double y, ref double z) {
            Point3D worldTranslated = FromWorldToLocal(new Point3D(x, y, z));
            x = worldTranslated.X;
            y = worldTranslated.Y;
            z = worldTranslated.Z;
        }

        /// <summary>
        /// Inverse of FromWorldToLocal: with the same settings, local (6,2,0) becomes (3,1,0) plus
        /// the origin, which is (13,1,0). A zero scale component gives infinity or NaN on that
        /// axis.
        /// </summary>
        public Point3D FromLocalToWorld(Point3D localPoint) {
            Vector3D vec = new Vector3D(localPoint.X / Scale.X, localPoint.Y / Scale.Y, localPoint.Z / Scale.Z);
            return Origin + vec;
        }

        public void FromLocalToWorld(ref double x, ref double y, ref double z) {
            Point3D localTranslated = FromLocalToWorld(new Point3D(x, y, z));
            x = localTranslated.X;
            y = localTranslated.Y;
            z = localTranslated.Z;
        }
    }
}
