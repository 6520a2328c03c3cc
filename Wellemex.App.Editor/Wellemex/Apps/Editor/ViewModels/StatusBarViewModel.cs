/*
 * Feeds a status bar with the CAD cursor position and the latest command-line log message. Both
 * streams are moved to the UI scheduler before they set reactive properties. Every subscription is
 * added to the view model's Disposables.
 */
using System;
using System.Globalization;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Wellemex.App.Editor.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class StatusBarViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the current log subscription so it can be disposed and replaced when the canvas
        /// changes.
        /// </summary>
        private IDisposable _cmdListener;

        [Reactive] public string LabelX { get; set; }

        [Reactive] public string LabelY { get; set; }

        [Reactive] public string MouseX { get; set; }

        [Reactive] public string MouseY { get; set; }

        [Reactive] public string LastMessage { get; set; }
        [Reactive] public object PreLeftContent { get; set; }
        [Reactive] public object LeftContent { get; set; }
        [Reactive] public object CenterContent { get; set; }

        public StatusBarViewModel()
        {
            LabelX = "X";
            LabelY = "Y";
            Services.Cad.MousePosition.ObserveOn(ReactiveUI.RxApp.MainThreadScheduler).Subscribe(position =>
            {
                // Three decimals in invariant culture keep a dot separator in every locale, e.g.
                // 12.5 shows as 12.500.
                MouseX = position.Item1.ToString("0.000", CultureInfo.InvariantCulture);
                MouseY = position.Item2.ToString("0.000", CultureInfo.InvariantCulture);
            }).DisposeWith(Disposables);

            
            Services.Cad.Canvas.Current.Subscribe(x =>
            {
                // Each emission from Canvas.Current disposes the previous log subscription before
                // subscribing again, so only one listener writes LastMessage at a time.
                _cmdListener?.Dispose();
                _cmdListener = Services.Cad.CommandLine.LogEntry.ObserveOn(ReactiveUI.RxApp.MainThreadScheduler).Subscribe(
                    msg => { LastMessage = msg; }
                ).DisposeWith(Disposables);
            }).DisposeWith(Disposables);
        }
    }
}
