/*
 * Mirrors an IProgressNotifier into the bindable IsDetermined and Progress properties, and can be
 * re-pointed at another notifier at any time. Each switch first drops the previous subscriptions.
 * It then copies the new notifier's current values and subscribes to its two subjects under a
 * fresh disposable group, which Dispose also releases.
 */
using System;
using System.Reactive.Disposables;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Progress;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;


namespace Wellemex.App.Editor.ViewModels
{
    public class ProgressNotifierViewModel : ViewModelBase
    {
        private IProgressNotifier _progressNotifier;
        private CompositeDisposable _progressDisposables;
        [Reactive] public bool IsDetermined { get; set; }

        [Reactive] public double Progress { get; set; }

        public override void Dispose()
        {
            base.Dispose();
            _progressDisposables?.Dispose();
            _progressDisposables = null;
        }

        public void SetProgressNotifier(IProgressNotifier progress)
        {
            // The old subscriptions are disposed first so the previous notifier can no longer
            // overwrite the properties after the switch; passing null just detaches.
            _progressDisposables?.Dispose();
            _progressDisposables = null;

            _progressNotifier = progress;
            if (_progressNotifier != null)
            {
                BindProgressObservables();
            }
        }

        private void BindProgressObservables()
        {
            _progressDisposables = new CompositeDisposable();

            // The current values are copied first so the properties are correct even before either
            // subject emits.
            IsDetermined = _progressNotifier.IsDetermined;
            Progress = _progressNotifier.Progress;

            _progressNotifier.IsDeterminedSubject.Subscribe(d =>
            {
                IsDetermined = d;
            }).DisposeWith(_progressDisposables);

            _progressNotifier.ProgressSubject.Subscribe(p => { Progress = p; }).DisposeWith(_progressDisposables);
        }
    }
}
