/*
 * Polls the editor once per second until its process ends or it reports that the application
 * exited. It keeps the last dialog result and saved-changes flag and hands each existing updated
 * model file to the callback. After every batch it requests a read-only model reload. Unlike the
 * show job, it keeps polling while the window is hidden, and it always returns true.
 */
using System.IO;
using System.Diagnostics;
using System.Threading.Tasks;
using Wellemex.App.Editor.InteropsCore.Domain.Jobs;
using System;
using Wellemex.App.Editors.Interops.Server;

namespace Wellemex.App.Editor.InteropsCore
{
    public class WaitForEditorExitJob : IServerJob
    {
        private readonly Process _editorProcess;
        private readonly Action<string> _modelUpdatedHandler;

        public int Result { get; private set; }
        public bool HasSavedChanges { get; private set; }

        public WaitForEditorExitJob(Process editorProcess, Action<string> modelUpdatedHandler)
        {
            _editorProcess = editorProcess;
            _modelUpdatedHandler = modelUpdatedHandler;
        }

        public async Task<bool> Execute(IServer server)
        {
            ServerLog.LogTrace("Esperando finalizacion del editor...");
            _editorProcess.Refresh();
            while (!_editorProcess.HasExited)
            {
                var message = await server.Request(new CheckMainWindowStatusMessage());

                if (message is CheckMainWindowStatusResponse mainWindowStatus)
                {
                    Result = mainWindowStatus.DialogResult;
                    HasSavedChanges = mainWindowStatus.HasSavedChanges;
                    // On a reported exit, it sends ExitEditorMessage without reading a reply. Then
                    // WaitForExit blocks this worker thread until the process terminates.
                    if (mainWindowStatus.ApplicationExited)
                    {
                        ServerLog.LogTrace("Editor notifica salida");
                        server.SendMessage(new ExitEditorMessage());
                        _editorProcess.WaitForExit();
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
                                // Same temp-folder rule as the show job: a path containing the
                                // temp path, compared in lower case, is deleted after its
                                // callback.
                                if (updatedModel.ToLower().Contains(Path.GetTempPath().ToLower()))
                                {
                                    try { File.Delete(updatedModel); }
                                    catch { }
                                }
                            }
                        }

                        // Sent once per poll that listed models, however many of them existed.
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
                else if (!_editorProcess.HasExited)
                {
                    ServerLog.LogError("No se pudo comprobar el estado del editor...");
                }
                else
                {
                    ServerLog.LogWarning("Proceso del editor finalizo pero se intento volver a comprobar el estado");
                }
                // Refreshing before the loop test lets HasExited see the current process state.
                _editorProcess.Refresh();
            }
            ServerLog.LogTrace("Editor finalizado");
            return true;
        }
    }
}
