/*
 * Backs an erase menu item: EraseCommand acts on whichever canvas is current, cancelling any
 * interactive command in progress and then starting the canvas's erase command; with no canvas it
 * does nothing.
 */
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Wellemex.App.Editor.ViewModels
{
    public class MenuEraseEntityViewModel : ViewModelBase
    {
        private readonly ICadCanvas Canvas;

        public ReactiveCommand<Unit, Unit> EraseCommand { get; private set; }

        private IObservable<Unit> RunEraseCommand()
        {
            // Each path returns a single Unit, so the command completes at once.
            if (canvas is null)
                return Observable.Return(Unit.Default);
            if (canvas.InInteractiveCommand)
            {
                canvas.CADControl.cancelaComando();
            }
            canvas.CADControl.comandoBorrar();
            return Observable.Return(Unit.Default);
        }

        [ObservableAsProperty]
        private ICadCanvas? canvas { get; }

        public MenuEraseEntityViewModel()
        {
            // Keeps the private canvas property in step with the current canvas.
            Services.Cad.Canvas.Current.ToPropertyEx(this, v => v.canvas)
                    .DisposeWith(this.Disposables);
            EraseCommand = ReactiveCommand.CreateFromObservable(RunEraseCommand);
        }
    }
}
