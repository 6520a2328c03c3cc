using System;
using System.IO;
using System.Net.WebSockets;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using WellemexEditorsWebSocket.Editors.Messages;

namespace WellemexEditorsWebSocket.Editors
{
    /// <summary>
    /// Websocket client of another editor listening on ws://host:port (host null: localhost). The
    /// constructor connects and throws when nobody listens; a send on a dropped connection
    /// connects again first.
    /// </summary>
    public class EditorsWebSocketClient : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);
        private readonly Uri _uri;
        private ClientWebSocket _socket;

        public EditorsWebSocketClient(int port, string host)
        {
            _uri = new Uri($"ws://{host ?? "localhost"}:{port}/");
            Connect();
        }

        public bool IsConnected => _socket?.State == WebSocketState.Open;

        /// <summary>
        /// Sends the polyline as one message; with waitSent the call returns once the message is
        /// out, otherwise it returns after queuing it. False when it could not be sent.
        /// </summary>
        public bool SendPolyline(LayerData layer, bool closed, Vertex2D[] vertices, double? station, bool waitSent)
        {
            byte[] json;
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(PolylineMessage)).WriteObject(stream, new PolylineMessage(layer, closed, vertices, station));
                json = stream.ToArray();
            }

            try
            {
                if (!IsConnected)
                    Connect();
                var send = _socket.SendAsync(new ArraySegment<byte>(json), WebSocketMessageType.Text, true, CancellationToken.None);
                return !waitSent || send.Wait(Timeout);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Connect()
        {
            _socket?.Dispose();
            _socket = new ClientWebSocket();
            using (var cancel = new CancellationTokenSource(Timeout))
            {
                try
                {
                    _socket.ConnectAsync(_uri, cancel.Token).Wait();
                }
                catch (AggregateException e)
                {
                    throw new WebSocketException($"No editor listens on {_uri}", e.InnerException);
                }
            }
        }

        public void Dispose()
        {
            if (IsConnected)
            {
                try
                {
                    _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(Timeout);
                }
                catch (Exception)
                {
                }
            }
            _socket?.Dispose();
        }
    }
}
