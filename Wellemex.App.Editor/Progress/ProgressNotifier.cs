using System;
using System.Reactive.Subjects;
using System.Threading;

namespace Wellemex.App.Editor.Progress
{
    /// <summary>
    /// Progress in percent (0 to 100); each Iteration adds one step of the iterations given to
    /// Initialize. Iteration may be called from any thread.
    /// </summary>
    public class ProgressNotifier : IProgressNotifier
    {
        private long _maxIterations;
        private long _iterations;

        public bool IsDetermined { get; private set; }
        public double Progress { get; private set; }

        public Subject<bool> IsDeterminedSubject { get; } = new Subject<bool>();
        public Subject<double> ProgressSubject { get; } = new Subject<double>();

        public void Initialize(bool determined = false, long maxIterations = 0)
        {
            _maxIterations = maxIterations;
            Interlocked.Exchange(ref _iterations, 0);
            SetDetermined(determined);
            UpdateProgress(0);
        }

        public void SetDetermined(bool isDetermined)
        {
            IsDetermined = isDetermined;
            IsDeterminedSubject.OnNext(isDetermined);
        }

        public void UpdateProgress(double progress)
        {
            Progress = progress;
            ProgressSubject.OnNext(progress);
        }

        public void Iteration()
        {
            var done = Interlocked.Increment(ref _iterations);
            if (_maxIterations > 0)
            {
                UpdateProgress(100.0 * Math.Min(done, _maxIterations) / _maxIterations);
            }
        }
    }
}
