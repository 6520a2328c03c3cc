/*
 * Holds the latest log entry for a panel. Each entry from the log service that passes SenderFilter
 * replaces LastLogMessage, and a clear request empties it, as does a quiet ClearInterval when
 * AutoClear is on.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Controls;

using System.Windows.Threading;

namespace Wellemex.App.Editor.ViewModels
{
    public class LogPanelViewModel : ViewModelBase
    {
        

        [Reactive]
        public LogMessageTemplateViewModel LastLogMessage { get;private set; }

        [Reactive]
        public object SenderFilter { get; set; }

        [Reactive]
        public bool AutoClear { get; set; }

        [Reactive]
        public double ClearInterval { get; set; }

        public LogPanelViewModel()
        {
            // Default of 3000 ms, set before the subscriptions so the first auto-clear already
            // uses it.
            ClearInterval = 3000;

            Services.Log.LogEntrySubject.Subscribe(SetLogMessageViewModel)
                .DisposeWith(this.Disposables);

            Services.Log.ClearRequest.Subscribe(ClearLogMessage)
                .DisposeWith(this.Disposables);

            // The interval is read at each change, so ClearInterval applies from the next entry.
            // With 3000, an entry is cleared 3 s after the last change, and a newer entry restarts
            // the wait.
            this.WhenAnyValue(x=> x.LastLogMessage, x=> x.AutoClear)
                .Where(x => x.Item1 is not null && x.Item2)
                .Throttle(_ => Observable.Timer(TimeSpan.FromMilliseconds(ClearInterval)))
                .ObserveOnDispatcher()
                .Subscribe(data => {
                     ClearLogMessage(Unit.Default);
                 })
                .DisposeWith(Disposables);
        }


        private void ClearLogMessage(Unit unit)
        {
            LastLogMessage = null;
        }

        private void SetLogMessageViewModel(LogMessage msg)
        {
            // A null filter accepts every sender; otherwise == on object compares references, so
            // only the same sender instance matches.
            if (SenderFilter is null || msg.Sender == SenderFilter)
            {
                // Each accepted entry gets a new template view model, which maps the message as
                // soon as MessageObject is set.
                LastLogMessage = new LogMessageTemplateViewModel() { MessageObject= msg };
            }
        }
    }
}
