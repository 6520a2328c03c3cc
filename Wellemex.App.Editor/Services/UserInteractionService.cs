/*
 * Runs dialogs and waiting windows on the application's dispatcher thread, so callers on any
 * thread can await them.
 */
#region Using section

using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Progress;
using Wellemex.App.Editor.ViewModels;
using Wellemex.App.Editor.SharedUI;
using Wellemex.App.Editor.SharedUI.ViewModels.GeoScreenshotDialog;
using ReactiveUI;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;

#endregion Using section

namespace Wellemex.App.Editor.Services
{
	public class UserInteractionService : IUserInteractionService
	{
		private Interaction<UserInteractionDialogRequest, bool> DialogRequest { get; }

		public UserInteractionService()
		{
			DialogRequest = new Interaction<UserInteractionDialogRequest, bool>();
		}

		public async Task<bool> ShowUserDialog(UserInteractionDialogRequest request)
		{
			bool ok = false;
			// With no application or dispatcher, nothing is shown and the result stays false.
			if (Application.Current != null && Application.Current.Dispatcher != null)
			{
				await Application.Current.Dispatcher.InvokeAsync(() => ok = ModalDialogOk.ShowDialog(request));
			}
			return ok;
		}

		public async Task<bool> ShowWaitingWindow(string title, string message, Task task, IProgressNotifier progress = null)
		{
			bool ok = false;
			if (Application.Current != null && Application.Current.Dispatcher != null)
			{
				// WaitForTask runs inside the dispatcher call, so ok becomes true only after it
				// returns. The result reports that the window ran, not the outcome of the task.
				await Application.Current.Dispatcher.InvokeAsync(() =>
				{
					WaitingWindow.WaitForTask(title, message, task, progress);
					ok = true;
				});
			}
			return ok;
		}
	}
}
