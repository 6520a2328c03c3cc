// Stand-in for the WPF view activation of the ReactiveUI.WPF package (not served): a FrameworkElement is active
// while it is loaded, so WhenActivated blocks run on Loaded and are disposed on Unloaded.
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI
{
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            if (!(view is FrameworkElement element))
                return Observable.Empty<bool>();

            var loaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => element.Loaded += h, h => element.Loaded -= h).Select(_ => true);
            var unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                h => element.Unloaded += h, h => element.Unloaded -= h).Select(_ => false);
            return Observable.Defer(() => Observable.Return(element.IsLoaded))
                .Concat(loaded.Merge(unloaded))
                .DistinctUntilChanged();
        }
    }
}
