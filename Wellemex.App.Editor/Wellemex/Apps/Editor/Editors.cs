/*
 * Finds editor executables beside this assembly and launches them as separate processes. The
 * static constructor maps each .exe whose file name TypeEditorUtils recognises to its TypeEditor.
 * ShowEditor starts one on a worker task and returns. ShowModalEditor keeps the calling thread
 * pumping a nested dispatcher loop until a callback passed to Await clears the frame.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Extensions;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Wellemex.Apps.Editor
{
    public static class Editors
    {
        private static readonly Dictionary<TypeEditor, string> _availableEditors;

        static Editors()
        {
            _availableEditors = new Dictionary<TypeEditor, string>();
            var path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(Editors)).Location);
            // Only this assembly's folder is scanned, once, when the class is first used, so
            // executables added later are not seen.
            var executables = Directory.EnumerateFiles(path, "*.exe");

            foreach (var exe in executables)
            {
                var editor = TypeEditorUtils.GetTypeFromApplicationFileName(Path.GetFileName(exe));
                if (editor != null)
                {
                    // Add throws on a second executable for the same type, which makes the type
                    // initializer fail.
                    _availableEditors.Add(editor.Value, exe);
                }
            }
        }

        public static bool IsEditorAvailable(TypeEditor type)
        {
            return _availableEditors.ContainsKey(type);
        }

        public static bool ShowEditor(TypeEditor type, string args)
        {
            // Returns true as soon as the type has an executable, without waiting for the editor
            // or checking that it started.
            if (_availableEditors.TryGetValue(type, out string path))
            {
                var task = Task.Run(
                    () => RunEditor(path, args)
                );
                task.Await(true, null, null);
                return true;
            }

            return false;
        }

        public static bool ShowModalEditor(TypeEditor type, string args)
        {
            if (_availableEditors.TryGetValue(type, out string path))
            {
                bool ok = true;
                // PushFrame below pumps messages until either callback passed to Await sets
                // Continue to false.
                DispatcherFrame frame = new DispatcherFrame();
                var task = Task.Run(
                    () => RunEditor(path, args)
                );
                task.Await(true, () =>
                {
                    frame.Continue = false;
                },
                exception =>
                {
                    ok = frame.Continue = false;
                });

                if (Dispatcher.CurrentDispatcher != null)
                {
                    Dispatcher.PushFrame(frame);
                }

                return true;
            }

            return false;
        }

        private static void RunEditor(string path, string args)
        {
            // A file removed since the scan is skipped silently.
            if (!File.Exists(path)) return;

            // With UseShellExecute false, the executable starts directly with args as its command
            // line.
            var startInfo = new ProcessStartInfo()
            {
                UseShellExecute = false,
                FileName = path,
                Arguments = args
            };

            Process process = new Process { StartInfo = startInfo };
            process.Start();
            // Blocks the worker thread until the editor exits, so the task completes only then.
            process.WaitForExit();
        }
    }
}
