/*
 * Dialog state for the import window. XmlItemsSource receives the items, and its changes are
 * marshalled to the dispatcher and bound into XmlItems for display. Selecting an item makes it the
 * only active one and enables Accept.
 */
using Wellemex.Apps.Editor.ViewModels;
using DynamicData;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Wellemex.App.Editor.LandXml.Import
{
    public class LandXmlImportViewModel : ViewModelDialogBase
    {
        ReadOnlyObservableCollection<LandXmlItem> _XmlItems;
        private LandXmlItem prevSelected = null;

        [Reactive()]
        public string LandXmlFile { get; set; }

        [Reactive()]
        public LandXmlItem SelectedItem { get; set; }

        public SourceList<LandXmlItem> XmlItemsSource { get; private set; }
        public ReadOnlyObservableCollection<LandXmlItem> XmlItems => _XmlItems;

        public LandXmlImportViewModel()
        {
            XmlItemsSource = new SourceList<LandXmlItem>();

            XmlItemsSource.Connect()
                          .ObserveOnDispatcher()
                          .Bind(out _XmlItems)
                          .Subscribe()
                          .DisposeWith(Disposables);

            UpdateActiveItem
                .DisposeWith(Disposables);

            UpdateCanAccept
                .DisposeWith(Disposables);
        }

        protected override void AcceptExecute()
        {
        }

        protected override void CancelExecute()
        {
        }

        /// <summary>
        /// Each read of this property builds a new subscription, so the constructor reads it once
        /// and ties it to Disposables. Selecting A then B turns A inactive and B active, and
        /// clearing the selection leaves no item active.
        /// </summary>
        IDisposable UpdateActiveItem 
            => this.WhenAnyValue(x => x.SelectedItem).ObserveOnDispatcher()
                                                     .Subscribe(x =>
                                                     {
                                                         if (prevSelected != null)
                                                             prevSelected.IsActive = false;
                                                         if (x != null)
                                                             x.IsActive = true;
                                                         prevSelected = x;
                                                     });

        /// <summary>
        /// Accept is allowed only while an item is selected, which matches the single active item
        /// the controller imports.
        /// </summary>
        IDisposable UpdateCanAccept
            => this.WhenAnyValue(x => x.SelectedItem).Subscribe(x => CanAccept = x != null);
    }
}
