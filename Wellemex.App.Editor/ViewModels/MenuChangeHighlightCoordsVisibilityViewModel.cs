/*
 * Toggles the 2D coordinate marks on the current CAD canvas and keeps that choice in the
 * application settings. The current-canvas observable feeds the cadCanvas property. A subscription
 * on that property applies the saved flag to each non-null canvas as it becomes current. The
 * command flips the display's state, redraws the canvas, then reads the state back and saves it.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Properties;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Wellemex.App.Editor.ViewModels
{
    public class MenuChangeHighlightCoordsVisibilityViewModel : ViewModelBase
    {
        [ObservableAsProperty] public ICadCanvas cadCanvas { get; }

        public ReactiveCommand<Unit, Unit> ChangeHighlightCoordsVisibilityCommand { get; }

        public MenuChangeHighlightCoordsVisibilityViewModel()
        {
            Services.Cad.Canvas.Current.ToPropertyEx(this, x=>x.cadCanvas).DisposeWith(Disposables);
            
            //Al cambiar de CadCanvas, cargar la visibilidad previa
            this.WhenAnyValue(x => x.cadCanvas)
                .Where(x => x != null)
                .Subscribe(canvas =>
                {
                    canvas.CADDisplay.activaMarcasCoordenadas2d(Settings.Default.CadHighlightCoordsVisible);
                })
                .DisposeWith(Disposables);

            ChangeHighlightCoordsVisibilityCommand = ReactiveCommand.Create(ChangeVisibility);
        }

        private void ChangeVisibility()
        {
            if (cadCanvas != null && cadCanvas.CADDisplay != null)
            {
                cadCanvas.CADDisplay.activaMarcasCoordenadas2d(!cadCanvas.CADDisplay.marcasCoordenadas2dVisibles());
                cadCanvas.ForceRedisplay(false);
                // The setting stores the value read back from the display, not the negated value
                // computed above, so the saved flag matches what the display reports.
                Settings.Default.CadHighlightCoordsVisible = cadCanvas.CADDisplay.marcasCoordenadas2dVisibles();
                Settings.Default.Save();
            }
        }
    }
}
