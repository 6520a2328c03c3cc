using System;

namespace Wellemex.App.Editor.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Type and message of the exception and of each inner one, e.g. "IOException: Disk full
        /// -> Win32Exception: ...".
        /// </summary>
        public static string ToLogMessageString(this Exception exception)
        {
            var text = exception.GetType().Name + ": " + exception.Message;
            return exception.InnerException == null ? text : text + " -> " + exception.InnerException.ToLogMessageString();
        }
    }
}
