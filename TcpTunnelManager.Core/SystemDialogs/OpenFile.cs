/*
 * Opens a modal system picker and hands back the chosen path; files use the WPF dialog, folders
 * the Windows Forms one, which is disposed once it closes.
 */
using System.Windows.Forms;

namespace TcpTunnelManager.Core.SystemDialogs
{
    /// <summary>
    /// The system's file and folder pickers; each returns null when cancelled.
    /// </summary>
    public static class OpenFile
    {
        public static string GetFilename(string filter)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = filter, CheckFileExists = true };
            // ShowDialog returns a nullable bool, so comparing with true counts a null result as
            // cancelled too.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public static string GetFolder()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
