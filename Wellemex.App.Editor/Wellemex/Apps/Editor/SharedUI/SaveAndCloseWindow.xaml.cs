/*
 * A confirmation window that creates its SaveAndCloseViewModel and reacts to two of its events.
 * Close sets DialogResult true, refocuses the owner and, when CloseOwner is true (the default),
 * closes the owner too. CancelClose sets DialogResult false and leaves the owner open.
 */
using Wellemex.App.Editor.ViewModels;
using MahApps.Metro.Controls;
using ReactiveUI;
using System.Windows;

namespace Wellemex.Apps.Editor.SharedUI
{
    /// <summary>
    /// Lógica de interacción para SaveAndCloseWindow.xaml
    /// </summary>
    public partial class SaveAndCloseWindow : MetroWindow
    {
        public bool CloseOwner { get; set; } = true;

        public SaveAndCloseWindow()
        {
            InitializeComponent();
            // The handler is attached before the assignment on the next line, so that assignment
            // triggers the event subscriptions.
            DataContextChanged += OnDataContextChanged;
            DataContext = new SaveAndCloseViewModel();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            ((SaveAndCloseViewModel)DataContext).CancelClose += OnCancelClose;
            ((SaveAndCloseViewModel)DataContext).Close += OnClose;
        }

        private void OnClose(object sender, System.EventArgs e)
        {
            // WPF accepts a DialogResult only on a window opened with ShowDialog.
            DialogResult = true;
            Close();
            Owner?.Focus();
            if (CloseOwner)
            {
                Owner?.Close();
            }
        }

        private void OnCancelClose(object sender, System.EventArgs e)
        {
            DialogResult = false;
            Close();
            Owner?.Focus();
        }
    }
}
