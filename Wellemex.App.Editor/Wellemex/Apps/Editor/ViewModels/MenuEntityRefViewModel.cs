/*
 * Exposes a canvas's entity reference settings as toggle commands for a menu. Ref follows the
 * current canvas from the CAD service, or only the canvas whose ID equals TargetCanvasID when that
 * is zero or more. The first time a given canvas supplies Ref, Initialize applies default flags
 * once, and initializedCanvas remembers that canvas so later visits keep the user's choices. The
 * Switch commands then flip single flags on whatever Ref holds.
 */
using Wellemex.App.Editor.ViewModels;
using Wellemex.Apps.Services;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuEntityRefViewModel : ViewModelBase
    {
        /// <summary>
        /// Canvases that already got default flags; returning to one does not reset it.
        /// </summary>
        HashSet<ICadCanvas> initializedCanvas;

        [Reactive] public int TargetCanvasID { get; set; }
        [Reactive] public EntityReferenceMode Ref { get; set; }

        public ReactiveCommand<Unit, Unit> SwitchFinalCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> SwitchMiddleCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> SwitchNearestCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> SwitchPointMaskCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> SwitchEnabledCommand { get; private set; }

        public MenuEntityRefViewModel()
        {
            // -1 means follow whichever canvas is current.
            TargetCanvasID = -1;
            initializedCanvas = new HashSet<ICadCanvas>();
            Services.Cad.Canvas.Current.Subscribe(SetRef).DisposeWith(Disposables);
            // A non-negative ID selects that canvas directly; setting -1 again leaves Ref as it
            // is.
            this.WhenAnyValue(x=>x.TargetCanvasID).Subscribe( id =>
                {
                    if (id>=0)
                    {
                        SetRef(Services.Cad.Canvas.FindCanvas((uint)id));
                    }
                }).DisposeWith(Disposables);

            SwitchFinalCommand = ReactiveCommand.Create(SwitchFinal).DisposeWith(Disposables);
            SwitchMiddleCommand = ReactiveCommand
                .Create(SwitchMiddle)
                .DisposeWith(Disposables);

            SwitchNearestCommand = ReactiveCommand
                .Create(SwitchNearest)
                .DisposeWith(Disposables);

            SwitchPointMaskCommand = ReactiveCommand
                .Create(SwitchPointMask)
                .DisposeWith(Disposables);

            SwitchEnabledCommand = ReactiveCommand
                .Create(SwitchEnabled)
                .DisposeWith(Disposables);
        }

        private void SetRef(ICadCanvas canvas)
        {
            if (canvas != null)
            {
                // With a target set, current-canvas events for other canvases are ignored.
                if (TargetCanvasID < 0 || canvas.ID == TargetCanvasID)
                {
                    Ref = canvas.EntityRef;
                    // Initialize reads Ref, so Ref must be assigned before this check.
                    if (!initializedCanvas.Contains(canvas))
                    {
                        Initialize();
                        initializedCanvas.Add(canvas);
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the reference mode is enabled before setting the flags (point mask and final
        /// point on, middle and nearest off), then calls Switch once more.
        /// </summary>
        public void Initialize()
        {
            if (Ref != null)
            {
                if (!Ref.Enabled) Ref.Switch();
                Ref.PointMask = true;
                Ref.FinalPoint = true;
                Ref.MiddlePoint = false;
                Ref.NearestPoint = false;
                Ref.Switch();
            }
        }

        /// <summary>
        /// These toggles dereference Ref, so they require a canvas to have been set.
        /// </summary>
        private void SwitchFinal() => Ref.FinalPoint = !Ref.FinalPoint;
        private void SwitchMiddle() => Ref.MiddlePoint = !Ref.MiddlePoint;
        private void SwitchNearest() => Ref.NearestPoint = !Ref.NearestPoint;
        private void SwitchPointMask() => Ref.PointMask = !Ref.PointMask;
        private void SwitchEnabled()
        {
            // Assigning null and then the same object makes the Reactive property raise two change
            // notifications, so bindings re-read the state that Switch changed even though the
            // reference is unchanged.
            var entityRef = Ref;
            Ref = null;
            entityRef.Switch();
            Ref = entityRef;
        }
    }
}
