// Stand-in for the registrations of the ReactiveUI.WPF package (not served). ReactiveUI 20 looks up the type
// "ReactiveUI.Wpf.Registrations, ReactiveUI.Wpf" when it starts and calls it, so nothing else has to register these.
using System;
using System.Reactive.Concurrency;
using Splat;

namespace ReactiveUI.Wpf
{
    public class Registrations : IWantsToRegisterStuff
    {
        public void Register(Action<Func<object>, Type> registerFunction)
        {
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            registerFunction(() => new DependencyObjectObservableForProperty(), typeof(ICreatesObservableForProperty));

            // Tests run without a dispatcher loop and keep ReactiveUI's own scheduler.
            if (!ModeDetector.InUnitTestRunner())
                RxApp.MainThreadScheduler = new WaitForDispatcherScheduler(() => DispatcherScheduler.Current);
        }
    }
}
