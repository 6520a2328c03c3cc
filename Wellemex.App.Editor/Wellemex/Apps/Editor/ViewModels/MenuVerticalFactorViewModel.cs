/*
 * Keeps a vertical scale factor in step with a CAD canvas and writes user changes back to it.
 * Current starts from the app configuration. It is re-read from the Y scale of the target canvas
 * when TargetCanvasID is set to a non-negative id. It is also re-read from the current canvas when
 * that canvas changes and either no target is set or it is the target. Every later change to
 * Current is saved to the CAD options and applied. All subscriptions are tied to Disposables.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.ViewModels;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuVerticalFactorViewModel : ViewModelBase
    {
        [Reactive] public int TargetCanvasID { get; set; } //Canvas on which we want change the scale or the default one if TargetCanvasID < 0
        [Reactive] public double Current { get; set; } //current vertical factor
        [Reactive] [ObservableAsProperty] public bool InCommand { get; private set; }
        public ObservableCollection<double> Scales { get; private set; }

        [ObservableAsProperty] private ICadCanvas Canvas { get; }

        public MenuVerticalFactorViewModel()
        {
            TargetCanvasID = -1;
            Current = 1.0;
            // A fixed list of factors; Current is not checked against it and can take any value
            // read from a canvas or configuration.
            Scales = new ObservableCollection<double>() { 1.0, 2.0, 3.0, 4.0, 5.0, 10.0 };
            Services.Cad.Canvas.Current.ToPropertyEx(this, x => x.Canvas).DisposeWith(Disposables);
            Services.Cad.CurrentInCommand.ToPropertyEx(this, x => x.InCommand).DisposeWith(Disposables);

            // Replaces the 1.0 set above; it is replaced again if a current canvas is present when
            // the Canvas subscription below first fires.
            Current = Services.AppConfiguration.CurrentVerticalFactor;            

            this.WhenAnyValue(x => x.TargetCanvasID)
                .Subscribe((id) => 
                {
                    // A negative id means no target, and an id with no matching canvas also leaves
                    // Current unchanged.
                    if (id >= 0)
                    {
                        var cnv = Services.Cad.Canvas.FindCanvas((uint)id);

                        if (cnv != null)
                            Current = cnv.CADCRS.Scale.Y;
                    }
                }).DisposeWith(Disposables);

            this.WhenAnyValue(x => x.Canvas)
                .Where(x => x != null)
                .Subscribe(x => 
                {
                    // A canvas other than the target leaves Current as it is.
                    if (TargetCanvasID < 0 || Canvas.ID == TargetCanvasID)
                        Current = x.CADCRS.Scale.Y;
                })
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.Current)
                .Skip(1)
                .Subscribe(x =>
                {
                    if (Canvas != null)
                    {
                        Services.AppConfiguration.ChangeCadOptions(0, x);

                        // Only Y takes the factor: choosing 5 gives a scale of (1, 5, 1). Nothing
                        // is saved or applied while there is no current canvas. A target canvas
                        // takes the factor it was read from.
                        if (TargetCanvasID < 0)
                            Services.Cad.Canvas.ChangeScale(1.0, x, 1.0);
                        else if (Services.Cad.Canvas.FindCanvas((uint)TargetCanvasID) is { } target)
                        {
                            // A target id with no matching canvas is skipped; the found canvas
                            // gets the new scale and is redisplayed.
                            target.CADCRS.Scale = new System.Windows.Media.Media3D.Vector3D(1.0, x, 1.0);
                            target.ForceRedisplay();
                        }
                    }
                }).DisposeWith(Disposables);
        }
    }
}
