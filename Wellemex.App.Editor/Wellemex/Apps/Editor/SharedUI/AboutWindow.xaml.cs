/*
 * About dialog that shows the calling assembly's version and opens clicked hyperlinks in an
 * external process. The version text is built once in the constructor. TypeEditor is a string
 * dependency property with no default value that can be bound from XAML.
 */
using MahApps.Metro.Controls;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;

namespace Wellemex.Apps.Editor.SharedUI
{
    public partial class AboutWindow : MetroWindow
    {
        public static readonly DependencyProperty TypeEditorProperty = DependencyProperty.Register(
            "TypeEditor", typeof(string), typeof(AboutWindow), new PropertyMetadata(default(string)));

        public AboutWindow()
        {
            InitializeComponent();

            // Get Assembly version
            Version version = System.Reflection.Assembly.GetCallingAssembly().GetName().Version;
            VersionText.Text = $"{version.Major}.{version.Minor}.{version.Build} {(version.Revision > 0 ? "(Rev. " + version.Revision + ")" : "")}";
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts a process on the link's absolute URI, so the shell's default handler opens
            // it.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops WPF from also navigating inside the window.
            e.Handled = true;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public string TypeEditor
        {
            get { return (string) GetValue(TypeEditorProperty); }
            set { SetValue(TypeEditorProperty, value); }
        }
    }
}
