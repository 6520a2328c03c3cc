/*
 * Base for dialog view models that share accept and cancel commands and ask the view to show, hide
 * or close through interactions. Each command runs the subclass's hook and then raises
 * CloseInteraction, which a view must handle to close itself. CanAccept and CanCancel gate the two
 * commands, and both start true.
 */
using System;
using System.Reactive;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Wellemex.Apps.Editor.ViewModels
{
    public abstract class ViewModelDialogBase : App.Editor.ViewModels.ViewModelBase
    {
        [Reactive]public bool CanAccept { get; protected set; }
        [Reactive]public bool CanCancel { get; protected set; }
        /// <summary>True once AcceptExecute has run, for windows that report how the dialog ended.</summary>
        public bool Accepted { get; private set; }
        public ReactiveCommand<Unit, Unit> AcceptCommand { get; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; }
        public Interaction<Unit, Unit> ShowInteraction { get; }
        public Interaction<Unit, Unit> ShowDialogInteraction { get; }
        public Interaction<Unit, Unit> HideInteraction { get; }
        public Interaction<Unit, Unit> CloseInteraction { get;}

        protected abstract void AcceptExecute();
        protected abstract void CancelExecute();

        protected ViewModelDialogBase()
        {
            CanAccept = true;
            CanCancel = true;
            // Handlers of these interactions run on the main-thread scheduler, so a view can work
            // with its window from inside them.
            ShowInteraction = new Interaction<Unit, Unit>(RxApp.MainThreadScheduler);
            ShowDialogInteraction = new Interaction<Unit, Unit>(RxApp.MainThreadScheduler);
            HideInteraction = new Interaction<Unit, Unit>(RxApp.MainThreadScheduler);
            CloseInteraction = new Interaction<Unit, Unit>(RxApp.MainThreadScheduler);

            AcceptCommand = ReactiveCommand.Create(() =>
            {
                AcceptExecute();
                // Accepted is set only after AcceptExecute returns, so an exception there leaves
                // it false and skips the close.
                Accepted = true;
                // Subscribe is what starts the interaction; calling Handle alone does nothing.
                CloseInteraction.Handle(Unit.Default).Subscribe();
            }, this.WhenAnyValue(x => x.CanAccept));

            CancelCommand = ReactiveCommand.Create(() =>
            {
                CancelExecute();
                CloseInteraction.Handle(Unit.Default).Subscribe();
            }, this.WhenAnyValue(x => x.CanCancel));
        }
    }
}
