/*
 * Holds menu state shared between the menu and the views. It publishes whether back and next
 * navigation are available and which model is active, raises back and next requests as
 * interactions handled on the main thread scheduler, and keeps a file-open lock flag. Callers
 * change state through the Set, Lock and Request methods, and views subscribe to the subjects.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;
using Wellemex.App.Editor.Contracts;
using ReactiveUI;

namespace Wellemex.App.Editor.Services
{
    public class MenuService : IMenuService
    {

        /// <summary>
        /// Cached because the ActiveModel subject does not replay, so GetActiveModel can return the
        /// latest model without subscribing.
        /// </summary>
        private NativeModel _ActiveModel;


        /// <summary>
        /// A plain flag with no notification; readers must check it when they need it.
        /// </summary>
        public bool CanOpenFiles { get; private set; } = true;

        public Subject<bool> CanGoBack { get; private set; }
        public Subject<bool> CanGoNext { get; private set; }
        
        
        public Interaction<Unit, Unit> GoBack { get; }
        public Interaction<Unit, Unit> GoNext { get; }
        
        public Subject<NativeModel> ActiveModel { get; private set; }




        public MenuService()
        {
            
            CanGoBack       = new Subject<bool>();
            CanGoNext       = new Subject<bool>();
            
            ActiveModel     = new Subject<NativeModel>();
            
            // The handlers for these interactions run on RxApp.MainThreadScheduler.
            GoBack          = new Interaction<Unit, Unit>(RxApp.MainThreadScheduler);
            GoNext          = new Interaction<Unit, Unit>(RxApp.MainThreadScheduler);
        }

        public void NoHistory()
        {
            // Tells subscribers that both directions are unavailable.
            this.CanGoBack.OnNext(false);
            this.CanGoNext.OnNext(false);
        }

        public void LockFileOpen()
        {
            CanOpenFiles = false;
        }

        public void UnlockFileOpen()
        {
            CanOpenFiles = true;
        }
        
        public void SetCanGoBack(bool value)
        {
            this.CanGoBack.OnNext(value);
        }
        
        public void SetCanGoNext(bool value)
        {
            this.CanGoNext.OnNext(value);
        }

        public void RequestGoBack()
        {
            // Handle only runs once its result is subscribed to, so the empty Subscribe starts it
            // and the result is discarded.
            this.GoBack.Handle(Unit.Default).Subscribe();
        }

        public void RequestGoNext()
        {
            this.GoNext.Handle(Unit.Default).Subscribe();
        }

        public void SetActiveModel(NativeModel model)
        {
            // The field is set before publishing, so a subscriber that calls GetActiveModel gets
            // the new model.
            _ActiveModel = model;
            this.ActiveModel.OnNext(model);
        }
        
        public NativeModel GetActiveModel()
        {
            return _ActiveModel;
        }

    }
}
