/*
 * Log list that auto-scrolls to its last entry. The control creates its own CadLogViewModel and
 * binds its Log collection to LogView when the control is activated. On each scroll change, it
 * jumps to the newest item only if the item count has changed.
 */
using System.Windows.Controls;
using Wellemex.Apps.Editor.ViewModels;
using ReactiveUI;


namespace Wellemex.Apps.Editor.SharedUI
{
    public partial class CadLog : ReactiveUserControl<CadLogViewModel>
    {
        /// <summary>
        /// Starts at -1 so the first non-empty count always differs and triggers a scroll.
        /// </summary>
        int prevCount = -1;

        public CadLog()
        {
            InitializeComponent();

            ViewModel = new CadLogViewModel();

            this.WhenActivated(d =>
            {
                this.OneWayBind(ViewModel, vm => vm.Log, v => v.LogView.ItemsSource);
            });
        }

        private void LogView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            int count = LogView.Items.Count;

            if (count == 0)
                return;
            // Scrolls only when the count changes, so the user can scroll freely until a new entry
            // arrives; ScrollIntoView itself raises ScrollChanged, but the count is then
            // unchanged.
            if (prevCount != count)
            {
                var item = LogView.Items[count - 1];
                LogView.ScrollIntoView(item);
                prevCount = count;
            }
        }

    }
}
