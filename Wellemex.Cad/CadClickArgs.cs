using System.Windows.Input;

namespace Wellemex.Cad {
    /// <summary>
    /// Information about the user clicking on the concrete ADI CADControl (See CADCanvas) type.
    /// This is a specialised CadInteractionArgs with mouse button information.
    /// No coordinates are sent (see CadCanvasWorldPointArgs or CadCanvasMousePointArgs for that).
    /// </summary>
    public class CadClickArgs : System.EventArgs {

        /// <summary>
        /// The state of the left button on the mouse.
        /// </summary>
        public MouseButtonState LeftButton {
            // Private setters: only the constructor assigns these states.
            get; private set;
        }
        /// <summary>
        /// The state of the right button on the mouse.
        /// </summary>
        public MouseButtonState RightButton {
            get; private set;
        }
        /// <summary>
        /// The state of the middle button on the mouse.
        /// </summary>
        public MouseButtonState MiddleButton {
            get; private set;
        }

        /// <summary>
        /// Snapshot of the three button states when the click was raised. It carries no position,
        /// and the values cannot change afterwards.
        /// </summary>
        public CadClickArgs(MouseButtonState left, MouseButtonState right, MouseButtonState middle) {
            LeftButton = left;
            RightButton = right;
            MiddleButton = middle;
        }
    }
}
