/*
 * Exposes the loader service's Loading stream as the Loading property, with each value delivered
 * on the dispatcher of the thread that builds the view model.
 */
using Wellemex.App.Editor.ViewModels.Loader;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive.Linq;

namespace Wellemex.App.Editor.ViewModels.Loader
{
    public class LoaderViewModel : ViewModelBase
    {
        private readonly bool _showLoader;

        [ObservableAsProperty]
        public bool Loading { get; }
        


        public LoaderViewModel()
        {
            // ObserveOnDispatcher binds to the constructing thread's dispatcher, so this must be
            // created on the UI thread.
            this.Services.Loader.Loading
                .ObserveOnDispatcher()
                .ToPropertyEx(this, x => x.Loading);

            this.WhenAnyValue(x => x.Loading)
                .Subscribe(x =>
                {
                });
        }
    }
}
