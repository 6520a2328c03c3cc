/*
 * Declares how editors coordinate pointer work on the canvas. It covers a Subject for the
 * interaction lock, the entity and handle being manipulated, the entity being edited and the last
 * repeatable command. It also covers context menus and a ReactiveUI interaction that passes an
 * index to edit.
 */
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Wpf.Controls;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Subjects;

using CadInteractableEntity = Wellemex.App.Editor.Cad.CadInteractableEntity;

namespace Wellemex.App.Editor.Contracts
{
    public interface ICanvasInteractionService
    {
        Subject<bool> InteractionsLocked { get; }
        CADEntity InManipulationEntity { get; }
        long InManipulationHandler { get; }
        string InManipulationHandlerString { get; }
        Subject<CADEntity> EditingEntity { get; }
        RepeatableCommand LastExecutedCommand { get; }

        // Edit index interaction
        Interaction<int, Unit> EditIndexInteraction { get; }

        void LockInteractions();
        void UnlockInteractions();
        void ForceCleanUp();
        /// <summary>
        /// Takes the same name and Action pair that the RepeatableCommand constructor takes.
        /// </summary>
        void RunRepeatableCommand(string name, Action executionLogic);
        /// <summary>
        /// The menu builder is optional and defaults to null.
        /// </summary>
        void SetWellemexContextMenu(WellemexContextMenu menu, ICanvasInteractionMenuBuilder builder = null);
        void SetRadialContextMenu(RadialContextMenu menu, ICanvasInteractionMenuBuilder builder = null);
        void SetCurrentEntity(CadInteractableEntity entity);
    }
}
