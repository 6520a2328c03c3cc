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
        /// Until their sources emit, the properties below read false, so the arrows start disabled.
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

        /// <summary>
        /// Follows the menu service, which the editor feeds with its history state and asks to go
        /// back or forward; both arrows are off while a CAD command runs.
        /// </summary>
        public MenuHistoryViewModel()
        {
            inCommand = Services.Cad.CurrentInCommand.ToProperty(this, x => x.InCommand).DisposeWith(Disposables);
            canGoBack = Services.Menu.CanGoBack.ToProperty(this, x => x.CanGoBack).DisposeWith(Disposables);
            canGoNext = Services.Menu.CanGoNext.ToProperty(this, x => x.CanGoNext).DisposeWith(Disposables);
            GoBackCommand = ReactiveCommand.Create(Services.Menu.RequestGoBack,
                this.WhenAnyValue(x => x.CanGoBack, x => x.InCommand, (can, busy) => can && !busy));
            GoNextCommand = ReactiveCommand.Create(Services.Menu.RequestGoNext,
                this.WhenAnyValue(x => x.CanGoNext, x => x.InCommand, (can, busy) => can && !busy));
        }
    }
}
