using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Wellemex.App.Editor.SharedUI
{
    /// <summary>
    /// Lógica de interacción para SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        private static SplashScreen _Instance;

        public SplashScreen()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the window on its own STA thread with its own dispatcher, so it keeps drawing
        /// while the calling thread is busy starting up.
        /// </summary>
        public static void ShowSplashScreen(string appName)
        {
            //Display the SplashScreen on a separate thread.
            var shown = new ManualResetEventSlim();
            var splashScreenThread = new Thread(() =>
            {
                _Instance = new SplashScreen();

                _Instance.AppName.Text = appName;
                _Instance.Show();
                shown.Set();

                //When the window closes, shut down the dispatcher.
                _Instance.Closed += (s, e) =>
                    _Instance.Dispatcher.InvokeShutdown();

                //Start the Dispatcher Processing.
                Dispatcher.Run();
            })
            {
                // A background thread, so a splash screen left open never keeps the process alive.
                IsBackground = true
            };

            //Set the apartment state and start the thread.
            splashScreenThread.SetApartmentState(ApartmentState.STA);
            splashScreenThread.Start();
            // Returns once the window is shown, so CloseSplashScreen finds it.
            shown.Wait();
        }

        public static void CloseSplashScreen()
        {
            // The window belongs to the splash thread, so Close must run through that thread's
            // dispatcher.
            if (_Instance != null)
                _Instance.Dispatcher.Invoke(new Action(_Instance.Close));

            _Instance = null;
        }
    }
}
