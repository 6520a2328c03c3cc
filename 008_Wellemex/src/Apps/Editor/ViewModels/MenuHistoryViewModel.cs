using Wellemex.App.Editor.ViewModels;
using ReactiveUI.Fody.Helpers;
using System.Reactive;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Wellemex.Cad;
using Wellemex.App.Editor.Services;

namespace Wellemex.Apps.Editor.ViewModels
{
    /// <summary>
    /// Backs the history menu: back and forward commands plus flags the view binds to enable its
    /// arrows.
    /// </summary>
    public class MenuHistoryViewModel: ViewModelBase
    {
        private readonly bool _arrows;
        private readonly bool _goBackArrow;
        private readonly bool _goNextArrow;

        /// <summary>
        /// These stay null until assigned; the properties below then read false instead of
        /// throwing, so the arrows start disabled.
        /// </summary>
        private ObservableAsPropertyHelper<bool> inCommand;
        private ObservableAsPropertyHelper<bool> canGoBack;
        private ObservableAsPropertyHelper<bool> canGoNext;

        public ReactiveCommand<Unit, Unit> GoBackCommand { get; }
        public ReactiveCommand<Unit, Unit> GoNextCommand { get; }

        [ObservableAsProperty]
        public bool InCommand => inCommand?.Value ?? false;

        [ObservableAsProperty]
        public bool CanGoBack => canGoBack?.Value ?? false;

        [ObservableAsProperty]
        public bool CanGoNext => canGoNext?.Value ?? false;
    }
}
