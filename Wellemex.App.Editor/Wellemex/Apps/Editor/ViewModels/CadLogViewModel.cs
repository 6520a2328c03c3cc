/*
 * Keeps a read-only, dispatcher-bound list of formatted CAD command-line log lines. Each time the
 * current canvas changes, the previous LogEntry subscription is disposed and a new one is made.
 * Each log event then rebuilds the whole list from GetLog instead of appending only the new
 * message.
 */
using System;
using DynamicData;
using Wellemex.Apps.Editor.Services;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Wellemex.Cad;
using ReactiveUI;
using DynamicData.Binding;
using System.Collections.ObjectModel;
using System.Linq;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class CadLogViewModel : App.Editor.ViewModels.ViewModelBase
    {
        private ReadOnlyObservableCollection<string> _Log;
        private SourceList<string> logEntries;
        public ReadOnlyObservableCollection<string> Log => _Log;

        private System.IDisposable _cmdListener;

        public CadLogViewModel()
        {
            logEntries = new SourceList<string>();
            Services.Cad.Canvas.Current.Subscribe(x =>
            {
                _cmdListener?.Dispose();
                _cmdListener = Services.Cad.CommandLine.LogEntry.ObserveOn(RxApp.MainThreadScheduler).Subscribe(msg =>
                {
                    logEntries.Clear();
                    // Entries with empty messages are dropped; sorting descending and then
                    // reversing leaves the lines oldest first, each formatted as "timestamp -
                    // message".
                    var lines = from e
                        in Services.Cad.CommandLine.GetLog().Where(e => !string.IsNullOrEmpty(e.Message)).OrderByDescending(e => e.TimeStamp).Reverse()
                              select e.TimeStamp + " - " + e.Message;

                    logEntries.AddRange(lines);
                }).DisposeWith(this.Disposables);
            }).DisposeWith(this.Disposables);

            // The 25 is DynamicData's reset threshold: a change set larger than that resets the
            // bound collection instead of being applied item by item.
            logEntries.Connect().ObserveOnDispatcher().Bind(out _Log, 25).Subscribe().DisposeWith(this.Disposables);
        }
    }
}
