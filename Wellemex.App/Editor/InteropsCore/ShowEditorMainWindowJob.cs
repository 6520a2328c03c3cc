/*
 * Shows the editor's main window with the given arguments. When waiting is on, it polls every
 * second until the window is hidden, the editor reports exiting, or the process ends. Each poll
 * copies the dialog result and saved-changes flag, then hands each existing updated model file to
 * the callback and asks for a read-only reload. Success depends only on the first show being
 * acknowledged with OK.
 */
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;
using Wellemex.App.Editor.InteropsCore.Domain.Jobs;
using System;
using Wellemex.App.Editors.Interops.Server;

namespace Wellemex.App.Editor.InteropsCore
{
    public class ShowEditorMainWindowJob : IServerJob
    {
        private readonly bool _waitForClosing;
        private readonly string[] _args;
        private readonly Process _editorProcess;
        private readonly Action<string> _modelUpdatedHandler;

        /// <summary>
        /// Last DialogResult reported; stays 0 when waiting is off or no status reply arrived.
        /// </summary>
        public int Result { get; private set; }
        public bool HasSavedChanges { get; private set; }

        public ShowEditorMainWindowJob(bool waitForWindowClose, string[] args, Process editorProcess, Action<string> modelUpdatedHandler)
        {
            _waitForClosing = waitForWindowClose;
            _args = args;
            _editorProcess = editorProcess;
            _modelUpdatedHandler = modelUpdatedHandler;
        }

        public async Task<bool> Execute(IServer server)
        {
            ServerLog.LogTrace("Mostrando Ventana principal del editor");
            var res = await server.Request(new ShowMainWindowMessage(_args));
            // Any reply other than an OK status, including null from a failed exchange, goes
            // straight to the failure log.
            if (res is WellemexPipeMessageWithStatus showMainWindowAck && showMainWindowAck.Status == STATUS.OK)
            {
                ServerLog.LogTrace("Ventana principal visible. Esperando ocultacion...");

                if (_waitForClosing)
                {
                    // Discards the Process object's cached information before the exit check.
                    _editorProcess.Refresh();
                    while (!_editorProcess.HasExited)
                    {
                        var response = await server.Request(new CheckMainWindowStatusMessage());
                        if (response is CheckMainWindowStatusResponse mainWindowStatus)
                        {
                            Result = mainWindowStatus.DialogResult;
                            HasSavedChanges = mainWindowStatus.HasSavedChanges;
                            // Result and HasSavedChanges are already copied, so after the break
                            // they hold this final poll's values.
                            if (!mainWindowStatus.IsVisible || mainWindowStatus.ApplicationExited)
                            {
                                ServerLog.LogTrace($"Se oculto la ventana principal. Codigo de salida: {Result}");
                                break;
                            }
                            
                            if (mainWindowStatus.UpdatedModels != null && mainWindowStatus.UpdatedModels.Length > 0)
                            {
                                foreach (var updatedModel in mainWindowStatus.UpdatedModels)
                                {
                                    if (!string.IsNullOrEmpty(updatedModel) && File.Exists(updatedModel))
                                    {
                                        ServerLog.LogTrace("Ejecutando callback de modelos para " + updatedModel);
                                        _modelUpdatedHandler?.Invoke(updatedModel);
                                        // Case-insensitive substring test against the temp folder.
                                        // With temp path c:\tmp\, a model at C:\TMP\m.dat matches
                                        // and is deleted after the callback. Delete errors are
                                        // ignored, so polling continues.
                                        if (updatedModel.ToLower().Contains(Path.GetTempPath().ToLower()))
                                        {
                                            try { File.Delete(updatedModel); }
                                            catch { }
                                        }
                                    }
                                }

                                // Sent once per poll that listed any models, even if none of them
                                // passed the existence check; a failed reload is only logged.
                                var reloadAck = await server.Request(new ReloadReadOnlyModelsMessage());
                                if (reloadAck is WellemexPipeMessageWithStatus reloadStatus && reloadStatus.Status == STATUS.OK)
                                {
                                    ServerLog.LogTrace("Modelos recargados");
                                }
                                else
                                {
                                    ServerLog.LogError("No se recargaron los modelos de solo lectura...");
                                }
                            }
                            
                            await Task.Delay(1000);
                        }
                    }
                    _editorProcess.Refresh();
                }
                ServerLog.LogTrace("Ventana mostrada con exito");
                // Also returned when waiting ended because the process exited.
                return true;
            }
            ServerLog.LogError("No se pudo mostrar la ventana del editor...");
            return false;
        }
    }
}
