/*
 * Serves the host's requests on the client side of the pipe. Each Execute call reads at most one
 * message through the IRequester and dispatches it by type to a handler. Every handler except the
 * exit handler sends exactly one reply, and every handler clears _handlingMessage. Several
 * handlers are async void, so Execute can return while a handler still awaits the WPF dispatcher;
 * _handlingMessage keeps another message from being read until that handler finishes. Window
 * visibility and updated model paths arrive from other threads and are reported back through the
 * status reply. An exit message clears _keepAlive, which ends the caller's loop and releases
 * Finish.
 */
using Wellemex.App.Editor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Wellemex.App.Editor.Vendor;
using Wellemex.App.Editor.InteropsCore;

namespace Wellemex.App.Editor
{
    class ClientMessageLoop : Wellemex.App.Editor.InteropsCore.Domain.Jobs.IClientJob {

        /// <summary>
        /// Cleared only by the exit handler. After a dispatch, Execute returns it, so a false value
        /// stops the caller's loop.
        /// </summary>
        volatile bool _keepAlive = true;
        /// <summary>
        /// Filled by ModelUpdated from any thread and drained by the status handler. Both lock on
        /// the list itself.
        /// </summary>
        List<string> _updatedModels = new List<string>();
        IRequester _requester;

        /// <summary>
        /// Set through MainWindowVisiblityUpdated. It is volatile because the show handler and
        /// Finish spin on these flags while other threads change them.
        /// </summary>
        private volatile bool _mainWindowVisible = false;
        private volatile bool _showingMainWindow = false;
        private volatile bool _handlingMessage = false;

        public bool IsAlive { get { return _keepAlive; } }
 
        public void MainWindowVisiblityUpdated(bool visible) {
            _mainWindowVisible = visible;
            ClientLog.LogTrace("Actualizada visibilidad de MainWindow. Ahora es: " + (_mainWindowVisible ? "Visible" : "No Visible"));
        }

        public void ModelUpdated(string path) {
            lock (_updatedModels) {
                _updatedModels.Add(path);
            }
        }

        public void Finish() {
            // Waits for the host's exit message while the host is still there.
            while ((_handlingMessage || _keepAlive) && _requester.IsConnected) ;
        }

        public async Task<bool> Execute(IRequester requester) {
            _requester = requester;
            try {
                if (_requester.IsConnected) {
                    // While a handler is still running, nothing is read. Execute then returns true
                    // through the final line, and the caller calls it again.
                    if (!_handlingMessage) {
                        WellemexPipeMessage request;
                        if (requester.ReceiveMessage(out request)) {
                            _handlingMessage = true;
                            new Switch(request)
                                .Case<HandshakeMessage>(HandleHandshakeMessage)
                                .Case<SetParentWindowMessage>(HandleSetParentWindowRequestMessage)
                                .Case<ReloadReadOnlyModelsMessage>(HandleReloadReadOnlyModelsMessage)
                                .Case<ShowMainWindowMessage>(HandleShowMainWindowMessage)
                                .Case<CloseEditorMessage>(HandleCloseEditorMessage)
                                .Case<CheckMainWindowStatusMessage>(HandleCheckMainWindowStatusMessage)
                                .Case<QueryEditorStateVariableMessage>(HandleQueryEditorStateVariableMessage)
                                .Case<ExitEditorMessage>(HandleExitEditorMessage);
                            // Synchronous handlers have finished by this point; async ones may
                            // still be awaiting the dispatcher.
                            return _keepAlive;
                        }
                    }
                }
            } catch {
                // A handler that threw is no longer busy.
                _handlingMessage = false;
            }
            // Reached when nothing was read or a receive or handler threw; while a handler is still
            // busy this returns true, which keeps the caller's loop going.
            return _handlingMessage;
        }

        private void HandleHandshakeMessage(HandshakeMessage request) {
            // The handshake reply is simply a new HandshakeMessage of the same type.
            _requester.SendMessage(new HandshakeMessage());
            _handlingMessage = false;
        }

        private void HandleReloadReadOnlyModelsMessage(ReloadReadOnlyModelsMessage message) {
            var status = STATUS.OK;
            Interops.RaiseReloadReadOnlyModelsRequest();
            _requester.SendMessage(new WellemexPipeMessageWithStatus(status));
            _handlingMessage = false;
        }

