/*
 * Turns one LogMessage into the fields a log entry template shows: icon, text, brush and
 * timestamp. Setting MessageObject re-runs the mapping, while a null value is skipped and the
 * previous fields stay.
 */
using Wellemex.App.Editor.Contracts;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Media;

namespace Wellemex.App.Editor.ViewModels
{
    public class LogMessageTemplateViewModel : ViewModelBase
    {
        [Reactive]
        public LogMessage MessageObject { get; set; }

        [Reactive]
        public object Icon { get; private set; }

        [Reactive]
        public string Message { get; private set; }

        [Reactive]
        public string Timestamp { get; private set; }

        [Reactive]
        public Brush MessageBrush { get; private set; }
        
        public LogMessageTemplateViewModel()
        {
            this.WhenAnyValue(x => x.MessageObject)
            .Where(x => x is not null)
            .Subscribe(MapLogMessage)
            .DisposeWith(this.Disposables);


        }

     



        private void MapLogMessage(LogMessage msg)
        {
            
            Icon = IconFromLogLevel(msg.Level);
            Message = msg.Message;
            MessageBrush = BrushFromLogLevel(msg.Level);
            // Default ToString of the timestamp, with no explicit format.
            Timestamp = msg.Timestamp.ToString();
        }

        /// <summary>
        /// Notification and Awaiting share a yellow warning icon, Error gets the error icon, and
        /// any other level yields null, so no icon is shown.
        /// </summary>
        private object IconFromLogLevel(LogMessage.LOG_LEVEL level)
        {
            switch (level)
            {
                case LogMessage.LOG_LEVEL.Notification:
                    return new Wellemex.App.Icons.Warning() {Color= System.Windows.Media.Brushes.Yellow };
                case LogMessage.LOG_LEVEL.Awaiting:
                    return new Wellemex.App.Icons.Warning() { Color = System.Windows.Media.Brushes.Yellow };
                case LogMessage.LOG_LEVEL.Error:
                    return new Wellemex.App.Icons.Error();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Notification takes the primary text brush from the application resources, so it follows
        /// the active theme; Awaiting is yellow, Error red, and other levels get null.
        /// </summary>
        private Brush BrushFromLogLevel(LogMessage.LOG_LEVEL level)
        {
            switch (level)
            {
                case LogMessage.LOG_LEVEL.Notification:
                    return (Brush)Application.Current.Resources["MahApps.Brushes.Text.Primary"];
                case LogMessage.LOG_LEVEL.Awaiting:
                    return Brushes.Yellow;
                case LogMessage.LOG_LEVEL.Error:
                    return Brushes.Red;
                default:
                    return null;
            }
        }
    }
}
