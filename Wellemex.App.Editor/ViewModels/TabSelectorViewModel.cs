/*
 * Turns an arbitrary item source into a list of tab item view models and keeps one of them
 * selected. Changing the source unhooks the old collection, hooks CollectionChanged on the new one
 * if it notifies, and rebuilds the list. Every rebuild reapplies headers and brings the selection
 * back into range. Selection flows both ways: setting SelectedIndex marks the matching item, and
 * an item marked selected calls SelectItem, which sets the index. All reactions are observed on
 * the main-thread scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Wellemex.App.Editor.ViewModels
{
    public class TabSelectorViewModel : ViewModelBase
    {
        private CompositeDisposable _itemsDisposables;
        private INotifyCollectionChanged _currentCollection;

        [Reactive] public int SelectedIndex { get; set; }

        [Reactive] public TabItemViewModel SelectedItem { get; set; }

        [Reactive] public string DisplayMemberPath { get; set; }

        [Reactive] public IEnumerable TabItemsSource { get; set; }

        [Reactive] public IList<TabItemViewModel> TabItems { get; set; }


        public TabSelectorViewModel()
        {
            // -1 means no selection; UpdateTabItems moves it to 0 once the source has items.
            SelectedIndex = -1;
            DisplayMemberPath = ".";

            this.WhenAnyValue(x => x.TabItemsSource)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(itemsSource =>
                {
                    // Detaching from the previous collection first stops its changes from
                    // rebuilding the list built for the new source.
                    LocalDispose();

                    if (itemsSource is INotifyCollectionChanged incc)
                    {
                        incc.CollectionChanged += OnCollectionChanged;
                        _currentCollection = incc;
                    }

                    UpdateTabItems();
                }).DisposeWith(Disposables);

            this.WhenAnyValue(x => x.DisplayMemberPath)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(path => { UpdateItemHeaders(); })
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.SelectedIndex)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(index =>
                {
                    // The old item's flag is cleared before the new one is marked. An out-of-range
                    // index leaves SelectedItem pointing at the old item, now unflagged.
                    if (SelectedItem != null)
                    {
                        SelectedItem.IsSelected = false;
                    }

                    if (TabItems != null && index >= 0 && index < TabItems.Count)
                    {
                        SelectedItem = TabItems[index];
                        SelectedItem.IsSelected = true;
                    }
                })
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.SelectedItem)
                .Where(item => item != null)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(item => { item.IsSelected = true; })
                .DisposeWith(Disposables);
        }

        public void SelectItem(TabItemViewModel item)
        {
            // IndexOf returns -1 for an item not in the list, which clears the current flag
            // without choosing another item.
            SelectedIndex = TabItems.IndexOf(item);
        }

        public override void Dispose()
        {
            base.Dispose();
            LocalDispose();
        }

        private void LocalDispose()
        {
            if (_currentCollection != null)
            {
                _currentCollection.CollectionChanged -= OnCollectionChanged;
                _currentCollection = null;
            }

            _itemsDisposables?.Dispose();
            _itemsDisposables = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateTabItems();
        }


        private void UpdateTabItems()
        {
            if (TabItemsSource != null)
            {
                // Every rebuild creates new wrappers, so headers, flags and opacity are not
                // carried over; only SelectedIndex survives a rebuild.
                TabItems = TabItemsSource.Cast<object>().Select(item => new TabItemViewModel(this, item)).ToList();
            }
            else
            {
                TabItems = new List<TabItemViewModel>();
            }

            UpdateItemHeaders();

            // Example: index 2 with a source shrunk to 2 items is out of range, so it resets to 0;
            // an empty source gives -1. A kept index does not change, so SelectedItem is set
            // directly, and its own subscription marks the item selected.
            if (SelectedIndex >= 0 && SelectedIndex < TabItems.Count)
            {
                SelectedItem = TabItems[SelectedIndex];
            }
            else
            {
                SelectedIndex = TabItems.Any() ? 0 : -1;
            }
        }

        private void UpdateItemHeaders()
        {
            if (TabItems != null && TabItems.Any())
            {
                foreach (var item in TabItems)
                {
                    // "." makes the item itself the header. Any other value is a single property
                    // name, looked up by reflection on each item's runtime type; items without
                    // that property keep their previous header.
                    if (DisplayMemberPath != ".")
                    {
                        var property = item.Data.GetType().GetProperty(DisplayMemberPath);
                        if (property != null)
                        {
                            item.Header = property.GetValue(item.Data, null);
                        }
                    }
                    else
                    {
                        item.Header = item.Data;
                    }
                }
            }
        }

        public class TabItemViewModel : ViewModelBase
        {
            private readonly TabSelectorViewModel _owner;

            [Reactive] public bool IsSelected { get; set; }


            public bool IsUnselected
            {
                get { return !IsSelected; }
            }

            [Reactive] public double Opacity { get; set; }


            [Reactive] public object Header { get; set; }

            public object Data { get; }

            public ReactiveCommand<Unit, bool> SelectItemCommand { get; }

            public TabItemViewModel(TabSelectorViewModel owner, object data)
            {
                _owner = owner;

                IsSelected = false;
                Header = data;
                Data = data;

                // Selecting an item goes through the owner so the index and the item stay in step.
                // Opacity is 1.0 when selected and 0.75 otherwise, and IsUnselected is raised by
                // hand because it is computed.
                this.WhenAnyValue(x => x.IsSelected).ObserveOn(RxApp.MainThreadScheduler).Subscribe(selected =>
                {
                    if (selected)
                    {
                        _owner.SelectItem(this);
                    }

                    Opacity = selected
                        ? 1.0
                        : 0.75;

                    this.RaisePropertyChanged(nameof(IsUnselected));
                });

                // The command returns the true it has just assigned.
                SelectItemCommand = ReactiveCommand.Create<bool>(() => IsSelected = true);
            }
        }
    }
}
