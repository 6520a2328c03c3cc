/*
 * Observable collection that subscribes to each item's PropertyChanged and re-raises it as
 * ItemPropertyChanged, with the item as sender. Items are subscribed when they arrive through a
 * constructor or through CollectionChanged's NewItems. They are unsubscribed when they leave
 * through OldItems or ClearItems. The inherited PropertyChanged still reports only
 * collection-level changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Wellemex.Cad {
    public class MutableObservableCollection<T> : ObservableCollection<T>, INotifyPropertyChanged
        where T : INotifyPropertyChanged {
        public MutableObservableCollection() : base() {
            BindEvents();
        }
        public MutableObservableCollection(ICollection<T> other) : base(other) {
            BindEvents();
        }
        public MutableObservableCollection(IEnumerable<T> collection) : base(collection) {
            BindEvents();
        }
        public MutableObservableCollection(List<T> list) : base(list) {
            BindEvents();
        }

        /// <summary>
        /// Items copied in by a constructor raise no CollectionChanged, so they are subscribed here.
        /// </summary>
        private void BindEvents() {
            foreach (T item in this) {
                item.PropertyChanged += Item_PropertyChanged;
            }
            this.CollectionChanged += MutableObservableCollection_CollectionChanged;
        }

        /// <summary>
        /// Cleared items are unsubscribed here, since the Reset event lists no OldItems.
        /// </summary>
        protected override void ClearItems() {
            foreach (T item in this) {
                item.PropertyChanged -= Item_PropertyChanged;
            }
            base.ClearItems();
        }

        private void MutableObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                // Replace supplies both lists, so the new item is subscribed and the old one
                // unsubscribed. Move lists the same item in both lists, so it stays subscribed
                // once. An item added twice is subscribed twice and relays each change twice.
                foreach (T item in e.NewItems) {
                    item.PropertyChanged += Item_PropertyChanged;
                }
            }
            if (e.OldItems != null) {
                foreach (T item in e.OldItems) {
                    item.PropertyChanged -= Item_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// The sender passed on is the item rather than this collection, so handlers can tell which
        /// item changed.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Notify(sender, e.PropertyName);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler ItemPropertyChanged;
        private void Notify(object item, string prop) {
            ItemPropertyChanged?.Invoke(item, new PropertyChangedEventArgs(prop));
        }
        #endregion
    }
}
