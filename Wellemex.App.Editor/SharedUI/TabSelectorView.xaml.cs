/*
 * Wraps a tab strip whose items, display path and selected index are set through dependency
 * properties. Each property passes its new value into a TabSelectorViewModel built in the
 * constructor. While the view is active, the view model's TabItems feed the items control and its
 * SelectedIndex is bound two-way back to the view. Each change of index scrolls the matching tab
 * into view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Wellemex.App.Editor.Themes;
using Wellemex.App.Editor.ViewModels;
using MahApps.Metro.Controls;
using ReactiveUI;
using Wellemex.App.Editor.Extensions;
using System.Windows.Controls;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Lógica de interacción para TabSelectorView.xaml
    /// </summary>
    public partial class TabSelectorView : ReactiveUserControl<TabSelectorViewModel>
    {
        /// <summary>
        /// Defaults to null; the change callback copies each new value into the view model's
        /// TabItemsSource.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(TabSelectorView),
                                        new PropertyMetadata(null, ItemsSourcePropertyChanged));

        private static void ItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tabSelector = (TabSelectorView)sender;
            tabSelector.ViewModel.TabItemsSource = e.NewValue as IEnumerable;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Defaults to ".", the WPF binding path for the item itself.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register(nameof(DisplayMemberPath), typeof(string), typeof(TabSelectorView),
                                        new PropertyMetadata(".", DisplayMemberPathPropertyChanged));

        private static void DisplayMemberPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tabSelector = (TabSelectorView)sender;
            tabSelector.ViewModel.DisplayMemberPath = e.NewValue as string;
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        /// <summary>
        /// Defaults to -1, meaning no tab is selected, and binds two-way by default so an outer
        /// binding receives index changes made by the view model.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(TabSelectorView),
                                        new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                        SelectedIndexPropertyChanged));

        private static void SelectedIndexPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tabSelector = (TabSelectorView)sender;
            // Setting an unchanged value does not raise this callback again, so the round trip
            // through the view model's two-way Bind stops after one pass.
            tabSelector.ViewModel.SelectedIndex = (int)e.NewValue;
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public TabSelectorView()
        {
            this.InitializeComponent();

            // Assigned before activation because all three property callbacks write into ViewModel
            // directly.
            ViewModel = new TabSelectorViewModel();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.TabsContainerControl.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedIndex, v => v.SelectedIndex));

                d(this.WhenAnyValue(x => x.SelectedIndex).Subscribe(index =>
                {
                    // The range check skips -1 and any index past the current items, and the
                    // null-conditional covers a container that is not generated yet or is not a
                    // ContentPresenter.
                    if (index >= 0 && index < TabsContainerControl.Items.Count)
                        (TabsContainerControl.ItemContainerGenerator.ContainerFromIndex(index) as ContentPresenter)?.BringIntoView();
                }));
            });
        }
    }
}
