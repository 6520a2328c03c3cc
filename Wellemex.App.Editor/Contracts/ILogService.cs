/*
 * Declares logging by level, with Subjects for log entries and clear requests and a settable
 * callback that takes a LogMessage.
 */
using System;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface ILogService
    {
        Subject<LogMessage> LogEntrySubject { get; }
        Subject<System.Reactive.Unit> ClearRequest { get; }
        Action<LogMessage> CustomAlertCallback { get; set; }

        /// <summary>
        /// asAlert defaults to false in every log method.
        /// </summary>
        void Log(object sender, LogMessage.LOG_LEVEL level, string msg, bool asAlert = false);
        void LogInfo(object sender, string msg, bool asAlert = false);
        void LogWarning(object sender, string msg, bool asAlert = false);
        void LogError(object sender, string msg, bool asAlert = false);

        void Clear();
    }
}
