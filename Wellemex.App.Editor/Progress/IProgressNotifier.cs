/*
 * Declares progress reporting: current IsDetermined and Progress values, Subjects pushing their
 * changes, and methods to initialize, switch mode, set progress or count one iteration.
 */
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Progress
{
    public interface IProgressNotifier
    {
        bool IsDetermined { get; }
        double Progress { get; }

        Subject<bool> IsDeterminedSubject { get; }
        Subject<double> ProgressSubject { get; }
        void Initialize(bool determined = false, long maxIterations = 0);
        void SetDetermined(bool isDetermined);
        void UpdateProgress(double progress);
        void Iteration();
    }
}
