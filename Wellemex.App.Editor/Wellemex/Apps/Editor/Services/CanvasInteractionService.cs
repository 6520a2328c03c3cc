/*
 * Turns mouse clicks, pointer movement and key presses on the current CAD canvas into selection,
 * vertex editing, deletion and context menus for interactive entities. The constructor subscribes
 * observable pipelines to the CAD service and to this object's own reactive properties. Listen
 * records the picked entity and handler, then briefly sets Left so that the pipelines filtering on
 * Left select, deselect or start editing. The shared state is CurrentEntity, InManipulationEntity,
 * the handler id and string, and InManipulationIndex, which is the part nearest the cursor, kept
 * current by mouse movement, with a negative value meaning none. Clean resets this state and the
 * menus, a counted lock stops clicks from being handled, and commands launched from the menus can
 * be stored and repeated with Return or a Repeat item.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Cad;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Translations;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Wpf.Controls;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Wellemex.Apps.Editor.Services
{
    /// <summary>
    /// The IDisposable properties below create a new subscription each time they are read, which is
    /// why the constructor reads each one once and hands it to _disposables.
    /// </summary>
    public class CanvasInteractionService : ReactiveObject, ICanvasInteractionService
    {
        readonly ICadService _cadService;

        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// Holds the MouseMove subscription of the current canvas; assigning a new one disposes the
        /// one it replaces.
        /// </summary>
        private readonly SerialDisposable _canvasMouseMove = new SerialDisposable();

        List<CommandItem> _contextualMenu;

        /// <summary>
        /// When true, Listen ignores clicks; LockInteractions sets it and it clears only when
        /// lockRequests drops back to zero.
        /// </summary>
        private bool IsLocked;

        private CompositeDisposable EntitySubscriptions;

        /// <summary>
        /// Number of LockInteractions calls not yet matched by UnlockInteractions.
        /// </summary>
        private int lockRequests;

        
        /// <summary>
        /// Stamped when a command ends; EditEntityVertex will not enter edit mode within 300 ms of
        /// it, and starting at construction time also blocks editing for the first 300 ms.
        /// </summary>
        private DateTime TimeOfLastCommand = DateTime.Now;

        public Subject<CADEntity> EditingEntity { get; private set; }

        public Subject<bool> InteractionsLocked { get; private set; }

        [Reactive]
        public CadInteractableEntity CurrentEntity { get; set; }
        [Reactive]
        public CADEntity InEditionEntity { get; set; }
        [Reactive]
        public CADEntity InManipulationEntity { get; set; }
        [Reactive]
        public long InManipulationHandler { get; set; }
        [Reactive]
        public string InManipulationHandlerString { get; set; }
        /// <summary>
        /// Index of the part of CurrentEntity closest to the cursor, as returned by
        /// IndexClosestToCursor; negative means no part, and the constructor starts it at -1.
        /// </summary>
        [Reactive]
        public int InManipulationIndex { get; set; }
        /// <summary>
        /// Null between clicks; Listen sets it to true for a left release or false for a right
        /// release and then back to null, so every click is a change of value that SelectEntity,
        /// DeselectEntity and EditEntityVertex react to.
        /// </summary>
        [Reactive]
        public bool? Left { get; set; }

        [Reactive]
        public ICadCanvas Canvas { get; set; }

        [Reactive]
        public RepeatableCommand LastExecutedCommand { get; private set; }

        private WellemexContextMenu ContextMenuControl { get; set; }
        private ICanvasInteractionMenuBuilder ContextMenuBuilder { get; set; }

        private RadialContextMenu RadialContextMenu { get; set; }
        private ICanvasInteractionMenuBuilder RadialContextMenuBuilder { get; set; }

        public Interaction<int, Unit> EditIndexInteraction { get; }

        public CanvasInteractionService()
        {

            EditingEntity = new Subject<CADEntity>();
            InteractionsLocked = new Subject<bool>();
            InManipulationIndex = -1;
            EditIndexInteraction = new Interaction<int, Unit>(RxApp.MainThreadScheduler);

            _cadService = Wellemex.App.Editor.Services.ServicesHandler.GetService<ICadService>();
            _contextualMenu = new List<CommandItem>();

            EditingEntity.OnNext(null);
            // Reading each property here creates its subscription; disposing _disposables ends
            // them all together.
            GetCurrentCanvas.DisposeWith(_disposables);
            _canvasMouseMove.DisposeWith(_disposables);
            GetEntities.DisposeWith(_disposables);
            ListenLeftButton.DisposeWith(_disposables);
            ListenRightButton.DisposeWith(_disposables);
            ListenKeyboard.DisposeWith(_disposables);
            SetCurrentLayer.DisposeWith(_disposables);
            SelectEntity.DisposeWith(_disposables);
            EditEntity.DisposeWith(_disposables);
            EditEntityVertex.DisposeWith(_disposables);
            DeselectEntity.DisposeWith(_disposables);
            ListenInCommand.DisposeWith(_disposables);
        }



        /// <summary>
        /// Disposes the previous entity's subscriptions before switching, so only the current
        /// entity's changes close the menus; passing null leaves no entity and no subscriptions.
        /// </summary>
        public void SetCurrentEntity(CadInteractableEntity entity)
        {

            RemoveCurrentEntitySubscriptions();
            CurrentEntity = entity;
            EntitySubscriptions = AddEntitySubscriptions(CurrentEntity);
        }

        private void RemoveCurrentEntitySubscriptions()
        {
            EntitySubscriptions?.Dispose();
            EntitySubscriptions = null;
        }

        private CompositeDisposable AddEntitySubscriptions(CadInteractableEntity entity)
        {
            if (entity == null) return null;
            var composite = new CompositeDisposable();

            // Any change to the entity outside an interactive command closes both the radial menu
            // and the context menu.
            entity.EntityChanged.ObserveOnDispatcher()
                .Subscribe(_ =>
                {
                    if (!Canvas.InInteractiveCommand)
                    {
                        HideRadialContextMenu();
                        ContextMenuControl.OpenMenu = false;

                    }
                })
                .DisposeWith(composite);

            return composite;
        }

        /// <summary>
        /// Clears selection and menus first, then counts the request, emitting true on every call.
        /// Example: after two LockInteractions calls, two UnlockInteractions calls are needed
        /// before false is emitted.
        /// </summary>
        public void LockInteractions()
        {
            Clean();

            IsLocked = true;
            InteractionsLocked.OnNext(true);
            lockRequests++;
        }

        public void UnlockInteractions()
        {
            // Unlock calls with no lock pending are ignored, so the counter never goes below zero.
            if (lockRequests > 0)
            {
                lockRequests--;
                if (lockRequests == 0)
                {
                    IsLocked = false;
                    InteractionsLocked.OnNext(false);
                }
            }
        }


        public void ForceCleanUp()
        {
            Clean();
        }


        /// <summary>
        /// Cancels any running interactive command, stores the command so Return or the Repeat item
        /// can run it again, then runs it through RunLastExecutedCommand, which hands execution
        /// back to the UI dispatcher.
        /// </summary>
        public async void RunRepeatableCommand(string name, Action executionLogic)
        {
            if (Canvas.InInteractiveCommand)
            {
                Canvas.CADControl?.cancelaComando();
            }

            LastExecutedCommand = new RepeatableCommand(name, executionLogic);

            await Task.Run(async () =>
            {
                await RunLastExecutedCommand();
            });
        }


        public void SetWellemexContextMenu(WellemexContextMenu menu, ICanvasInteractionMenuBuilder builder = null)
        {
            ContextMenuControl = menu;
            ContextMenuBuilder = builder;
        }

        public void SetRadialContextMenu(RadialContextMenu menu, ICanvasInteractionMenuBuilder builder = null)
        {
            RadialContextMenu = menu;
            RadialContextMenuBuilder = builder;
            // The radial menu watcher is started here, once a menu exists whose IsOpen it can
            // observe.
            ListenOpenRadialMenu.DisposeWith(_disposables);
        }


        /// <summary>
        /// Handles a released mouse button. Outside an interactive command it resolves what was
        /// clicked into InManipulationEntity, InManipulationHandler and
        /// InManipulationHandlerString, then pulses Left; a right click also opens the context
        /// menu.
        /// </summary>
        private void Listen(bool left)
        {
            if (IsLocked) return;

            Keyboard.Focus(null);
            Left = null;

            if (!Canvas.InInteractiveCommand)
            {

                // handlers and entities are read at the same index, so handlers[i] is the handle
                // hit on entities[i].
                var handlers = Canvas.GetEntitiesOnCursor(out var entities);
                var stayingOnCurrent = false;
                if (CurrentEntity != null)
                {

                    // A click on the part already under manipulation of the selected entity keeps
                    // the current picks. Example: with InManipulationIndex 2 and the click nearest
                    // part 2, stayingOnCurrent is true; if the click is nearest part 3, the entity
                    // is picked again.
                    if (CurrentEntity.IsEditable && CurrentEntity.IsSelected && CurrentEntity.CanSelectByIndex && entities.Any(e => e == CurrentEntity))
                    {
                        int index = CurrentEntity.IndexClosestToCursor(Canvas);
                        stayingOnCurrent = index >= 0 && index == InManipulationIndex;
                    }
                }

                if (!stayingOnCurrent)
                {
                    // The current entity and handles owned by no entity are skipped, so repeated
                    // clicks on overlapping entities move through the other entities under the cursor.
                    var entity = entities?.FirstOrDefault(e => e != null && CurrentEntity != e);

                    long handler = 0;
                    if (entity != null)
                    {
                        // The handle is taken from the entity's own position; if no entity is
                        // found, handler stays 0, which DeselectEntity treats as a click on
                        // nothing.
                        int idx = Array.IndexOf(entities, entity);
                        if (idx >= 0 && idx < entities.Length)
                            handler = handlers[idx];
                    }
                    string handlerString = entity != null ? entity.IdFromhandler(handler) : "";

                    // Every interactable entity is told about the click, but a non-editable one is
                    // then treated like empty space: handler 0, no entity and an empty id.
                    var entityInteractable = entity as CadInteractableEntity;
                    if (entityInteractable != null)
                    {
                        entityInteractable.Clicked(handlerString);
                        if (!entityInteractable.IsEditable)
                        {
                            handler = 0;
                            entity = null;
                            handlerString = "";
                        }
                    }

                    // Picking anything other than the current entity, including nothing, drops the
                    // old selection before the new picks are published.
                    if (CurrentEntity != entityInteractable)
                    {
                        HideRadialContextMenu();
                        CurrentEntity?.Deselect();
                        CurrentEntity?.Clean();
                        SetCurrentEntity(null);
                    }
                    // These are assigned before Left so the Left-driven pipelines see the new
                    // picks.
                    InManipulationHandler = handler;
                    InManipulationHandlerString = handlerString;
                    InManipulationEntity = entity as CADEntity;

                }

            }

            // The pipelines on Left have no scheduler, so selection, deselection and vertex
            // editing have already reacted by the time Left returns to null.
            Left = left;
            // A right click swaps the radial menu for the full context menu.
            if (!left)
            {
                HideRadialContextMenu();
                ConfigureContextMenu();
            }

            Left = null;
        }




        // Property changed listeners


        private IDisposable GetCurrentCanvas =>
            _cadService.Canvas.Current.Subscribe(x =>
            {
                // A new canvas replaces the mouse-move subscription through _canvasMouseMove.
                if (Canvas != x)
                {
                    Canvas = x;
                    if (Canvas != null)
                    {
                        // The move subscription lasts as long as this canvas is current; taking
                        // it disposes the previous canvas's one.
                        _canvasMouseMove.Disposable = Observable
                            .FromEventPattern(Canvas, "MouseMove")
                            .Distinct()
                            .ObserveOnDispatcher()
                            .Subscribe(CanvasOnMouseMove);

                    }
                }
            });

        private IDisposable ListenCurrentLayer =>
            _cadService.CurrentActiveLayer.Subscribe(x =>
            {
                if (CurrentEntity != null && CurrentEntity.Layer.Name != x.Name)
                {
                    Clean();
                }
            });

        /// <summary>
        /// Tracks the part nearest the pointer on the selected entity, and EditEntity and
        /// EditEntityVertex react to each change of InManipulationIndex. Nothing is updated without
        /// a selection or during an interactive command.
        /// </summary>
        private void CanvasOnMouseMove(EventPattern<object> eventPattern)
        {
            if (CurrentEntity == null || !CurrentEntity.IsSelected || Canvas.InInteractiveCommand)  return;

            int idx = CurrentEntity.IndexClosestToCursor((ICadCanvas)eventPattern.Sender);

            if (idx != InManipulationIndex)
            {
                InManipulationIndex = idx;
            }
        }

        /// <summary>
        /// When the radial menu is closed and no part is under manipulation, the entity's by-index
        /// selection is cleared by passing -1.
        /// </summary>
        private IDisposable ListenOpenRadialMenu =>
            this.WhenAnyValue(x => x.RadialContextMenu.IsOpen, x => x.InManipulationIndex, x => x.CurrentEntity)
            .Where(x => !x.Item1 && x.Item2 < 0 && x.Item3 != null)
            .Subscribe(x => { if (CurrentEntity.CanSelectByIndex) CurrentEntity.SelectByIndex(-1); });

        /// <summary>
        /// A drawing with no entities drops any selection.
        /// </summary>
        private IDisposable GetEntities =>
            _cadService.CurrentHasEntities.Subscribe(hasEntities =>
            {
                if (!hasEntities) Clean();
            });

        /// <summary>
        /// Only button releases count as clicks, for both buttons.
        /// </summary>
        private IDisposable ListenLeftButton =>
            _cadService.Canvas.LeftClickState
                .Where(x => x == ButtonState.Up)
                .Subscribe(x => Listen(true));

        private IDisposable ListenRightButton =>
            _cadService.Canvas.RightClickState
                .Where(x => x == ButtonState.Up)
                .Subscribe(x => Listen(false));

        private IDisposable ListenKeyboard =>
            Wellemex.App.Editor.Services.ServicesHandler.GetService<IKeyboardService>().KeyPressed.Subscribe(key =>
            {

                switch (key)
                {
                    case VirtualKeys.Back:
                        OnBackspacePressed();
                        break;

                    case VirtualKeys.Return:
                        OnReturnPressed();
                        break;

                    case VirtualKeys.Escape:
                        OnEscapePressed();
                        break;

                    case VirtualKeys.Delete:
                        OnDeletePressed();
                        break;

                    // Picks the running command's option whose text equals the translated Close
                    // label, ignoring case; if there is no such option, nothing happens.
                    case VirtualKeys.C:

                        var closeOption = Canvas.CADControl.listaOpciones().FirstOrDefault(opt => opt.ToLower() == TranslationSource.Instance["Close"].ToLower());

                        if (closeOption != null)
                        {
                            Canvas.CADControl.introPulsado(closeOption);
                        }

                        break;
                }
            });

        private void OnBackspacePressed()
        {
            if (Canvas.InInteractiveCommand)
            {
                // Passes the option spelled remove or borrar, compared in lower case, if the
                // running command offers one.
                var removeOption = Canvas.CADControl.listaOpciones().FirstOrDefault(opt => opt.ToLower() == "remove" || opt.ToLower() == "borrar");
                if (removeOption != null)
                {
                    Canvas.CADControl.introPulsado(removeOption);
                }
            }
        }

        /// <summary>
        /// Escape cancels any interactive command and then clears the selection and the radial
        /// menu.
        /// </summary>
        private void OnEscapePressed()
        {
            if (Canvas.InInteractiveCommand)
            {
                Canvas.CADControl.cancelaComando();
            }

            HideRadialContextMenu();
            Clean();
        }

        /// <summary>
        /// Acts only outside interactive commands, and only when the entity resolves the handler
        /// string to a positive id and accepts the removal. The entity is kept in a local because
        /// Clean sets CurrentEntity to null before the entity is removed from the canvas and the
        /// canvas is redrawn.
        /// </summary>
        private void OnDeletePressed()
        {
            if (Canvas.InInteractiveCommand) return;

            if (CurrentEntity != null && InManipulationHandlerString != null)
            {
                var id = CurrentEntity.ResolveHandlerId(InManipulationHandlerString);
                if (id > 0)
                {
                    if (CurrentEntity.RemovalRequested(id))
                    {
                        var entity = CurrentEntity;
                        Clean();

                        Canvas.Entities.Remove(entity);
                        Canvas.ForceRedisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Return confirms the running interactive command; otherwise it repeats the last stored
        /// command.
        /// </summary>
        private void OnReturnPressed()
        {
            if (Canvas.InInteractiveCommand)
            {
                Canvas.CADControl.introPulsado("");
            }
            else
            {
                RunLastExecutedCommand();
            }
        }


        /// <summary>
        /// Selecting an entity makes its layer the active layer of the CAD service.
        /// </summary>
        private IDisposable SetCurrentLayer =>
            this.WhenAnyValue(x => x.CurrentEntity)
                .Where(x => x != null)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    if (CurrentEntity != null && CurrentEntity.Layer != null)
                    {
                        _cadService.SetCurrentLayer(CurrentEntity.Layer.Name);
                    }
                });


        /// <summary>
        /// Left clicks on a handle of an entity select it. A repeat click on the handle already
        /// selected on the current entity changes nothing. Otherwise the old entity is deselected,
        /// and an editable new one enters selection at that handle with InManipulationIndex reset
        /// to -1, which EditEntityVertex requires to be non-negative.
        /// </summary>
        private IDisposable SelectEntity =>
                this.WhenAnyValue(x => x.Left, x => x.InManipulationHandlerString, x => x.InManipulationEntity)
                .Where(x => x.Item1.HasValue && x.Item1.Value && !string.IsNullOrEmpty(x.Item2) && x.Item3 != null)
                .Subscribe(x =>
                {
                    if (CurrentEntity != null)
                    {
                        if (CurrentEntity == x.Item3)
                        {
                            if (CurrentEntity.SelectedHandlerID == x.Item2)
                            {
                                return;
                            }
                        }
                        CurrentEntity.Deselect();
                    }

                    var entity = x.Item3 as CadInteractableEntity;
                    if (entity != null && entity.IsEditable)
                    {
                        SetCurrentEntity(entity);
                        CurrentEntity.EnterSelection(x.Item2);
                        InManipulationIndex = -1;
                    }
                });

        /// <summary>
        /// Throttle waits until CurrentEntity and InManipulationIndex have been still for 300 ms.
        /// Then, if no menu is open, no command is running and input is allowed, it selects the
        /// hovered part and opens the radial menu.
        /// </summary>
        private IDisposable EditEntity =>
            this.WhenAnyValue(x => x.CurrentEntity, x => x.InManipulationIndex)
                .Where(x => x.Item1 != null)
                .Throttle(TimeSpan.FromMilliseconds(300.0))
                .ObserveOnDispatcher()
                .Subscribe(x =>
                {
                    if (RadialContextMenu.IsOpen || CurrentEntity == null || x.Item2 < 0 || Canvas.InInteractiveCommand || !Canvas.AllowUserInput || ContextMenuControl.OpenMenu)
                    {
                        return;
                    }
                    if (CurrentEntity.CanSelectByIndex)
                    {
                        CurrentEntity?.SelectByIndex(InManipulationIndex);
                    }

                    if (RadialContextMenuBuilder != null)
                    {
                        var commands = RadialContextMenuBuilder.BuildMenu(InteractionArgs).ToList();
                        if (commands != null && commands.Any())
                        {
                            // The More options item goes at position 1, right after the builder's
                            // first item; for example, builder items A and B become A, More
                            // options, B.
                            commands.Insert(1, ShowContextMenuCommand());
                            ShowRadialContextMenu(commands);
                        }
                    }
                });

        /// <summary>
        /// A left click while a part is hovered on an entity that is not yet in edition puts that
        /// entity into edit mode on that part and handle.
        /// </summary>
        private IDisposable EditEntityVertex =>
            this.WhenAnyValue(x => x.CurrentEntity, x => x.InManipulationIndex, x => x.Left, x => x.InManipulationHandlerString)
                .Where(x => x.Item1 != null && !x.Item1.InEdition && x.Item2 >= 0 && x.Item3 == true)
                .Subscribe(x =>
                {
                    var now = DateTime.Now;
                    TimeSpan diff = now.Subtract(TimeOfLastCommand); 
                    var milliseconds = diff.TotalMilliseconds;

                    if (!Canvas.InInteractiveCommand && milliseconds > 300) // Hacky way of making sure that no manipulations are done right after exiting editing
                    {
                        CurrentEntity.Clean();
                        CurrentEntity.EnterEditMode(Canvas, x.Item4, x.Item2);
                    }
                });




        /// <summary>
        /// Any click whose handler is 0, meaning nothing editable was hit, clears a selected
        /// entity; a right click then goes on to open the context menu.
        /// </summary>
        private IDisposable DeselectEntity =>
            this.WhenAnyValue(x => x.Left, x => x.InManipulationHandler, x => x.CurrentEntity)
                .Where(x => x.Item1 != null && x.Item2 == 0 && x.Item3 != null && x.Item3.IsSelected)
                .Subscribe(x =>
                {
                    Clean();
                });

        private IDisposable ListenInCommand =>
            _cadService.CurrentInCommand
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(inCommand =>
                {
                    // Starting a command closes the radial menu and takes keyboard focus away from
                    // any control.
                    if (inCommand)
                    {
                        HideRadialContextMenu();
                        Keyboard.Focus(null);
                    }
                    else
                    {
                        // This starts the 300 ms window that EditEntityVertex waits out, and
                        // clearing the index means the pointer must hover a part again before
                        // editing can begin.
                        TimeOfLastCommand = DateTime.Now;
                        InManipulationIndex = -1;
                    }
                });

        /// <summary>
        /// Resets to nothing selected: radial menu closed, entity deselected and cleaned, its
        /// subscriptions disposed and the picks cleared. InManipulationHandlerString and
        /// InManipulationIndex are left as they are.
        /// </summary>
        private void Clean()
        {
            Left = null;
            HideRadialContextMenu();
            CurrentEntity?.Deselect();
            CurrentEntity?.Clean();
            SetCurrentEntity(null);
            InManipulationEntity = null;
            InManipulationHandler = 0;
            EditingEntity.OnNext(null);
        }


        /// <summary>
        /// Moves to the UI dispatcher, where the canvas is accessed, and cancels any interactive
        /// command before running the stored one.
        /// </summary>
        private async Task RunLastExecutedCommand()
        {
            if (LastExecutedCommand != null)
            {
                await Application.Current.Dispatcher.InvokeAsync(async () =>
                {
                    if (Canvas.InInteractiveCommand) Canvas.CADControl.cancelaComando();
                    LastExecutedCommand?.Execute();
                });
            }
        }

        /// <summary>
        /// Each radial item runs repeatable commands through RunRepeatableCommand, so they are
        /// stored for repeating, runs other commands directly, and closes the radial menu
        /// afterwards.
        /// </summary>
        private IEnumerable<ContextMenuItem> ConvertMenuItemsForRadialMenu(IEnumerable<CommandItem> cmds)
        {
            var converted = new List<ContextMenuItem>();

            foreach (var cmd in cmds)
            {
                converted.Add(new ContextMenuItem
                {
                    Icon = cmd.Image,
                    Description = cmd.Description.ToString(),
                    Action = () =>
                    {
                        if (cmd.IsRepeatable)
                        {
                            RunRepeatableCommand(cmd.Description.ToString(), cmd.Action);
                        }
                        else
                        {
                            cmd.Action();
                        }

                        HideRadialContextMenu();
                    },
                });
            }

            return converted;
        }

        /// <summary>
        /// A repeatable item gets a wrapper that runs the given action and then stores the wrapper
        /// itself as LastExecutedCommand, because clone.Action is read only when the wrapper runs;
        /// repeating it stores it again. The wrapper is assigned to the new item, and cmd keeps its
        /// own Action. Submenus are converted the same way, recursively.
        /// </summary>
        private IEnumerable<CommandItem> ConvertMenuItemsForContextMenu(IEnumerable<CommandItem> cmds)
        {
            var converted = new List<CommandItem>();

            foreach (var cmd in cmds)
            {
                var clone = new CommandItem(cmd);
                if (clone.IsRepeatable)
                {
                    clone.Action = () =>
                    {
                        cmd.Action();
                        LastExecutedCommand = new RepeatableCommand(clone.Description.ToString(), clone.Action);
                    };

                }

                if (clone.CommandItems != null && clone.CommandItems.Any())
                    clone.CommandItems = ConvertMenuItemsForContextMenu(clone.CommandItems);

                converted.Add(clone);
            }

            return converted;
        }

        /// <summary>
        /// Closes the menu first; in tablet mode it stays closed, otherwise it reopens with the new
        /// items.
        /// </summary>
        private void ShowRadialContextMenu(IEnumerable<CommandItem> cmds)
        {
            if (RadialContextMenu == null) return;
            RadialContextMenu.IsOpen = false;

            var useAlternativeMenu = DeviceInfo.ShouldEnableTabletMode();

            if (useAlternativeMenu) return;

            RadialContextMenu.ItemsSource = ConvertMenuItemsForRadialMenu(cmds);

            RadialContextMenu.IsOpen = true;
        }

        private void HideRadialContextMenu()
        {
            if (RadialContextMenu == null) return;
            // Any exception thrown while closing is caught and ignored.
            try
            {
                RadialContextMenu.IsOpen = false;
            }
            catch { }
        }

        private void ShowContextMenu(IEnumerable<CommandItem> cmds)
        {
            if (ContextMenuControl == null) return;
            HideContextMenu();
            ContextMenuControl.Commands = ConvertMenuItemsForContextMenu(cmds);
            ContextMenuControl.OpenMenu = true;

        }

        private void HideContextMenu()
        {
            if (ContextMenuControl == null) return;
            ContextMenuControl.OpenMenu = false;
        }


        /// <summary>
        /// Opens the context menu for a right click. If the clicked editable entity differs from
        /// the current one, it is selected first so the builder sees it as current.
        /// </summary>
        private void ConfigureContextMenu()
        {
            if (ContextMenuControl == null || ContextMenuBuilder == null) return;
            if (InManipulationEntity != null && InManipulationEntity != CurrentEntity)
            {
                if (InManipulationEntity is CadInteractableEntity target && target.IsEditable)
                {
                    CurrentEntity?.Deselect();
                    SetCurrentEntity(target);
                    CurrentEntity.EnterSelection(InManipulationHandlerString);
                }
            }

            var commands = ContextMenuBuilder.BuildMenu(InteractionArgs).ToList();

            // The Repeat item, labelled with the translated Repeat word and the command name, goes
            // first, and only when the builder produced other items.
            if (!Canvas.InInteractiveCommand && LastExecutedCommand != null && commands.Any())
            {
                commands.Insert(0, new CommandItem()
                {

                    Description = TranslationSource.Instance["Repeat"] + ": " + LastExecutedCommand.Name,
                    Action = async () => await RunLastExecutedCommand()
                });
            }

            ShowContextMenu(commands);
        }

        /// <summary>
        /// Built anew on each read, so it holds the picks at that moment.
        /// </summary>
        private CanvasInteractionArgs InteractionArgs =>
            new CanvasInteractionArgs(Canvas, InManipulationEntity, InManipulationHandlerString, InManipulationHandler, InManipulationIndex);

        /// <summary>
        /// Radial menu item that opens the full context menu for the same state, shown with an
        /// accent-coloured ellipsis.
        /// </summary>
        private CommandItem ShowContextMenuCommand()
        {
            return new CommandItem
            {
                Action = ConfigureContextMenu,
                Description = TranslationSource.Instance["MoreOptions"] + "...",
                Image = new TextBlock
                {
                    Text = "...",
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 14,
                    Foreground = (Brush)Application.Current.Resources["AccentColorBrush"]
                },
            };
        }

    }
}
