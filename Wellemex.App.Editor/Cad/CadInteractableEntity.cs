using System.Reactive;
using System.Reactive.Subjects;
using Wellemex.Cad;

namespace Wellemex.App.Editor.Cad
{
    /// <summary>
    /// Base for editable canvas entities; changes are announced via EntityChanged.
    /// </summary>
    public abstract class CadInteractableEntity : CADEntity
    {
        public Subject<Unit> EntityChanged { get; } = new Subject<Unit>();
        
        /// <summary>
        /// Defines a global property to prevent/allow entities from being edited.
        /// </summary>
        public virtual bool IsEditable { get; set; } = true;

        /// <summary>
        /// Defines whether this entity can be selected by index.
        /// </summary>
        public virtual bool CanSelectByIndex { get; set; } = true;

        /// <summary>
        /// Defines whether this alignment's vertices are supposed to be centered (false) or horizontally placed (true).
        /// </summary>
        public bool UsesHorizontalInsertion { get; protected set; } = false;

        /// <summary>
        /// Subclasses call this after a change so subscribers can refresh.
        /// </summary>
        protected void OnChanged()
        {
            EntityChanged.OnNext(Unit.Default);
        }

        public abstract void Clean();

        public abstract void SelectByIndex(int index);
        public abstract void RemoveByIndex(int index);

        /// <summary>
        /// Does nothing by default; subclasses override to react to a click on a handler.
        /// </summary>
        public virtual void Clicked(string handlerId)
        {
        }
    }
}
