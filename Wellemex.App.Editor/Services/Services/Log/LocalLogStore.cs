/*
 * Appends each log message as one text line to Editors.log in a Wellemex/Editores folder under the
 * local application data directory. The constructor creates that folder; if that fails, LogPath
 * stays null and every later Write returns at once. Write errors are swallowed, so a failed line
 * is simply lost.
 */
using Wellemex.App.Editor.Contracts;
using System;
using System.IO;
using System.Linq;

namespace Wellemex.App.Editor.Services.Services.Log
{
    internal class LocalLogStore : ILogStore
    {
        /// <summary>
        /// Static, so writes from all instances in the process take turns on the one file.
        /// </summary>
        static object _lock = new object();
        private const string LogFile = @"Editors.log";

        private string LogPath { get; set; }

        public LocalLogStore()
        {
            EnsureValidLogPath();
        }

        public void Write(LogMessage message)
        {
            if (string.IsNullOrEmpty(LogPath)) { return; }
            lock (_lock)
            {
                try
                {
                    using (var stream = File.Open(Path.Combine(LogPath, LogFile), FileMode.Append))
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.WriteLine(message.ToString());
                        }
                    }
                }
                catch { /* We skip logging if we did't succeed */ }
            }
        }

        private void EnsureValidLogPath()
        {
            // Cleared first so any exception below leaves logging off.
            LogPath = null;
            try
            {
                string[] pathArray = 
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), 
                    "Wellemex", "Editores"
                };
                var path = string.Empty;
                foreach(var folder in pathArray)
                {
                    // The first Combine with an empty string yields the base folder alone.
                    path = Path.Combine(path, folder);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                LogPath = path;
            }
            catch { }
        }
    }
}
