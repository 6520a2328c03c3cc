/*
 * Connects as the client end of a local named pipe in message mode, performs a handshake, then
 * drives ClientMessageLoop by calling its Execute repeatedly. It is also the IRequester the loop
 * sends and receives through, so requests and replies share the one stream. The constructor
 * connects synchronously and records the result in IsValid; every send and receive is refused
 * while IsValid is false. Dispose first waits in the loop's Finish, then closes the stream.
 */
using Wellemex.App.Editor.InteropsCore;
using System;
using System.Threading.Tasks;

namespace Wellemex.App.Editor
{
    class PipeClient : IRequester, IDisposable
    {

        System.IO.Pipes.NamedPipeClientStream _serverStream;
        ClientMessageLoop _mainJob;

        /// <summary>
        /// True only after a connection in the constructor succeeded; Dispose sets it back to
        /// false.
        /// </summary>
        public bool IsValid { get; private set; } = false;
        /// <summary>
        /// _serverStream is null after a failed connect or after Dispose, so IsAlive is false then.
        /// </summary>
        public bool IsAlive { get { return _serverStream != null && _serverStream.IsConnected; } }
        public bool IsConnected { get { return IsAlive; } }

        public PipeClient(string pipeName) {
            ClientLog.LogTrace("Conectando con: " + pipeName);
            IsValid = StartServer(pipeName);
            if (IsValid) {
                ClientLog.LogTrace("Conexion establecida");
            } else {
                ClientLog.LogError("No se pudo conectar con el servidor...");
            }
        }

        private bool disposedValue = false; // Para detectar llamadas redundantes

        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                // The disposedValue flag makes repeated Dispose calls do nothing. An invalid
                // client has no stream to release.
                if (IsValid) {
                    ClientLog.LogTrace("Cerrando pipe");
                    // Blocks until the message loop has handled an exit request or the host is
                    // gone, so the pipe is not disposed under a running handler.
                    _mainJob?.Finish();
                    _serverStream?.Dispose(); _serverStream = null;
                    ClientLog.LogTrace("Pipe cerrado");
                    IsValid = false;
                }
                disposedValue = true;
            }
        }

        // Este código se agrega para implementar correctamente el patrón descartable.
        public void Dispose() {
            // No cambie este código. Coloque el código de limpieza en arriba Dispose(bool disposing).
            Dispose(true);
        }

        public void MainWindowVisiblityUpdated(bool visible) {
            // _mainJob exists only after a successful handshake in RunClient. Updates sent earlier
            // are dropped.
            if (_mainJob != null) {
                _mainJob.MainWindowVisiblityUpdated(visible);
            }
        }

        public void ModelUpdated(string path) {
            if (_mainJob != null) {
                _mainJob.ModelUpdated(path);
            }
        }

        public async Task Finish() {
            // Runs one more Execute step if the loop has not yet seen an exit message, so at most
            // one further message is read here.
            if (IsValid && _mainJob != null && _mainJob.IsAlive) {
                await _mainJob.Execute(this);
            }
            ClientLog.LogTrace("Finalizado loop de mensajes");
        }

        public async Task RunClient() {
            if (IsValid) {
                ClientLog.LogTrace("Estableciendo handshake con el servidor...");
                // Request returns null when either the send or the receive fails.
                var handshake = await Request(new HandshakeMessage());
                // A missing reply, or one of another type, leaves _mainJob unset and RunClient
                // returns without serving requests.
                if (handshake != null && handshake is HandshakeMessage) {
                    ClientLog.LogTrace("Handshake establecido. Conexion OK");
                    bool processCanRun = true;
                    _mainJob = new ClientMessageLoop();
                    // Stops on pipe loss or when Execute returns false, which happens after an
                    // exit message or when a failed receive or handler leaves no handler busy.
                    while (IsAlive && processCanRun) {
                        processCanRun = await _mainJob.Execute(this);
                    }
                    if (!IsAlive) {
                        ClientLog.LogError("Se perdio la conexión");
                    }
                } else {
                    ClientLog.LogError("Handshake fallido. Conexion invalidada...");
                }
            }
        }

        public async Task<WellemexPipeMessage> Request(WellemexPipeMessage message) {
            WellemexPipeMessage response = null;

            // The blocking send and receive run on a thread-pool thread. The response is captured
            // by the lambda and read after the await.
            await Task.Run(() => {
                response = PerformRequest(message);
            });
            return response;
        }

        private WellemexPipeMessage PerformRequest(WellemexPipeMessage message) {
            WellemexPipeMessage response = null;
            WellemexPipeMessage msg;
            // The receive is attempted only after a successful send, so a failed send yields null
            // without reading.
            if (SendMessage(message)) {
                if (ReceiveMessage(out msg)) {
                    response = msg;
                }
            }
            return response;
        }

        public bool SendMessage(WellemexPipeMessage message) {
            // Returns false without touching the stream when the client is invalid.
            return IsValid && WellemexPipeMessage.SendMessage(_serverStream, message, ClientLog.Logger);
        }

        public bool ReceiveMessage(out WellemexPipeMessage message) {
            // The message is null before the check, so it stays null when the client is invalid.
            message = null;
            return IsValid && WellemexPipeMessage.ReceiveMessage(_serverStream, out message, ClientLog.Logger);
        }

        private bool StartServer(string pipename) {
            // "." names the local machine. InOut lets the same stream carry outgoing requests and
            // incoming replies.
            _serverStream = new System.IO.Pipes.NamedPipeClientStream(".", pipename, System.IO.Pipes.PipeDirection.InOut, System.IO.Pipes.PipeOptions.None);
            // Connect waits up to 10000 ms and throws if no server appears, so a timeout leaves
            // the constructor as an exception rather than a false result.
            _serverStream.Connect(10000);
            // ReadMode can only be set on a connected pipe. Message mode lets each read return one
            // whole message as the server wrote it.
            _serverStream.ReadMode = System.IO.Pipes.PipeTransmissionMode.Message;
            if (_serverStream.IsConnected) {
                return true;
            } else {
                _serverStream.Dispose();
                _serverStream = null;
            }
            return false;
        }

    }
}
