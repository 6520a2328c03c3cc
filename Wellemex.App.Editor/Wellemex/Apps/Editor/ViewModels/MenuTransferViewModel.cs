/*
 * Offers a command that sends the current canvas's transferable entities to a station and can
 * remove them afterwards. Canvas and HasEntities mirror the editor's current-canvas and
 * has-entities observables. The command is enabled only while HasEntities is true. The station
 * comes from the settable StationProvider; a null provider passes a null station.
 */
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Wellemex.Apps.Editor.Services;
using Wellemex.Cad;
using System.Reactive;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Models.Cad;
using Wellemex.App.Translations;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuTransferViewModel : App.Editor.ViewModels.ViewModelBase
    {
        [Reactive]public IStationProvider StationProvider { get; set; }
        /// <summary>
        /// Read once when the view model is constructed; later changes in websocket availability
        /// are not reflected here.
        /// </summary>
        public bool CanTransferEntities = App.Editor.Interops.HasWebSocketAvailable;
        [ObservableAsProperty] private ICadCanvas Canvas { get; }
        [ObservableAsProperty] private bool HasEntities { get; }

        public ReactiveCommand<Unit, Unit> TransferEntitiesCommand { get; }

        public MenuTransferViewModel()
        {
            Services.Cad.Canvas.Current.ToPropertyEx(this, x => x.Canvas);
            Services.Cad.CurrentHasEntities.ToPropertyEx(this, x=>x.HasEntities);
            var canTransfer = this.WhenAny(x => x.HasEntities, c => c.Value);

            TransferEntitiesCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                if (Canvas == null) return;
				// The array is a snapshot, so removing items from Canvas.Entities later does not
				// change what the removal loop iterates.
				var transferables = Canvas.Entities.OfType<App.Editor.Cad.ICadTransferable>().ToArray();
                if (!transferables.Any())
                {
                    Services.Log.LogError(this, TranslationSource.Instance["TransferErrorNoEntities"], true);
                    return;
                }
                var interaction = App.Editor.Services.ServicesHandler.GetService<IUserInteractionService>();
                // The user is asked before the transfer runs, so the answer is collected even when
                // the transfer then fails.
                UserInteractionDialogRequest request = new UserInteractionDialogRequest(UserInteractionDialogRequest.REQUEST_TYPE.YesNo, TranslationSource.Instance["Transfer"],TranslationSource.Instance["TransferAskRemoveEntitiesAfter"]);
                bool remove;
                if (await interaction.ShowUserDialog(request))
                {
                    remove = true;
                }
                else
                {
                    remove = false;
                }
                if (!App.Editor.Interops.TransferEntities(Canvas, StationProvider?.CurrentStation, transferables))
                {
                    Services.Log.LogError(this, TranslationSource.Instance["TransferFailed"], true);
                }
                else
                {
                    if (remove)
                    {
                        foreach (var element in transferables)
                        {
                            // Only CadPolyline instances are removed; other ICadTransferable types
                            // stay on the canvas even when the user chose removal.
                            if (element is CadPolyline pol)
                            {
                                Canvas.Entities.Remove(pol);
                            }
                        }
                    }
                }
            }, canTransfer);
        }
    }
}
