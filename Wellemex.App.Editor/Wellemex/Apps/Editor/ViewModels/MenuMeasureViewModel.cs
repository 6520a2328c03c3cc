/*
 * Provides distance-measuring commands for the current CAD canvas. Each command starts a
 * repeatable interactive run of ExecuteMeassuring, either plain or with XY components. Each picked
 * distance is converted back from CRS scale into X0..Y1 and added as a CadMeasure entity on the
 * dedicated measure layer. Canvas follows the CAD's current canvas. HasMeasures tracks whether the
 * measure layer exists and enables RemoveMeasuresCommand.
 */
using System;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Models.Cad;
using Wellemex.App.Editor.ViewModels;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuMeasureViewModel : ViewModelBase
    {
        private readonly Wellemex.Cad.ICadCanvas _canvas;

        public ReactiveCommand<Unit, Unit> MeasureCommand { get; }
        public ReactiveCommand<Unit, Unit> MeasureXYCommand { get; }
        public ReactiveCommand<Unit, Unit> RemoveMeasuresCommand { get; }

        [Reactive] private bool HasMeasures { get; set; }

        [Reactive] public double X0 { get; set; }
        [Reactive] public double Y0 { get; set; }
        [Reactive] public double X1 { get; set; }
        [Reactive] public double Y1 { get; set; }

        /// <summary>
        /// Filled by ToPropertyEx from Services.Cad.Canvas.Current; it is null until the first
        /// canvas arrives.
        /// </summary>
        [ObservableAsProperty] private Wellemex.Cad.ICadCanvas Canvas { get; }

        public MenuMeasureViewModel()
        {
            Services.Cad.Canvas.Current
                .ToPropertyEx(this, x => x.Canvas);

            MeasureCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                var title = App.Translations.TranslationSource.Instance["Measure"];
                // The command completes at once with Unit; the measuring itself runs inside the
                // repeatable command under the translated title.
                Services.CanvasInteraction.RunRepeatableCommand(title, () => ExecuteMeassuring(false));
                return Observable.Return(Unit.Default);
            });

            MeasureXYCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // Same as MeasureCommand, but it passes showXY true and appends " (XY)" to the
                // title.
                var title = App.Translations.TranslationSource.Instance["Measure"] + " (XY)";
                Services.CanvasInteraction.RunRepeatableCommand(title, () => ExecuteMeassuring(true));
                return Observable.Return(Unit.Default);
            });

            RemoveMeasuresCommand = ReactiveCommand.CreateFromObservable(
                () =>
                {
                    // Deletes the whole measure layer by name, which removes every measure at
                    // once.
                    Services.Cad.Layer.Remove(Constants.MeasureLayerName).Subscribe().Dispose();
                    return Observable.Return(Unit.Default);
                }, this.WhenAnyValue(x => x.HasMeasures));

            Services.Cad.CurrentLayers
                .ObserveOnDispatcher()
                .Subscribe(layers =>
                {
                    // Any layer named MeasureLayerName counts as present measures, and this flag
                    // is what enables RemoveMeasuresCommand.
                    HasMeasures = layers.Any(layer => layer.Name == Constants.MeasureLayerName);
                });
        }

        private void ExecuteMeassuring(bool showXY)
        {
            // A running interactive command is cancelled first so that comandoDistancia can take
            // over the input.
            if (Canvas.InInteractiveCommand)
                Canvas.CADControl.cancelaComando();

            double x0 = 0, y0 = 0, z0 = 0, x1 = 0;
            double y1 = 0, z1 = 0, aux0 = 0, aux1 = 0;

            // Each true return from comandoDistancia yields one picked distance, so several
            // measures can be placed before it returns false. The z and aux values are not used.
            while (Canvas.CADControl.comandoDistancia(ref x0, ref y0, ref z0, ref x1,
                ref y1, ref z1, ref aux0, ref aux1, showXY))
            {
                // Get the CRS scale factors
                Vector3D scale = Canvas.CADCRS.Scale;

                // Un-scale the values to show them in the edit boxes
                X0 = x0 / scale.X;
                // For example, with scale.X 2 and a picked x1 of 10, X1 becomes 5.
                X1 = x1 / scale.X;
                Y0 = y0 / scale.Y;
                Y1 = y1 / scale.Y;

                // Add the dimensions
                var measure = new CadMeasure();
                measure.Set(X0, Y0, X1, Y1, showXY);

                // Each measurement requests the measure layer again, then sets it as non-renamable
                // and white before adding the entity to it by the layer's name.
                Services.Cad.Layer.Add(Constants.MeasureLayerName)
                    .Subscribe(layer =>
                    {
                        layer.CanBeRenamed = false;
                        layer.LayerColor = Brushes.White.Color;
                        Services.Cad.Entity.AddOrUpdate(measure, layer.Name).Subscribe();
                    });
            }
        }

        /// <summary>
        /// Zeroes the four edit-box coordinates.
        /// </summary>
        private void Reset()
        {
            X0 = 0;
            X1 = 0;
            Y0 = 0;
            Y1 = 0;
        }
    }
}
