/*
 * Base for the editor's view models. It gives each one a disposable group for its subscriptions
 * and resolves the shared services and the type editor from the Splat locator at construction.
 * Dispose releases the group and sets it to null, so repeated calls do nothing.
 */
using System;
using Wellemex.App.Editor.Contracts;
using System.Reactive.Disposables;
using Splat;
using ReactiveUI;

namespace Wellemex.App.Editor.ViewModels
{
    public class ViewModelBase : ReactiveUI.ReactiveObject, IDisposable
    {
        protected CompositeDisposable Disposables;

        protected ICommonServices Services;
        protected TypeEditor TypeEditor { get; }

        public ViewModelBase()
        {
            this.Disposables = new CompositeDisposable();
            this.Services = Locator.Current.GetService<ICommonServices>();
            this.TypeEditor = Locator.Current.GetService<ITypeEditorService>().TypeEditor;
        }

        public virtual void Dispose()
        {
            Disposables?.Dispose();
            Disposables = null;
        }

        ~ViewModelBase()
        {
            this.Dispose();
        }
    }
}
