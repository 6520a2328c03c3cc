/*
 * Sets up the editor's WPF application. The constructor loads the service registries for the
 * chosen editor type, points configuration at the folder of this assembly, sends log alerts to a
 * modal dialog and logs unhandled dispatcher exceptions. OnStartup parses the command-line
 * options, taking them from Interops when it has them and from the process arguments otherwise. It
 * applies them to the static file-path fields and to several services, and shuts down with code 1
 * if that fails. Two class-wide handlers select TextBox text on focus and tidy decimal entry in
 * NumericUpDown. Font size, icon scale and colour-picker mode are written as application-wide
 * implicit styles at startup and again whenever display settings change.
 */
using Wellemex.App.Editor.Args;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Extensions;
using Wellemex.App.Editor.Services;
using Wellemex.App.Editor.SharedUI;
using Wellemex.App.Icons;
using MahApps.Metro;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

namespace Wellemex.App.Editor
{
    public class EditorApplication : Application
    {
        #region Globals

        /// <summary>
        /// Filled by OnStartup from the parsed input files. FilePath takes the first file in
        /// single-file mode and FilePaths takes all of them otherwise; the empty defaults remain
        /// when no file is given.
        /// </summary>
        public static string FilePath = "";
        public static string[] FilePaths = new string[0];
        /// <summary>
        /// Set from the values of option 7 when it has any, and empty otherwise.
        /// </summary>
        public static string[] FilePathsReadOnly = new string[0];

        #endregion

        #region Fields

        private readonly IAppConfigurationService appConfigurationService;
        private readonly ILogService logService;

        private readonly bool _isSingleFile;
        /// <summary>
        /// Used instead of EditorArgs.Args when given, with null meaning the defaults. OnStartup
        /// reads entries by fixed index up to 15, so a replacement list needs at least 16 entries
        /// in the same order; a shorter one throws inside the try and the application shuts down.
        /// </summary>
        protected readonly IList<CliOption> _editorArgs;

        #endregion

        #region Constructors

        /// <summary>
        /// Application Constructor
        /// </summary>
        public EditorApplication(TypeEditor editorType, bool singleFile = false, IList<CliOption> args = null)
        {
            // Registered in the constructor, so the accent exists before OnStartup looks up the
            // user's saved accent by name.
            ThemeManager.AddAccent("DarkGrey", new Uri("pack://application:,,,/Wellemex.App.Editor.Base;component/Resources/Metro/Accents/DarkGrey.xaml"));
            _isSingleFile = singleFile;
            _editorArgs = args;

            // Both registries must be loaded before the GetService calls below and in OnStartup.
            ServicesHandler.Load(editorType);
            UIServicesHandler.Load();

            // Avoid locating exe by name, because dll can be run on console, for example
            appConfigurationService = ServicesHandler.GetService<IAppConfigurationService>();
            string exePath = Assembly.GetAssembly(typeof(EditorApplication)).Location;
            appConfigurationService.SetExeFolder(Path.GetDirectoryName(exePath));

            logService = ServicesHandler.GetService<ILogService>();
            // Passes ShowAlert to the log service as its alert callback, so the service can open a
            // modal dialog.
            logService.CustomAlertCallback = ShowAlert;

            this.DispatcherUnhandledException += OnDispatcherUnhandledException;

            // Initialized ahead of OnStartup, which uses Interops for arguments, window
            // visibility, and the pipe and WebSocket connections.
            Interops.Initialize();
        }


        private static void ShowAlert(LogMessage msg)
        {
            // Passes the level's text and the message to the dialog.
            ModalDialogOk.ShowDialog(LogMessage.LevelToString(msg.Level), msg.Message, msg.Level, false);
        }

        #endregion

        #region Methods

        void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Deferred to Render priority so SelectAll runs after the focus change has finished. A
            // direct call here can be undone by the mouse click that gave the box focus.
            this.Dispatcher.BeginInvoke(new Action(() => (sender as TextBox).SelectAll()), DispatcherPriority.Render);
        }

