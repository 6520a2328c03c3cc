/*
 * Static logging facade for the server. Entries at or below a threshold, read once from
 * LogLevel.cfg, go to server.log with a "(SERVIDOR) " prefix.
 */
using Wellemex.App.Editor.InteropsCore;
using System;
using System.IO;

namespace Wellemex.App.Editors.Interops.Server
{
    public static class ServerLog
    {
        public static Logger Logger { get => _logger; }

        static ServerLog()
        {
            // The threshold is this file's first line; the file sits beside server.log. A missing
            // or empty file leaves it at 0, errors only, and a non-numeric line also parses as 0.
            var settingsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Wellemex\Editores", "LogLevel.cfg");
            if (File.Exists(settingsFilePath))
            {
                var settingsLines = File.ReadAllLines(settingsFilePath);
                if (settingsLines.Length > 0)
                {
                    var levelSetting = 0;
                    int.TryParse(settingsLines[0], out levelSetting);
                    LOGGING_LEVEL = levelSetting;
                }
            }

            _logger = new Logger("server.log");
        }

        private static int LOGGING_LEVEL;
        private static Logger _logger;

        //-1 : No debugear
        // 0 : Solo errores
        // 1 : Advertencias
        // 2 : Todo
        public static void Log(LOG_LEVEL level, string message)
        {
            // Passes when the level number is at most the threshold: 1 keeps ERROR and WARNING but
            // drops TRACE, and -1 drops everything.
            if ((int)level > LOGGING_LEVEL)
            {
                return;
            }
            _logger.Log(level, "(SERVIDOR) " + message);
        }
        public static void LogError(string message)
        {
            Log(LOG_LEVEL.ERROR, message);
        }
        public static void LogTrace(string message)
        {
            Log(LOG_LEVEL.TRACE, message);
        }
        public static void LogWarning(string message)
        {
            Log(LOG_LEVEL.WARNING, message);
        }
    }
}
