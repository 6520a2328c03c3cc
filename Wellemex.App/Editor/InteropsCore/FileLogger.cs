/*
 * Appends timestamped entries to a text file, opening it in append mode and closing it again for
 * each entry. All of this happens under one static lock. A logger is usable only when it is built
 * with a path whose directory exists or could be created. Otherwise Log silently writes nothing.
 */
using System.IO;
using System;

namespace Wellemex.App.Editor.InteropsCore
{
    public class FileLogger : ILogger
    {
        protected volatile bool _isValid = false;

        private string _logFilePath;
        private FileStream _fs;
        private StreamWriter _sw;
        /// <summary>
        /// Static, so every instance in the process runs its open, write and close cycle through
        /// the same lock.
        /// </summary>
        private static volatile object _lockObj = new object();

        /// <summary>
        /// Leaves the logger invalid, so Log writes nothing.
        /// </summary>
        public FileLogger()
        {
            _isValid = false;
        }

        public FileLogger(string logFilePath)
        {
            _isValid = SetLogPath(logFilePath);
        }

        public void Log(LOG_LEVEL level, string message)
        {
            lock (_lockObj)
            {
                if (OpenLog())
                {
                    DateTime dt = DateTime.Now;
                    _sw.WriteLine($"({dt.ToShortDateString()} {dt.ToShortTimeString()}) {level} : {message}");
                    CloseLog();
                }
            }
        }

        /// <summary>
        /// True when the directory already exists or was created; a failed creation returns false,
        /// and Log then ignores every entry.
        /// </summary>
        protected bool SetLogPath(string path)
        {
            _logFilePath = path;
            string dir = Path.GetDirectoryName(_logFilePath);

            if (Directory.Exists(dir)) return true;

            try
            {
                Directory.CreateDirectory(dir);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool OpenLog()
        {
            if (!_isValid) return false;

            try
            {
                // FileMode.Append creates the file when it is missing. On failure both fields are
                // nulled, and Log skips the entry without writing.
                _fs = new FileStream(_logFilePath, FileMode.Append);
                _sw = new StreamWriter(_fs);
                return true;
            }
            catch
            {
                _fs = null;
                _sw = null;
                return false;
            }
        }

        private void CloseLog()
        {
            // Closing the writer first flushes its buffered text into the stream before the stream
            // itself closes.
            _sw.Close();
            _fs.Close();

            _sw = null;
            _fs = null;
        }
    }
}
