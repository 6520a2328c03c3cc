/*
 * Hosts the geo screenshot dialog. The window creates its own view model, points the log panel at
 * it, and answers its show, hide and close interactions. The static helper configures the window
 * and shows it modally.
 */
#region Using section

using Wellemex.App.Editor.SharedUI.ViewModels.GeoScreenshotDialog;
using Wellemex.App.Editor.ViewModels;
using MahApps.Metro.Controls;
using ReactiveUI;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Windows;
using System.Windows.Controls;

#endregion Using section

namespace Wellemex.App.Editor.SharedUI
{
	[SuppressMessage("Style", "IDE0060:Quitar el parámetro no utilizado", Justification = "<Pendiente>")]
	public partial class GeoScreenshotDialogWindow : MetroWindow
	{
		private GeoScreenshotDialogViewModel ViewModel;

		public GeoScreenshotDialogWindow()
		{
			this.InitializeComponent();

			this.ViewModel = new GeoScreenshotDialogViewModel();
			this.DataContext = this.ViewModel;
			this.LogPanel.LookForSender = this.ViewModel;

			///<summary>
			///Interactions for the window , must be declared inside it in code-behind
			///They are used to show/close/hide this window by calling from a VM with Interaction.Handle()
			/// </summary>
			this.ViewModel.ShowInteraction.RegisterHandler(ctx => {
				this.Show();
				// SetOutput completes the Handle call that the view model is awaiting.
				ctx.SetOutput(Unit.Default);
			});
			this.ViewModel.HideInteraction.RegisterHandler(ctx => {
				this.Hide();
				ctx.SetOutput(Unit.Default);
			});
			this.ViewModel.CloseInteraction.RegisterHandler(ctx => {
				this.Close();
				ctx.SetOutput(Unit.Default);
			});
		}

		public static bool ShowGeoScreenshotDialog(Window parent = null, string path = null, IFrameProvider frameProvider = null)
		{
			// With no parent, the dialog centers on the screen instead of on an owner.
			GeoScreenshotDialogWindow dialog = new GeoScreenshotDialogWindow()
			{
				Owner = parent,
				WindowStartupLocation = (parent != null) ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
			};
			dialog.ViewModel.ImgPath = path;
			// A null provider leaves the view model's own FrameProvider unchanged.
			if (frameProvider != null)
			{
				dialog.ViewModel.FrameProvider = frameProvider;
			}
			// This blocks until the window closes, and the nullable result is read directly
			// through Value.
			return dialog.ShowDialog().Value;
		}
	}
}
