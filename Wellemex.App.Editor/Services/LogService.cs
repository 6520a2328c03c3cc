/*
 * Records log messages and makes them visible to the rest of the editor. Each call builds a
 * LogMessage, writes it to a local log store, can queue an alert on the WPF dispatcher, and then
 * pushes the message through LogEntrySubject to subscribers. Clear only raises a signal on
 * ClearRequest and leaves the store as it is. An alert is shown in a MessageBox unless
 * CustomAlertCallback has been set.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Services.Services.Log;
using ReactiveUI;

namespace Wellemex.App.Editor.Services
{
    public class LogService : ILogService
    {
        /// <summary>
        /// Created in the constructor; every Log call writes here before subscribers are notified.
        /// </summary>
        private ILogStore _logStore;


        /// <summary>
        /// A plain Subject keeps no history, so a subscriber only receives messages logged after it
        /// subscribes.
        /// </summary>
        public Subject<LogMessage> LogEntrySubject { get; }
        public Subject<Unit> ClearRequest { get; }

        /// <summary>
        /// Read when the dispatcher runs ShowAlert, not when Log is called, so a callback set in
        /// between still takes effect.
        /// </summary>
        public Action<LogMessage> CustomAlertCallback { get; set; }


        public LogService()
        {
            _logStore = new LocalLogStore();

            this.LogEntrySubject = new Subject<LogMessage>();
            this.ClearRequest = new Subject<Unit>();
        }
    



        public void Log(object sender, LogMessage.LOG_LEVEL level, string msg, bool asAlert = false)
        {
            var message = new LogMessage(sender, level, msg);

            _logStore.Write(message);                                   //  Write to the log store.

            // With no current Application or dispatcher, the alert is dropped, but the message is
            // still stored and published.
            if (asAlert && Application.Current?.Dispatcher != null)
            {
                // InvokeAsync queues the alert without waiting, so Log returns before the alert is
                // shown or closed.
                Application.Current.Dispatcher.InvokeAsync(
                    () => this.ShowAlert(message));                     //  Show the alert on the application's dispatcher thread.
            }

            this.LogEntrySubject.OnNext(message);                       //  Notify message to the log viewer.
        }

        public void LogError(object sender, string msg, bool asAlert = false)
        {
            Log(sender, LogMessage.LOG_LEVEL.ERROR, msg, asAlert);
        }

        public void LogInfo(object sender, string msg, bool asAlert= false)
        {
            Log(sender, LogMessage.LOG_LEVEL.INFO, msg, asAlert);
        }

        public void LogWarning(object sender, string msg, bool asAlert = false)
        {
            Log(sender, LogMessage.LOG_LEVEL.WARNING, msg, asAlert);
        }

        public void Clear()
        {
            
            // Only signals listeners; nothing is removed from the log store.
            this.ClearRequest.OnNext(new Unit());
        }

        private void ShowAlert(LogMessage msg)
        {
            if (CustomAlertCallback is null)
            {
                MessageBox.Show(msg.Message, LogMessage.LevelToString(msg.Level),
                    MessageBoxButton.OK, ImageFromLevel(msg.Level));
            }
            else
            {
                CustomAlertCallback.Invoke(msg);
            }
        }

        static private MessageBoxImage ImageFromLevel(LogMessage.LOG_LEVEL level)
        {
            switch (level)
            {
                case LogMessage.LOG_LEVEL.ERROR: return MessageBoxImage.Hand;
                case LogMessage.LOG_LEVEL.WARNING: return MessageBoxImage.Exclamation;
                case LogMessage.LOG_LEVEL.INFO: return MessageBoxImage.Asterisk;
            }
            // Any level not matched above gets no icon.
            return MessageBoxImage.None;
        }
    }
}