        private async void HandleSetParentWindowRequestMessage(SetParentWindowMessage request) {
            // The parent handle can be set only once. A second request gets ERROR and the first
            // handle stays.
            if (Interops.ApplicationParentWindow == IntPtr.Zero) {
                Interops.ApplicationParentWindow = request.ParentWindow;
                if (Application.Current != null) {
                    // The owner is set on the dispatcher thread because it touches the WPF main
                    // window.
                    await Application.Current.Dispatcher.InvokeAsync(() => {
                        if (Application.Current.MainWindow != null) {
                            Interops.SetOwner(Application.Current.MainWindow);
                        }
                    });
                }
                // With no WPF application the handle is only stored.
                _requester.SendMessage(new WellemexPipeMessageWithStatus(STATUS.OK));
            } else {
                _requester.SendMessage(new WellemexPipeMessageWithStatus(STATUS.ERROR));
            }
            _handlingMessage = false;
        }

        private async void HandleShowMainWindowMessage(ShowMainWindowMessage message) {
            var status = STATUS.ERROR;
            // If the window is already reported visible, nothing is shown and the reply is ERROR.
            if (!_mainWindowVisible) {
                ClientLog.LogTrace("Mostrando MainWindow");
                // While this flag is set, the status reply reports the window as visible. That
                // covers the gap until MainWindowVisiblityUpdated(true) arrives.
                _showingMainWindow = true;
                Interops.InvocationArgs = message.Args;
                // The show must run on the WPF dispatcher thread; status is captured by the lambda
                // and read after the await. With no WPF application it stays ERROR.
                if (Application.Current != null) await Application.Current.Dispatcher.InvokeAsync(() => {
                    try {
                        // A window that is already visible but not yet reported leaves status at
                        // ERROR.
                        if (Application.Current.MainWindow != null && !Application.Current.MainWindow.IsVisible) {
                            Application.Current.MainWindow.Show();
                            status = STATUS.OK;
                        }
                    } catch {
                        status = STATUS.ERROR;
                    }
                });
                // After a successful Show, this spins until another thread reports visibility.
                // Only then is the reply sent.
                if (status == STATUS.OK) while (!_mainWindowVisible) ;
                _showingMainWindow = false;
                if (status == STATUS.ERROR) {
                    ClientLog.LogError("MainWindow no se pudo mostrar");
                } else {
                    ClientLog.LogTrace("MainWindow Activa");
                }
            }
            _requester.SendMessage(new WellemexPipeMessageWithStatus(status));
            _handlingMessage = false;
        }

        private async void HandleCloseEditorMessage(CloseEditorMessage message) {
            var status = STATUS.ERROR;
            ClientLog.LogTrace("Cerrando editor");
            if (Application.Current != null) {
                // CanQuit is set before the close is dispatched, so it is already in place while
                // the window closes.
                Interops.CanQuit = true;
                await Application.Current.Dispatcher.InvokeAsync(() => {
                    if (Application.Current.MainWindow != null) {
                        try {
                            Application.Current.MainWindow.Close();
                            // Status becomes OK only if Close returns without throwing; a missing
                            // main window also leaves ERROR.
                            status = STATUS.OK;
                        } catch {
                        }
                    }
                });
            } else {
                ClientLog.LogError("No existe aplicacion WPF");
            }
            if (status == STATUS.ERROR) {
                ClientLog.LogError("No se pudo cerrar el editor");
            } else {
                ClientLog.LogTrace("Editor cerrado");
            }
            _requester.SendMessage(new WellemexPipeMessageWithStatus(status));
            _handlingMessage = false;
        }

        private void HandleCheckMainWindowStatusMessage(CheckMainWindowStatusMessage message) {
            string[] updatedModels = null;
            lock (_updatedModels) {
                // The copy and the clear happen under the same lock, so each queued path is
                // reported once. Paths added afterwards wait for the next status request.
                updatedModels = _updatedModels.ToArray();
                _updatedModels.Clear();
            }
            // Visibility also counts as true while a show is in progress. The last value is true
            // once Interops.AppRunning is false.
            _requester.SendMessage(new CheckMainWindowStatusResponse((_mainWindowVisible || _showingMainWindow), Interops.DialogResult, Interops.SavedChanges, updatedModels, !Interops.AppRunning));
            _handlingMessage = false;
        }

        private void HandleQueryEditorStateVariableMessage(QueryEditorStateVariableMessage message) {
            object value = null;
            // An unknown variable name is answered with a null value instead of an error.
            if (EditorStateVariables.Instance.HasKey(message.VariableName)) {
                value = EditorStateVariables.Instance[message.VariableName];
            }
            _requester.SendMessage(new QueryEditorStateVariableResponse(value));
            _handlingMessage = false;
        }

        private void HandleExitEditorMessage(ExitEditorMessage message) {
            // No reply is sent for exit. The next Execute returns false, and Finish stops waiting.
            _keepAlive = false;
            if (!_keepAlive) {
                ClientLog.LogTrace("Notificada salida de aplicacion");
            }
            _handlingMessage = false;
        }
    }
}