        /// <summary>
        /// Runs on PreviewKeyDown for every NumericUpDown. It does nothing in Numbers mode and for
        /// any key other than Decimal or OemComma. A comma is written into the text as a point, and
        /// either key then gives an empty or sign-only field a leading zero.
        /// </summary>
        void NumericUpDown_CheckStartDot(object sender, RoutedEventArgs e)
        {

            var input = (sender as NumericUpDown).NumericInputMode;

            if (input.Equals(NumericInput.Numbers))
                return;

            var key = (e as KeyEventArgs).Key;
            switch (key)
            {
                // The Decimal key changes no text here and goes straight to the leading-zero step
                // below.
                case Key.Decimal:
                    break;
                case Key.OemComma:
                    var txtbox = (e.OriginalSource as TextBox);
                    var caretIndex = txtbox.CaretIndex;
                    string newvalue = "";
                    if (txtbox.SelectionLength > 0)
                    {
                        newvalue = txtbox.Text.Replace(txtbox.SelectedText, ".");
                    }
                    else
                    {
                        newvalue = txtbox.Text.Insert(caretIndex, ".");
                    }

                    // Example: text "1.5" with the caret at 1 and a comma pressed gives "1..5",
                    // which has two points, so the method returns with the text unchanged.
                    if (newvalue.Length > 0)
                    {
                        // A second point is refused.
                        char[] chars = newvalue.ToCharArray();
                        if (chars.Count(ch => ch == '.') > 1)
                            return;
                    }

                    txtbox.Text = newvalue;
                    // With no selection, this puts the caret just after the inserted point.
                    txtbox.CaretIndex = caretIndex + 1; // sposta il cursore dentro il NumericUpDown
                    break;
                default:
                    return;
            }

            // Read during PreviewKeyDown, so this is the text before the key's own input is
            // applied; after a comma it is the text assigned just above.
            var textBox = (e.OriginalSource as TextBox);
            // A field holding nothing before the point (empty, "-", "." or "-.") is rewritten
            // after the keystroke. For example, "-" becomes "-0." with the caret at 3.
            if (String.IsNullOrEmpty(textBox.Text) || textBox.Text.Equals(".") || textBox.Text.Equals("-") || textBox.Text.Equals("-."))
            {
                string newText = string.Empty;
                // Both "-" and "-." start with a minus and keep it, giving "-0."; an empty field
                // or "." gives "0.".
                if (textBox.Text.StartsWith("-"))
                {
                    newText = "-0.";
                }
                else
                {
                    newText = "0.";
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    textBox.Text = newText;
                    textBox.CaretIndex = textBox.Text.Count();
                }), DispatcherPriority.Render);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Global GotFocus and PreviewKeyDown Event Handlers
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));
            EventManager.RegisterClassHandler(typeof(NumericUpDown), UIElement.PreviewKeyDownEvent, new RoutedEventHandler(NumericUpDown_CheckStartDot));

            // Accent and theme are looked up by the names saved in user settings.
            ThemeManager.ChangeAppStyle(Application.Current, ThemeManager.GetAccent(Wellemex.App.Editor.Properties.Settings.Default.UserAccent),
                                                              ThemeManager.GetAppTheme(Wellemex.App.Editor.Properties.Settings.Default.UserTheme));
            try
            {
                // An option list from the constructor takes priority over EditorArgs.Args, and
                // arguments held by Interops take priority over the process arguments. Parse
                // returns the input files.
                IList<CliOption> options = _editorArgs ?? EditorArgs.Args;
                string[] inputFile = ArgParser.Parse(Interops.InvocationArgs ?? e.Args, options);

                // Configuration receives the whole option list before individual options are read
                // below.
                appConfigurationService.SetFromArgs(options);

                if (options[15].Defined)
                    Interops.SkipMainWindowShow = true;

                // The second argument is true unless option 10 is present.
                ServicesHandler.GetService<IFileDialogService>().SetFixedOutputFolder(options[6].Value,
                                                                                      !options[10].Defined);
                if (options[11].Defined)
                {
                    // Passes the value of option 11 and whether option 12 is present.
                    ServicesHandler.GetService<IModelService>().SetSaveLogFile(options[11].Value, options[12].Defined);
                }

                if (options[13].Defined)
                    Interops.ConnectPipe(options[13].Value);
                // A WebSocket connection is made only when option 14 is present and its value
                // parses as an integer; otherwise nothing is connected and no error is raised.
                if(options[14].Defined &&
                    options[14].ValueAsInt(out int parsedPort))
                    Interops.ConnectWebSocket(parsedPort);

                // Set input file
                if (inputFile.Any())
                {
                    // In single-file mode any files after the first are ignored.
                    if (_isSingleFile)
                        FilePath = inputFile.First();
                    else
                        FilePaths = inputFile;
                }

                if (options[7].Values.Any())
                    FilePathsReadOnly = options[7].Values.ToArray();

                if (options[9].Defined)
                    ServicesHandler.GetService<IMenuService>().LockFileOpen();
            }
            catch (Exception ex)
            {
                // Any exception raised while parsing or applying the options is logged, and
                // Shutdown requests exit code 1. Shutdown does not end this method, so the style
                // setup below still runs.
                logService.LogError(this, ex.ToLogMessageString());
                Shutdown(1);
            }

            SetFontAndIconSizes();
            // Reapplies the sizes whenever display settings change, so a switch into or out of
            // tablet mode takes effect without a restart.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Reports the main window's current visibility to Interops on activation, then follows
            // later changes through IsVisibleChanged.
            if (this.MainWindow != null)
            {
                Interops.UpdatedMainWindowVisibility(this.MainWindow.IsVisible);
                this.MainWindow.IsVisibleChanged += MainWindow_IsVisibleChanged;
            }
        }

        private void MainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The IsVisible property holds a bool, so NewValue can be cast directly.
            Interops.UpdatedMainWindowVisibility((bool)e.NewValue);
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SetFontAndIconSizes();
        }

        /// <summary>
        /// Defaults are font 12, icon scale 1.0 and the palette colour mode. Tablet mode switches
        /// to 18, 1.4 and the canvas mode. For each control type, a new style is based on whatever
        /// style is found for that type, given one setter, and stored under the type key. On a
        /// repeat call the found style is the one stored last time, so the new style is based on it
        /// and overrides its value.
        /// </summary>
        private void SetFontAndIconSizes()
        {
            double fontSize = 12;
            double iconScale = 1.0;
            var colorPickerColorMode = ColorMode.ColorPalette;

            if (DeviceInfo.ShouldEnableTabletMode())
            {
                fontSize = 18;
                iconScale = 1.4;
                colorPickerColorMode = ColorMode.ColorCanvas;

            }

            // TryFindResource returns null when no style exists, and the new style then has no
            // base.
            Style styleControl = new Style(typeof(Control), (Style)TryFindResource(typeof(Control)));
            styleControl.Setters.Add(new Setter(Control.FontSizeProperty, fontSize));
            Application.Current.Resources[typeof(Control)] = styleControl;

            // Knowing the main control (Control) was not enough, as we had to set
            // independently for TextBlock, TextBox, NumericUpDown as these child controls
            // used different inital values. Ideally we would just want to set Control 
            // as the parent and they would use the proper values from Control but this does
            // not happen, so instead applying a font sizex increment to each one in turn.
            // Same principle applies to ListView.

            Style styleTextBlock = new Style(typeof(TextBlock),
                   (Style)TryFindResource(typeof(TextBlock)));
            styleTextBlock.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
            Application.Current.Resources[typeof(TextBlock)] = styleTextBlock;

            Style styleTextBox = new Style(typeof(TextBox),
                   (Style)TryFindResource(typeof(TextBox)));
            styleTextBox.Setters.Add(new Setter(Control.FontSizeProperty, fontSize));
            Application.Current.Resources[typeof(TextBox)] = styleTextBox;

            Style styleNumericUpDown = new Style(typeof(NumericUpDown),
                   (Style)TryFindResource(typeof(NumericUpDown)));
            styleNumericUpDown.Setters.Add(new Setter(Control.FontSizeProperty, fontSize));
            // Adding InputScopeNameValue.Number scope because on tablet the "-" was not available on the MahApps.Metro.NumericUpDown
            // (The "-" was replaced on the virtual keyboard with a jump to secondary keyboard layout, which is missing a ",")
            styleNumericUpDown.Setters.Add(new Setter { Property = FrameworkElement.InputScopeProperty, Value = new InputScope { Names = { new InputScopeName { NameValue = InputScopeNameValue.Number } } } });
            Application.Current.Resources[typeof(NumericUpDown)] = styleNumericUpDown;

            Style styleListView = new Style(typeof(ListView),
                   (Style)TryFindResource(typeof(ListView)));
            styleListView.Setters.Add(new Setter(ListView.FontSizeProperty, fontSize));
            Application.Current.Resources[typeof(ListView)] = styleListView;

            Style styleIconScale = new Style(typeof(IconBase),
                   (Style)TryFindResource(typeof(IconBase)));
            styleIconScale.Setters.Add(new Setter(IconBase.IconScaleProperty, iconScale));
            Application.Current.Resources[typeof(IconBase)] = styleIconScale;

            Style stylecolorPickerColorMode = new Style(typeof(ColorPicker),
                  (Style)TryFindResource(typeof(ColorPicker)));
            stylecolorPickerColorMode.Setters.Add(new Setter(ColorPicker.ColorModeProperty, colorPickerColorMode));
            // Width and height are fixed at 36 in both modes.
            stylecolorPickerColorMode.Setters.Add(new Setter(ColorPicker.WidthProperty, 36.0));
            stylecolorPickerColorMode.Setters.Add(new Setter(ColorPicker.HeightProperty, 36.0));

            Application.Current.Resources[typeof(ColorPicker)] = stylecolorPickerColorMode;
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs
          e)
        {
            // Handled is left unset, so after the error is logged WPF still treats the exception
            // as unhandled.
            logService.LogError(sender, e.Exception.ToLogMessageString());
        }

        #endregion
    }
}
