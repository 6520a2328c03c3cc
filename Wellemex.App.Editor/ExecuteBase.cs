/*
 * Runs the action synchronously, then returns an observable that emits one Unit; the action's
 * exceptions propagate from Execute itself.
 */
namespace Wellemex.App.Editor
{
    using System;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;

    public class ExecuteBase
    {
        protected IObservable<Unit> Execute(Action action)
        {
            action();
            return Observable.Return(Unit.Default);
        }
    }
}
