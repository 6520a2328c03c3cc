/*
 * Creates a hidden, zero-size, transparent WPF window and reports the number of every Win32
 * message it receives through MessageReceived, or finds an existing top-level window by its exact
 * title. Send delivers a bare message number, with zero wParam and lParam, to whichever handle was
 * obtained. The window is shown first, then its handle is read, then the message hook is attached.
 * A window found by title gets no hook and is never closed by Dispose.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Wellemex.App.Editor
{
    public class ComWindow : IDisposable
    {
        #region imports

        [System.Runtime.InteropServices.DllImport("user32.dll",
            EntryPoint = "FindWindow")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [System.Runtime.InteropServices.DllImport("user32.dll",
            EntryPoint = "SendMessage")]
        static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        #endregion imports

        #region Event

        /// <summary>
        /// The int argument is the raw message id. No parameters are passed along with it.
        /// </summary>
        public event EventHandler<int> MessageReceived;

        private void RaiseMessageReceived(int message)
        {
            MessageReceived?.Invoke(this, message);
        }

        #endregion Event

        #region properties

        public bool IsValid => this._windowPtr != IntPtr.Zero;
        public string Title => this._windowTitle;

        #endregion properties

        #region Members

        readonly String _windowTitle;
        readonly IntPtr _windowPtr;
        readonly Window _window;
        private bool disposedValue;
        #endregion Members

        #region Constructor

        public ComWindow(String title = null)
        {
            // A null title becomes a new GUID string, so the title is unique. Another caller can
            // only find this window by reading Title.
            this._windowTitle = title ?? Guid.NewGuid().ToString();

            this._window = new Window()
            {
                Title = this._windowTitle,
                Height = 0,
                Width = 0,
                Top = 200,
                Left = 200,
                WindowStartupLocation = WindowStartupLocation.Manual,
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false,
                Background = Brushes.Transparent,
                AllowsTransparency = true
            };
            this._window.Show();

            this._windowPtr = GetHWND(this._window);
            HookToWndProc(this._window);
        }

        public ComWindow(bool findWindow, String title)
        {
            this._windowTitle = title;

            if (findWindow)
            {
                // FindWindow returns IntPtr.Zero when no window has this title. In that case
                // IsValid is false, Send returns false, and _window stays null.
                this._windowPtr = FindWindow(null, title);
            }
            else
            {
                this._window = new Window()
                {
                    Title = this._windowTitle,
                    Height = 0,
                    Width = 0,
                    Top = 200,
                    Left = 200,
                    WindowStartupLocation = WindowStartupLocation.Manual,
                    WindowStyle = WindowStyle.None,
                    ShowInTaskbar = false,
                    Background = Brushes.Transparent,
                    AllowsTransparency = true
                };
                this._window.Show();

                this._windowPtr = GetHWND(this._window);
                HookToWndProc(this._window);
            }

        }

        #endregion

        #region Disposer

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // Closing goes through the window's own Dispatcher because the finalizer path runs
                // on a different thread. Both the disposing and finalizer calls close the window.
                this._window?.Dispatcher.Invoke(() =>
                {
                    this._window.Close();
                });

                this.disposedValue = true;
            }
        }

        ~ComWindow()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion Disposer

        public Boolean Send(int message)
        {
            if (this.IsValid)
            {
                // SendMessage waits until the target window handles the message, and its result is
                // ignored. True only means the handle was nonzero, not that anyone received the
                // message.
                SendMessage(this._windowPtr, message, IntPtr.Zero, IntPtr.Zero);
                return true;
            }
            else
                return false;
        }

        #region Hooks

        private IntPtr GetHWND(Window window)
        {
            var winHelper = new WindowInteropHelper(window);
            return winHelper.EnsureHandle();
        }

        private Boolean HookToWndProc(Window window)
        {
            // The hook's result is ignored by the constructors. If it fails, MessageReceived never
            // fires.
            if ((HwndSource.FromVisual(window) is HwndSource hwndSource))
            {
                hwndSource.AddHook(WndProc);
                return true;
            }
            else
                return false;

        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Every message is raised, including ordinary system messages. handled stays false, so
            // default processing still happens, and subscribers must filter by id.
            this.RaiseMessageReceived(msg);
            return IntPtr.Zero;
        }

        #endregion Hooks

    }
}
