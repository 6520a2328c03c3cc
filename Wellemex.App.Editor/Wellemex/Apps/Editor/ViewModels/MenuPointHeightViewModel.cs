/*
 * Lets the user set the drawing size of height points and clear the loaded point data. The size
 * starts from the saved application settings. Every change to the size is pushed to each layer
 * named in PointsLayers and then written back to the settings. The remove command clears both the
 * LNS and TRS services, which are resolved once and shared by every instance.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Properties;
using Wellemex.App.Editor.Services;
using Wellemex.App.Editor.ViewModels;
using Wellemex.Cad;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Threading.Tasks;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuPointHeightViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved in the static constructor, so every instance uses the same service objects
        /// taken from the locator when the type is first used.
        /// </summary>
        private static readonly ILnsService lnsService;

        private static readonly ITrsService trsService;

        private bool canRemove;

        private ObservableCollection<string> pointsLayers;

        private bool isVisible;

        private double pointSize;

        private IEnumerable<CADLayer> Layers { get; set; }

        [Reactive]
        public bool CanRemove
        {
            get
            {
                return this.canRemove;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.canRemove, value);
            }
        }

        [Reactive]
        public ObservableCollection<string> PointsLayers
        {
            get
            {
                return this.pointsLayers;
            }
            private set
            {
                this.RaiseAndSetIfChanged(ref this.pointsLayers, value);
            }
        }

        [Reactive]
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            private set
            {
                this.RaiseAndSetIfChanged(ref this.isVisible, value);
            }
        }

        [Reactive]
        public double PointSize
        {
            get
            {
                return this.pointSize;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref this.pointSize, value);
            }
        }

        public ReactiveCommand<Unit, Unit> RemovePoints { get; }

        static MenuPointHeightViewModel()
        {
            lnsService = Splat.Locator.Current.GetService<ILnsService>();
            trsService = Splat.Locator.Current.GetService<ITrsService>();
        }

        public MenuPointHeightViewModel()
        {
            this.CanRemove = true;
            // Starts with only the constant points layer; the size subscription goes through
            // whatever this collection holds when a change arrives.
            this.PointsLayers = new ObservableCollection<string> { Constants.PointsLayerName };
            this.PointSize = Settings.Default.PointSize;
            // WhenAnyValue emits the current value straight away, so the settings value is applied
            // to the layers and saved once during construction. The layers are skipped while
            // Services.Cad.Layer is null, but the settings are still saved.
            this.WhenAnyValue(x => x.PointSize).Subscribe(size =>
            {
                if (Services.Cad.Layer != null)
                {
                    foreach (string pointsLayer in PointsLayers)
                    {
                        Services.Cad.Layer.ChangeLayerProperties(size, pointsLayer).Subscribe().Dispose();
                    }
                }
                Settings.Default.PointSize = size;
                Settings.Default.Save();
            });
            // Enabled while CanRemove is true, which the constructor sets at the start.
            this.RemovePoints = ReactiveCommand.CreateFromTask(RemovePointsHandler, this.WhenAnyValue(x => x.CanRemove));
        }

        private async Task RemovePointsHandler()
        {
            // The clears run on a pool thread, LNS first and then TRS, so the command does not
            // block the caller while they work.
            await Task.Run(() =>
            {
                lnsService.Clear();
                trsService.Clear();
            });
        }
    }
}
