/*
 * Builds the four commands behind the zoom menu. Each command passes
 * Services.CanvasInteraction.RunRepeatableCommand a label found by key in TranslationSource and a
 * callback. That callback creates a new zoom command object and runs it through
 * Services.Cad.ExecuteCommandSync.
 */
using Wellemex.App.Editor.ViewModels;
using Wellemex.App.Translations;
using Wellemex.Cad.Command.Zooming;
using ReactiveUI;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuZoomViewModel : ViewModelBase
    {
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ZoomInCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ZoomOutCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ZoomFitCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ZoomWindowCommand { get; }

        public MenuZoomViewModel()
        {
            // All of this lambda runs only when the command fires. The label is looked up on each
            // run, not at construction, and every run gets a fresh InCommand instead of sharing
            // one instance.
            ZoomInCommand = ReactiveCommand.Create(() => Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["ZoomIn"], () => Services.Cad.ExecuteCommandSync(new InCommand())));
            ZoomOutCommand = ReactiveCommand.Create(() => Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["ZoomOut"], () => Services.Cad.ExecuteCommandSync(new OutCommand())));
            ZoomFitCommand = ReactiveCommand.Create(() => Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["ZoomFit"], () => Services.Cad.ExecuteCommandSync(new FitCommand())));
            ZoomWindowCommand = ReactiveCommand.Create(() => Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["ZoomWindow"], () => Services.Cad.ExecuteCommandSync(new WindowCommand())));
        }
    }
}
