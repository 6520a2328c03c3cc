/*
 * Hosts a single-client named pipe to an editor process. The expected order is to construct the
 * server, which creates the pipe, and launch the editor with StartEditor. Then call
 * WaitForConnection, then WaitForClientHandshake, and afterwards run jobs through RunJob, which
 * use Request. Request is a blocking send followed by a blocking receive on one pipe, and replies
 * are matched only by order. So only one request may be outstanding at a time. Dispose disconnects
 * and releases the pipe.
 */
using Wellemex.App.Editor.InteropsCore;
using Wellemex.App.Editor.InteropsCore.Domain.Jobs;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Wellemex.App.Editors.Interops.Server
{
    public class EditorServer : IServer, IDisposable
    {
        private readonly string _pipeName;
        /// <summary>
        /// Set by WaitForConnection once a client connects; WaitForClientHandshake loops on it.
        /// </summary>
        private volatile bool _connectionSet = false;
        private volatile NamedPipeServerStream _serverStream;

        public bool IsValid { get; private set; }

        /// <summary>
        /// False when creation failed, before a client connects, after Disconnect, and after
        /// Dispose has nulled the stream.
        /// </summary>
        public bool IsConnected => IsValid && _serverStream != null && _serverStream.IsConnected;

        /// <summary>
        /// Returns the started editor process, or null when the executable is missing, the process
        /// does not start, or starting throws.
        /// </summary>
        public static Process StartEditor(string editorExePath, string[] args, string pipeName, bool showMainWindow)
        {
            ServerLog.LogTrace($"Iniciando cliente: {editorExePath}");

            if (File.Exists(editorExePath))
            {
                // This pipe-name argument is replaced when Arguments is reassigned below.
                var psi = new ProcessStartInfo(editorExePath, pipeName)
                {
                    CreateNoWindow = false,
                    UseShellExecute = false
                };

                // Wraps each non-empty argument in quotes unless they are already there. C:\my
                // model.dat becomes "C:\my model.dat", and "x becomes "x". Null or empty entries
                // pass through unchanged.
                var argsArray = args.Select(arg =>
                {
                    var res = arg;

                    if (!string.IsNullOrEmpty(res))
                    {
                        if (!res.StartsWith("\"")) res = "\"" + arg;
                        if (!res.EndsWith("\"")) res += "\"";
                    }

                    return res;
                }).ToArray();

                // For example, args a and b with pipe p and no main window give "a" "b" -pipe p
                // -skip_wnd.
                psi.Arguments = string.Join(" ", argsArray) + " -pipe " + pipeName;
                if (!showMainWindow) psi.Arguments += " -skip_wnd";

                var p = new Process();
                p.StartInfo = psi;
                p.EnableRaisingEvents = true;

                try
                {
                    if (p.Start())
                    {
                        // Waits until the editor's message loop is idle; an exception from this
                        // wait is caught below, and the method returns null.
                        p.WaitForInputIdle();
                        ServerLog.LogTrace("Cliente creado con exito");
                        return p;
                    }
                    else
                    {
                        ServerLog.LogError("No se pudo iniciar la aplicacion cliente");
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    ServerLog.LogError("No se pudo iniciar la aplicacion cliente (excepcion):");
                    ServerLog.LogError(ex.Message);
                    ServerLog.LogError(ex.StackTrace);
                    return null;
                }
            }
            else
            {
                ServerLog.LogError("La aplicacion cliente no existe");
                return null;
            }
        }

        public EditorServer(string pipeName)
        {
            _pipeName = pipeName;
            ServerLog.LogTrace($"Creando servidor: {pipeName}");
            IsValid = CreateServer(pipeName);

            if (IsValid) ServerLog.LogTrace("Servidor creado");
            else ServerLog.LogError("No se pudo crear el servidor");
        }

        /// <summary>
        /// Grants full control to the current Windows user alone, with one instance and message
        /// transmission mode. An exception from the pipe constructor, such as the name already
        /// being in use, propagates out of the EditorServer constructor.
        /// </summary>
        private bool CreateServer(string pipeName)
        {
            var pipeSecurity = new PipeSecurity();
            using (var identity = WindowsIdentity.GetCurrent())
            {
                pipeSecurity.AddAccessRule(new PipeAccessRule(identity.User, PipeAccessRights.FullControl, AccessControlType.Allow));
            }
            _serverStream = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.None, 0, 0, pipeSecurity);
            // Valid only when the pipe is both readable and writable.
            return _serverStream.CanRead && _serverStream.CanWrite;
        }

        /// <summary>
        /// As an async void method, it returns to the caller at the first await. The caller learns
        /// of the connection only through _connectionSet.
        /// </summary>
        public async void WaitForConnection()
        {
            // Reset so that an earlier connection cannot satisfy the next handshake wait.
            _connectionSet = false;
            ServerLog.LogTrace("Esperando conexion...");
            try
            {
                await _serverStream.WaitForConnectionAsync().ConfigureAwait(false);
                ServerLog.LogTrace("Conexión establecida");
                _connectionSet = true;
            }
            catch (Exception ex)
            {
                // The flag stays false, so WaitForClientHandshake keeps waiting until the client
                // process exits.
                ServerLog.LogError("Conexión fallida...");
                ServerLog.LogError(ex.Message);
                ServerLog.LogError(ex.StackTrace);
            }
        }

        public bool WaitForClientHandshake(Process clientProcess)
        {
            var res = false;

            clientProcess.Refresh();
            // Loops until the connection flag is set or the editor process exits.
            while (!_connectionSet && !clientProcess.HasExited)
            {
                clientProcess.Refresh();
            }

            clientProcess.Refresh();
            if (clientProcess.HasExited)
            {
                ServerLog.LogError("El proceso del cliente finalizo...");
                return false;
            }

            ServerLog.LogTrace("Cliente conectado, enviando handshake");

            // The editor must speak first. Only a received HandshakeMessage is answered with one,
            // and the result is true only if that reply was sent.
            if (ReceiveMessage(out WellemexPipeMessage handshake) && handshake is HandshakeMessage)
            {
                res = SendMessage(new HandshakeMessage());
            }

            if (res) ServerLog.LogTrace("Handshake OK. Conexion confirmada");
            else ServerLog.LogError("Fallo el Handshake. Conexion fallida...");
            return res;
        }

        public void Disconnect()
        {
            // Does nothing when no client is connected.
            if (_serverStream.IsConnected)
            {
                ServerLog.LogTrace("Terminando conexion actual...");
                _serverStream.Disconnect();
                ServerLog.LogTrace("Conexion terminada");
            }
        }

        public bool RunJob(IServerJob job)
        {
            // Runs the job on the thread pool while PushFrame keeps the calling thread pumping WPF
            // dispatcher messages. Clearing Continue after the job ends, on success or exception,
            // lets PushFrame return with the job's result.
            var frame = new System.Windows.Threading.DispatcherFrame();
            var ok = false;
            Task.Run(async () =>
            {
                try
                {
                    ok = await job.Execute(this);
                }
                catch (Exception ex)
                {
                    // An exception from the job is logged, and ok stays false.
                    ServerLog.LogError($"Fallo la tarea: {job.GetType().FullName}");
                    ServerLog.LogError(ex.Message + " /// Trace: " + ex.StackTrace);
                }
                frame.Continue = false;
            });
            System.Windows.Threading.Dispatcher.PushFrame(frame);
            return ok;
        }

        public bool ReceiveMessage(out WellemexPipeMessage message)
        {
            return WellemexPipeMessage.ReceiveMessage(_serverStream, out message, ServerLog.Logger);
        }

        public bool SendMessage(WellemexPipeMessage message)
        {
            return WellemexPipeMessage.SendMessage(_serverStream, message, ServerLog.Logger);
        }

        public async Task<WellemexPipeMessage> Request(WellemexPipeMessage message)
        {
            WellemexPipeMessage response = null;
            // The blocking exchange runs on a pool thread; the result is null if either sending or
            // receiving failed.
            await Task.Run(() => response = PerformRequest(message));
            return response;
        }

        private WellemexPipeMessage PerformRequest(WellemexPipeMessage message)
        {
            WellemexPipeMessage response = null;
            if (SendMessage(message) && ReceiveMessage(out WellemexPipeMessage res))
            {
                response = res;
            }
            return response;
        }

        #region IDisposable Support
        private bool disposedValue = false; // Para detectar llamadas redundantes

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes this body run once; later calls do nothing.
            if (!disposedValue)
            {
                Disconnect();

                _serverStream?.Dispose();
                _serverStream = null;
                
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
