/*
 * Wraps an EditorsWebSocketClient opened on the given port and exposes only polyline sending and
 * disposal.
 */
using System;

namespace Wellemex.App.Editor
{
    using ReactiveUI;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Windows;
    using System.Windows.Threading;

    internal class WebSocketClient : IDisposable
    {
        private readonly WellemexEditorsWebSocket.Editors.EditorsWebSocketClient _client;

        public WebSocketClient(int port)
        {
            _client = new WellemexEditorsWebSocket.Editors.EditorsWebSocketClient(port, null);
        }

        public void Dispose()
        {
            // Disposing this wrapper disposes the inner client it created.
            _client.Dispose();
        }

        public bool SendPolyline(WellemexEditorsWebSocket.Editors.Messages.LayerData layer,
            bool closed,
            WellemexEditorsWebSocket.Editors.Messages.Vertex2D[] vertices,
            double? station = null)
        {
            // Passes the arguments through with a fixed final true and returns the inner client's
            // result unchanged.
            return _client.SendPolyline(layer, closed, vertices, station, true);
        }

    }
}
