/*
 * Shows a modal waiting window with a message and an optional progress bar while a given task
 * runs, and closes it when the task finishes or fails. WaitForTask makes the currently active
 * window the owner. It begins awaiting the task only after the window's content has rendered, so
 * the close comes once the dialog is on screen. A failure is logged before the window closes.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Extensions;
using Wellemex.App.Editor.Progress;
using Wellemex.App.Editor.Services;
using Wellemex.App.Editor.Wpf;
using MahApps.Metro.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Wellemex.App.Editor.SharedUI
{
    public partial class WaitingWindow : MetroWindow
    {
        public WaitingWindow()
        {
            InitializeComponent();
        }

        public static bool WaitForTask(string title, string message, Task task, IProgressNotifier progress = null)
        {
            var wnd = new WaitingWindow()
            {
                Title = title,
                Owner = FindActiveWindow(),
            };
           
            wnd.MessageTextBlock.Text = message;
            wnd.ProgressBarControl.ProgressNotifier = progress;
            
            wnd.ContentRendered += (s, e) =>
            {
                task.Await(syncContext: true,
                onFinish: async () =>
                {
                    await wnd.Dispatcher.InvokeAsync(wnd.Close);
                },
                onException: async (exception) =>
                {
                    ServicesHandler.GetService<ILogService>().LogError(task, exception.ToLogMessageString());
                    await wnd.Dispatcher.InvokeAsync(wnd.Close);
                }
                );
            };

            // ShowDialog blocks the caller until one of the close paths runs; a null result is
            // reported as false.
            return wnd?.ShowDialog() ?? false;
        }

        /// <summary>
        /// Returns the first active window of the application. It returns null when there is no
        /// application or no window is active, in which case the dialog has no owner.
        /// </summary>
        private static Window FindActiveWindow()
        {
            if (Application.Current != null)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.IsActive)
                        return window;
                }
            }
            return null;
        }
    }
}
