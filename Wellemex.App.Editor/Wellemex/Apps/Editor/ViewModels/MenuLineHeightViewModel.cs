/*
 * Keeps a line height and passes each later change, together with IgnoredLayers, to the layer
 * service and the CAD options, while InCommand follows the CAD's in-command state.
 */
using Wellemex.App.Editor.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuLineHeightViewModel : ViewModelBase
    {
        private readonly bool _promptOfferedByProgram;

        [Reactive] public IEnumerable<string> IgnoredLayers { get; set; }
        [Reactive] public double LineHeight { get; set; }

        [ObservableAsProperty] private bool InCommand { get; }

        /// <summary>
        /// Skip(1) drops the value WhenAnyValue emits on subscribe, so construction does not
        /// rewrite layers or config.
        /// </summary>
        private IDisposable ChangeLineHeight => this
            .WhenAnyValue(x => x.LineHeight)
            .Skip(1)
            .Subscribe(height =>
            {
                // IgnoredLayers is read when the height changes, so the list set at that moment is
                // the one applied.
                Services.Cad.Layer.ChangeLayerProperties(height, IgnoredLayers);
                Services.AppConfiguration.ChangeCadOptions(height, 0);
            });

        public MenuLineHeightViewModel()
        {
            // The handler is not subscribed yet, so this seed reaches it only as the initial value
            // that Skip(1) drops.
            LineHeight = Services.AppConfiguration.CurrentLineWidth;

            Services.Cad.CurrentInCommand
                .ToPropertyEx(this, x => x.InCommand);

            ChangeLineHeight.DisposeWith(Disposables);
        }
    }
}
