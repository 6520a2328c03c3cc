/*
 * Lets a renderable, change-notifying entity export its geometry as a vertex array plus a closed
 * flag, each vertex wrapping the web-socket message vertex so callers outside see only X and Y.
 */
using Wellemex.Cad;
using System.ComponentModel;

namespace Wellemex.App.Editor.Cad
{
    public interface ICadTransferable : ICADRenderable, INotifyPropertyChanged
    {
        TransferableVertex[] ToTransferableGeometry(out bool isClosed);
    }

    public class TransferableVertex
    {
        internal WellemexEditorsWebSocket.Editors.Messages.Vertex2D Vertex { get; }

        public double X => Vertex.X;
        public double Y => Vertex.Y;

        public TransferableVertex(double x, double y)
        {
            Vertex = new WellemexEditorsWebSocket.Editors.Messages.Vertex2D(x, y);
        }
    }
}
