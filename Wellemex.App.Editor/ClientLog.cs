/*
 * Filters client log messages by a numeric level read once from LogLevel.cfg under the local
 * application data folder. Messages that pass go to one shared Logger writing client.log, each
 * prefixed with "(CLIENTE) ". The static constructor runs before any member is used, so the level
 * and the logger are both set before the first Log call.
 */
using Wellemex.App.Editor.InteropsCore;
using System;

namespace Wellemex.App.Editor
{
    public static class ClientLog {

        /// <summary>
        /// Stays 0 when the file is missing or empty, or when its first line does not parse as an
        /// integer.
        /// </summary>
        static int LOGGING_LEVEL;
        private static Logger _logger = null;
        public static Logger Logger {
            get { return _logger; }
        }

        static ClientLog() {
            string logLevelFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Wellemex\Editores", "LogLevel.cfg");
            if (System.IO.File.Exists(logLevelFile)) {
                var levels = System.IO.File.ReadAllLines(logLevelFile);
                if (levels.Length > 0) {
                    int lglevel = 0;
                    int.TryParse(levels[0], out lglevel);
                    LOGGING_LEVEL = lglevel;
                }
            }
            _logger = new Logger("client.log");
        }

        public static void Log(LOG_LEVEL level, string message) {
            // The enum is compared by its numeric value, so a higher configured number lets more
            // levels through; a configured 0 passes only levels whose value is 0 or below.
            if (level <= (LOG_LEVEL)LOGGING_LEVEL) {
                Logger.Log(level, "(CLIENTE) " + message);
            }
        }

        public static void LogError(string message) {
            Log(LOG_LEVEL.ERROR, message);
        }

        public static void LogTrace(string message) {
            Log(LOG_LEVEL.TRACE, message);
        }

        public static void LogWarning(string message) {
            Log(LOG_LEVEL.WARNING, message);
        }
    }
}
