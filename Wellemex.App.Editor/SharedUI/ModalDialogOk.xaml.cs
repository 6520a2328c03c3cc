/*
 * Shows a modal message window that returns true only when the accept button is clicked. Every
 * static ShowDialog overload ends in the request-type one. That overload builds a fresh window,
 * sets up the buttons, wraps the caption in a LogMessage for the message template, and makes the
 * active window its owner. When the window becomes visible, the Warning and Error levels play a
 * system sound.
 */
#region Using section

using ReactiveUI;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.ViewModels;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using MahApps.Metro.Controls;
using System.Media;
using System.Windows.Data;
using System.Linq;
using System.Windows.Controls;
using Wellemex.App.Translations;

#endregion Using section

namespace Wellemex.App.Editor.SharedUI
{
	[SuppressMessage("Style", "IDE0060:Quitar el parámetro no utilizado", Justification = "<Pendiente>")]
	public partial class ModalDialogOk : MetroWindow
	{
		public ModalDialogOk()
		{
			this.InitializeComponent();
			// The template needs a view model here, before ShowDialog assigns its MessageObject.
			this.LogMsg.ViewModel = new LogMessageTemplateViewModel();
		}

		private void Accept_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			this.Close();
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void IsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue == true)
			{
				// MessageObject is set before the window is shown, so it is present when
				// visibility first turns true.
				var level = this.LogMsg.ViewModel.MessageObject.Level;
				switch (level)
				{
					case LogMessage.LOG_LEVEL.Warning:
						SystemSounds.Exclamation.Play();
						break;
					case LogMessage.LOG_LEVEL.Error:
						// Errors use the Hand system sound and warnings use Exclamation.
						SystemSounds.Hand.Play();
						break;
					case LogMessage.LOG_LEVEL.Info:
					default:
						break;
				}
			}
		}

		public static bool ShowDialog(UserInteractionDialogRequest request)
		{
			// Requests always use the Info level, so no sound plays for them.
			return ModalDialogOk.ShowDialog(request.Title, request.Message, LogMessage.LOG_LEVEL.Info, request.Type);
		}

		public static bool ShowDialog(string title, string caption, LogMessage.LOG_LEVEL level, bool canCancel = false)
		{
			// A canCancel of true maps to OkCancel, and false maps to Ok.
			return ModalDialogOk.ShowDialog(title, caption, level, canCancel ? UserInteractionDialogRequest.REQUEST_TYPE.OkCancel : UserInteractionDialogRequest.REQUEST_TYPE.Ok);
		}
		public static bool ShowDialog(string title, string caption, LogMessage.LOG_LEVEL level, UserInteractionDialogRequest.REQUEST_TYPE requestType)
		{
			ModalDialogOk dialog = new ModalDialogOk();
			switch (requestType)
			{
				case UserInteractionDialogRequest.REQUEST_TYPE.Ok:
					break;
				case UserInteractionDialogRequest.REQUEST_TYPE.YesNo:
					// YesNo reveals the cancel button and relabels both buttons through localized
					// yes and no bindings.
					dialog.Cancel.Visibility = Visibility.Visible;
					LocExtension yesBinding = new LocExtension("BtnYes");
					BindingOperations.SetBinding(dialog.Accept, ContentControl.ContentProperty, yesBinding);
					LocExtension noBinding = new LocExtension("BtnNo");
					BindingOperations.SetBinding(dialog.Cancel, ContentControl.ContentProperty, noBinding);
					break;
				case UserInteractionDialogRequest.REQUEST_TYPE.OkCancel:
					dialog.Cancel.Visibility = Visibility.Visible;
					break;
				default:
					break;
			}

			dialog.Title = title;
			dialog.LogMsg.ViewModel.MessageObject = new LogMessage(null, level, caption);
			if (Application.Current != null && Application.Current.Windows != null)
			{
				// Without an active window, the owner stays null.
				dialog.Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
			}
			// Closing the window without either button leaves DialogResult unset, and a null
			// result becomes false.
			return dialog.ShowDialog().GetValueOrDefault();
		}
	}
}
