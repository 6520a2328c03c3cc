/*
 * Base for CAD entities that display a NativeModel. Assigning a model through the setter
 * subscribes OnChanged to the model's Nodes stream on the ReactiveUI main-thread scheduler.
 * SetModel also subscribes SetPoints to that stream and pushes the current nodes at once, or an
 * empty list when the model is null. SetModel first calls Dispose, which releases both
 * subscriptions. Editing permission combines a local flag with the model's read-only state, and
 * selection and removal by index are passed on to the model.
 */
namespace Wellemex.App.Editor
{
    using Wellemex.App.Editor.Cad;
    using Wellemex.App.Editor.Extensions;
    using Wellemex.App.Editor.Vendor;
    using ReactiveUI;
    using System;
    using System.Windows;
    using System.Collections.Generic;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using System.Threading;

    public abstract class CadNativeModelEntity : CadInteractableEntity, IDisposable
    {
        private Dispatcher uiDispatcher;
       
        public CadNativeModelEntity() : base()
        {
            // Captured once at construction, so Application.Current.MainWindow must exist by then;
            // RunOnUI and RunOnUIAsync always post to this dispatcher.
            uiDispatcher = Application.Current.MainWindow.Dispatcher;
        }

        private IDisposable _OnChangedDisposable;

        protected Mutex mutex = new Mutex();

        public override bool IsEditable
        {
            get
            {
                if (NativeModel != null)
                {
                    // A read-only model forces false whatever flag was set; with no model only the
                    // local flag counts.
                    return !NativeModel.IsReadOnly && _IsEditable;
                }
                else
                {
                    return _IsEditable;
                }
            }
            set
            {
                _IsEditable = value;
            }
        }
        private bool _IsEditable = true;

        private NativeModel _NativeModel;
        public NativeModel NativeModel
        {
            get => _NativeModel;
            protected set
            {
                if (value != _NativeModel)
                {
                    // Drops the subscription to the previous model before switching, so that
                    // model's node changes stop raising OnChanged.
                    _OnChangedDisposable?.Dispose();
                    _NativeModel = value;

                    // Register to new model changes
                    if (_NativeModel != null)
                    {
                        _OnChangedDisposable = _NativeModel.Nodes
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Subscribe((nodes) =>
                            {
                                this.OnChanged();
                            });
                    }

                    // Raised once here as well, so listeners see the switch before the new model
                    // emits anything.
                    OnChanged();
                }
            }
        }



        private IDisposable modelNodesDisposable = null;
        public abstract void RemoveMarks();
        protected abstract void SetPoints(IEnumerable<INativeNode> nodes);

        public virtual void Dispose()
        {
            this._OnChangedDisposable?.Dispose();
            this.modelNodesDisposable?.Dispose();
            this.modelNodesDisposable = null;
        }

        ~CadNativeModelEntity()
        {
            Dispose();
        }

        protected void RunOnUI(Action action)
        {
            // Queues the action and returns at once, whereas RunOnUIAsync completes only when the
            // action has run.
            uiDispatcher.BeginInvoke(action);
        }

        protected async Task RunOnUIAsync(Action action)
        {
            await uiDispatcher.InvokeAsync(action);
        }
        public virtual void SetModel(NativeModel model)
        {
            Dispose();
            if (model == null)
            {
                this.NativeModel = null;
                SetPoints(new List<INativeNode>());
            }
            else
            {
                // Forgotten first, so the same model subscribes again.
                _NativeModel = null;
                NativeModel = model;
                // Unlike the setter's subscription, this one is not moved to the main-thread
                // scheduler, so SetPoints runs on whatever thread Nodes emits on.
                modelNodesDisposable = NativeModel.Nodes.Subscribe(SetPoints);
                SetPoints(NativeModel.GetNodes());
            }
        }

        public override void SelectByIndex(int index)
        {
            NativeModel?.SelectByCad(index);
        }

        public override void RemoveByIndex(int index)
        {
            if (this.NativeModel != null)
            {
                this.Clean();
                this.NativeModel.RemoveNode(index, true, false);
            }
        }
    }
}
