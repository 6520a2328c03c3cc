/*
 * Carries one log entry, its sender, level, text and creation time, and formats it as a single
 * line with a translated level name.
 */
using Wellemex.App.Translations;
using System;

namespace Wellemex.App.Editor.Contracts
{
    public class LogMessage
    {
        /// <summary>
        /// The mixed-case names alias the upper-case ones, so Info equals INFO as 0; Notification
        /// then takes 3 and Awaiting 4.
        /// </summary>
        public enum LOG_LEVEL
        {
            INFO,
            WARNING,
            ERROR,
            // The shared screens' spellings, and two levels only they show.
            Info = INFO,
            Warning = WARNING,
            Error = ERROR,
            Notification,
            Awaiting
        }

        public object Sender { get; }
        public LOG_LEVEL Level { get; }
        public DateTime Timestamp { get; }
        public string Message { get; }

        public LogMessage(object sender, LOG_LEVEL level, string msg)
        {
            Sender = sender;
            Level = level;
            Message = msg;
            // Set once at construction from the local clock.
            Timestamp = DateTime.Now;
        }

        public override string ToString()
        {
            // A null Sender throws here.
            return LevelToString(Level) + " " + Timestamp.ToString("dd-MM-yyyy HH:mm:ss") + " (logged by: " + Sender.GetType().FullName + ") - " + Message;
        }

        /// <summary>
        /// Info, Warning and Error hit the same cases as their aliases; Notification and Awaiting
        /// fall through to an empty string.
        /// </summary>
        public static string LevelToString(LOG_LEVEL level)
        {
            switch (level)
            {
                case LOG_LEVEL.ERROR:
                    return TranslationSource.Instance["Error"];
                case LOG_LEVEL.WARNING:
                    return TranslationSource.Instance["Warning"];
                case LOG_LEVEL.INFO:
                    return TranslationSource.Instance["Info"];
            }
            return "";
        }
    }
}
