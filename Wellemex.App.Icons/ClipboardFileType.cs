/*
 * Icon control that adds one string dependency property, FileExtension, on top of IconBase, keyed
 * to its own default style.
 */
using System.Windows;

namespace Wellemex.App.Icons
{
    public class ClipboardFileType : IconBase
    {
        /// <summary>
        /// Defaults to "JPEG" when unset; being a dependency property, a template or binding can
        /// read and change it.
        /// </summary>
        public static readonly DependencyProperty FileExtensionProperty = DependencyProperty.Register("FileExtension", typeof(string), typeof(ClipboardFileType),new PropertyMetadata("JPEG"));

        static ClipboardFileType()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClipboardFileType), new FrameworkPropertyMetadata(typeof(ClipboardFileType)));
        }

        public string FileExtension
        {
            get
            {
                return (string)GetValue(FileExtensionProperty);
            }

            set
            {
                SetValue(FileExtensionProperty, value);
            }
        }
    }
}
