/*
 * Binds a view model to a popup that follows the mouse and shows a log message, plus an input box
 * when the view model requires input. The bindings are made on activation and disposed with it.
 */
#region Using section

using System.Windows;
using System.Windows.Controls;
using System.Reactive.Disposables;
using ReactiveUI;
using Wellemex.App.Editor.ViewModels;
using System.Windows.Input;

#endregion Using section

namespace Wellemex.App.Editor.SharedUI
{
	public partial class CadLogMousePopup : ReactiveUserControl<CadLogMousePopupViewModel>
	{
		/// <summary>
		/// These are added to the view model's mouse coordinates, so MouseX 100 and MouseY 50 give
		/// offsets of 136 and 92.
		/// </summary>
		private const double HorizontalOffset = +36d;
		private const double VerticalOffset = +42d;

		public CadLogMousePopup()
		{
			this.InitializeComponent();

			this.ViewModel = new CadLogMousePopupViewModel();
			this.WhenActivated(d =>
			{
				this.DataContext = this.ViewModel;
				this.OneWayBind(this.ViewModel, vm => vm.Open, v => v.Log_Popup.IsOpen)
				    .DisposeWith(d);

				this.OneWayBind(this.ViewModel, vm => vm.MouseX, v => v.Log_Popup.HorizontalOffset, pos => pos + HorizontalOffset)
				    .DisposeWith(d);
				this.OneWayBind(this.ViewModel, vm => vm.MouseY, v => v.Log_Popup.VerticalOffset, pos => pos + VerticalOffset)
				    .DisposeWith(d);
				this.OneWayBind(this.ViewModel, vm => vm.Msg, v => v.Log_Text.Text)
				    .DisposeWith(d);

				this.OneWayBind(this.ViewModel, vm => vm.RequiresInput, v => v.Log_Input.Visibility, b => b ? Visibility.Visible : Visibility.Collapsed)
				    .DisposeWith(d);
			});
		}
		private void Log_Input_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Handling the event keeps keyboard focus in the input box while the popup is open and
			// needs input.
			e.Handled = ViewModel.Open && ViewModel.RequiresInput;
		}
	}
}
