/*
 * Writes each log entry to standard output, prefixed with the local short date, short time and
 * level.
 */
using System;

namespace Wellemex.App.Editor.InteropsCore
{
    public class ConsoleLogger : ILogger
    {
        public void Log(LOG_LEVEL level, string message)
        {
            var dt = DateTime.Now;
            Console.WriteLine($"({dt.ToShortDateString()} {dt.ToShortTimeString()}) {level} : {message}");
        }
    }
}
