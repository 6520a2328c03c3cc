/*
 * Builds the menu commands that draw polylines and edit their vertices on the current CAD canvas.
 * The constructor copies shared state into private read-only properties that the command bodies
 * read when they run. That state is whether a command is running, whether entities exist, the
 * current canvas, and the entity and handler string being manipulated. Each command except Erase
 * hands its work to RunRepeatableCommand under a translated label, then returns a single Unit. The
 * vertex and merge commands are enabled only while the drawing has entities.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Cad;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Models.Cad;
using Wellemex.App.Editor.ViewModels;
using Wellemex.App.Editor.Views;
using Wellemex.App.Icons;
using Wellemex.App.Translations;
using Wellemex.Cad;
using Wellemex.Cad.Command;
using Wellemex.Cad.Command.VertexManipulation;
using Wellemex.Cad.Wpf.Controls;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Wellemex.Apps.Editor.ViewModels
{
    public class MenuVertexManipulationViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled by ToPropertyEx in the constructor; being private, these exist only so the
        /// command lambdas can read the latest values at run time.
        /// </summary>
        [ObservableAsProperty] private bool InCommand { get; }
        [ObservableAsProperty] private CADEntity CurrentEntity { get; }
        [ObservableAsProperty] private ICadCanvas Canvas { get; }
        [ObservableAsProperty] private bool HasEntities { get; }
        [ObservableAsProperty] private string CurrentEntityHandler { get; }

        public ReactiveCommand<Unit, Unit> DrawPolylineCommand { get; }
        public ReactiveCommand<Unit, Unit> AddCommand { get; }
        public ReactiveCommand<Unit, Unit> RemoveCommand { get; }
        public ReactiveCommand<Unit, Unit> RemoveRangeCommand { get; }
        public ReactiveCommand<Unit, Unit> RemoveWindowCommand { get; }
        public ReactiveCommand<Unit, Unit> MergePolylinesCommand { get; }
        public ReactiveCommand<Unit, Unit> EraseCommand { get; private set; }

        public MenuVertexManipulationViewModel()
        {
            Services.Cad.CurrentInCommand.ToPropertyEx(this, x => x.InCommand);
            Services.Cad.CurrentHasEntities.ToPropertyEx(this, x => x.HasEntities);
            Services.Cad.Canvas.Current.ToPropertyEx(this, x => x.Canvas);
            // The entity and its handler string come from two separate subscriptions, so
            // CurrentEntity and CurrentEntityHandler are updated independently of each other.
            Locator.Current.GetService<ICanvasInteractionService>().WhenAnyValue(x => x.InManipulationEntity).ToPropertyEx(this, x => x.CurrentEntity);
            Locator.Current.GetService<ICanvasInteractionService>().WhenAnyValue(x => x.InManipulationHandlerString).ToPropertyEx(this, x => x.CurrentEntityHandler);

            // Shared can-execute for Add, Remove, RemoveRange, RemoveWindow and Merge: true only
            // while HasEntities is true. DrawPolyline and Erase are created without it.
            var forwardMethodsCanExecute = this.WhenAny(x => x.HasEntities, c => c.Value);

            DrawPolylineCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["DrawPolyline"], () =>
                {
                    CadPolyline polyline = null;
                    // Keeps drawing new polylines until DrawNewInCanvas returns null, so one run
                    // can produce several polylines. The layer is read again on each pass.
                    do
                    {
                        var currentLayer = Services.Cad.GetCurrentLayerSync();
                        // Having no layer, or a layer that cannot be renamed, sends the polyline
                        // to Constants.UserLayerName instead.
                        var layerName = currentLayer != null && currentLayer.CanBeRenamed ? currentLayer.Name : Constants.UserLayerName;

                        polyline = CadPolyline.DrawNewInCanvas(Canvas, layerName, true);
                    } while (polyline != null);
                });

                // The command's own result is a single Unit, returned as soon as
                // RunRepeatableCommand returns.
                return Observable.Return(Unit.Default);
            });

            AddCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["VertexInsert"], () =>
                {
                    CADEntity ent = CurrentEntity;
                    // 0 stands for no handler. When an entity is in manipulation, its handler id
                    // is resolved from the handler string; otherwise the user must pick one below.
                    long handler = ent?.ResolveHandlerId(CurrentEntityHandler) ?? 0l;

                    if (ent == null)
                    {
                        // seleccionaEntidad fills handler by reference. The pick counts only if it
                        // returns true with a positive handler, and the entity is then found by
                        // that handler among Canvas.Entities. Any failure ends this pass without
                        // inserting.
                        if (Canvas.CADControl.seleccionaEntidad("Polilinea", ref handler) && handler > 0)
                        {
                            ent = Canvas.Entities.FirstOrDefault(e => e.CheckHandlers(handler)) as CADEntity;

                            if (ent == null)
                                return;
                        }
                        else
                            return;
                    }

                    var insertOnHorizontal = false;

                    // Only a CadInteractableEntity can request horizontal insertion through
                    // comandoInsertaVertsPolPerfil; every other entity goes to
                    // comandoInsertaVertsPol.
                    if (ent is CadInteractableEntity ici)
                        insertOnHorizontal = ici.UsesHorizontalInsertion;

                    if (insertOnHorizontal)
                        Canvas.CADControl.comandoInsertaVertsPolPerfil(handler);
                    else
                        Canvas.CADControl.comandoInsertaVertsPol(handler);
                });

                return Observable.Return(Unit.Default);
            }, forwardMethodsCanExecute);

            RemoveCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                // The Remove, RemoveRange, RemoveWindow and Merge commands differ only in the
                // command object and label. Their parameters are built from the entity and handler
                // present when the action runs, not when the command was created.
                Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["VertexRemove"], async () =>
                    await ExecuteCommand(new RemoveFromPolyLineCommand(), new CADCommandEntityHandlerParameter(CurrentEntity, CurrentEntityHandler))
                );

                return Observable.Return(Unit.Default);
            }, forwardMethodsCanExecute);

            RemoveRangeCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["VertexRemoveRange"], async () =>
                    await ExecuteCommand(new RemoveRangeFromPolyLineCommand(), new CADCommandEntityHandlerParameter(CurrentEntity, CurrentEntityHandler))
                );

                return Observable.Return(Unit.Default);
            }, forwardMethodsCanExecute);

            RemoveWindowCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["VertexRemoveWindow"], async () =>
                    await ExecuteCommand(new RemoveWindowFromPolyLineCommand(), new CADCommandEntityHandlerParameter(CurrentEntity, CurrentEntityHandler))
                );

                return Observable.Return(Unit.Default);
            }, forwardMethodsCanExecute);

            MergePolylinesCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                Services.CanvasInteraction.RunRepeatableCommand(TranslationSource.Instance["MergePolylines"], async () =>
                    await ExecuteCommand(new MergePolylinesCommand(), new CADCommandEntityHandlerParameter(CurrentEntity, CurrentEntityHandler))
                );

                return Observable.Return(Unit.Default);
            }, forwardMethodsCanExecute);

            // Unlike the vertex commands, Erase has no can-execute condition.
            EraseCommand = ReactiveCommand.CreateFromObservable(RunEraseCommand);
        }

        /// <summary>
        /// With no canvas this does nothing. Otherwise any interactive command in progress is
        /// cancelled before comandoBorrar is called.
        /// </summary>
        private IObservable<Unit> RunEraseCommand()
        {
            if (Canvas is null)
                return Observable.Return(Unit.Default);
            if (Canvas.InInteractiveCommand)
                Canvas.CADControl.cancelaComando();
            Canvas.CADControl.comandoBorrar();

            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// The parameters are passed on only when an entity is in manipulation and its handler
        /// string is non-empty; in every other case Services.Cad.ExecuteCommand receives null.
        /// </summary>
        private IObservable<Unit> ExecuteCommand(ICADCommand command, ICADCommandParameters arg) =>
            Services.Cad.ExecuteCommand(command, CurrentEntity != null && !string.IsNullOrEmpty(CurrentEntityHandler) ? arg : null);
    }
}
