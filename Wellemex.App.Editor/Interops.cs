using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Wellemex.App.Editor.Cad;
using Wellemex.App.Editor.Extensions;
using Wellemex.Cad;
using WellemexEditorsWebSocket.Editors.Messages;

namespace Wellemex.App.Editor
{
    /// <summary>
    /// The editor's side of its links to other programs: the host that drives it over a named pipe
    /// (PipeClient and ClientMessageLoop) and another editor that takes its polylines over a
    /// websocket (WebSocketClient), plus the state the host asks for.
    /// </summary>
    public static class Interops
    {
        public class SaveData
        {
            public string SrcFile { get; set; }
            public string TargetFile { get; set; }
        }

        private static PipeClient _pipe;
        private static WebSocketClient _webSocket;

        /// <summary>
        /// Command line the host sent with its last show request; null when it sent none.
        /// </summary>
        public static string[] InvocationArgs { get; set; }

        public static bool SkipMainWindowShow { get; set; }

        public static IntPtr ApplicationParentWindow { get; set; }

        /// <summary>
        /// Set when the host asks the editor to close; the main window closes only then.
        /// </summary>
        public static bool CanQuit { get; set; }

        public static int DialogResult { get; set; }

        public static bool AppRunning { get; set; }

        /// <summary>
        /// One entry per save, in order.
        /// </summary>
        public static ICollection<SaveData> SaveHistory { get; } = new List<SaveData>();

        public static bool SavedChanges => SaveHistory.Any();

        public static bool HasWebSocketAvailable => _webSocket != null;

        public static event EventHandler ReloadReadOnlyModelsRequest;

        /// <summary>
        /// Marks the editor running; when the application exits it reports so and, with a host,
        /// keeps the pipe until the host has taken its leave.
        /// </summary>
        public static void Initialize()
        {
            AppRunning = true;
            if (Application.Current != null)
            {
                Application.Current.Exit += OnApplicationExit;
            }
        }

        private static void OnApplicationExit(object sender, ExitEventArgs e)
        {
            AppRunning = false;
            _pipe?.Dispose();
            _webSocket?.Dispose();
        }

        /// <summary>
        /// Connects to the host's pipe (throws TimeoutException when no host answers in 10 s) and
        /// serves its requests in the background.
        /// </summary>
        public static void ConnectPipe(string name)
        {
            _pipe = new PipeClient(name);
            Task.Run(_pipe.RunClient);
        }

        /// <summary>
        /// Connects to the editor listening on the port; when none does, the error is logged and
        /// no transfer is offered.
        /// </summary>
        public static void ConnectWebSocket(int port)
        {
            _webSocket?.Dispose();
            _webSocket = null;
            try
            {
                _webSocket = new WebSocketClient(port);
            }
            catch (Exception e)
            {
                ClientLog.LogError(e.ToLogMessageString());
            }
        }

        /// <summary>
        /// Sends each entity's geometry, with its layer, as one polyline; false when there is no
        /// connection or a send fails.
        /// </summary>
        public static bool TransferEntities(ICadCanvas canvas, double? station, ICadTransferable[] entities)
        {
            if (_webSocket == null)
            {
                return false;
            }

            foreach (var entity in entities)
            {
                var vertices = entity.ToTransferableGeometry(out var closed);
                var layer = entity.Layer == null ? new LayerData("", -1) : ToLayerData(entity.Layer, canvas);
                if (!_webSocket.SendPolyline(layer, closed, vertices.Select(v => v.Vertex).ToArray(), station))
                {
                    return false;
                }
            }
            return true;
        }

        private static LayerData ToLayerData(CADLayerReference reference, ICadCanvas canvas)
        {
            var layer = reference.Resolve(canvas);
            return layer == null ? new LayerData(reference.Name, -1) : new LayerData(layer.Name, layer.LayerColor.ToARGB());
        }

        public static void UpdatedMainWindowVisibility(bool visible)
        {
            _pipe?.MainWindowVisiblityUpdated(visible);
        }

        /// <summary>
        /// Tells the host of an edit through a copy of the model in the temp folder, which the host
        /// reads and deletes.
        /// </summary>
        public static void OnModelUpdated(NativeModel model)
        {
            if (_pipe == null)
            {
                return;
            }

            var copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(model.FilePath ?? model.FileName));
            try
            {
                if (model.Save(copy))
                {
                    _pipe.ModelUpdated(copy);
                }
            }
            catch (Exception e)
            {
                ClientLog.LogError(e.ToLogMessageString());
            }
        }

        public static void RaiseReloadReadOnlyModelsRequest()
        {
            ReloadReadOnlyModelsRequest?.Invoke(null, EventArgs.Empty);
        }

        public static void SetOwner(Window window)
        {
            new WindowInteropHelper(window).Owner = ApplicationParentWindow;
        }
    }
}
