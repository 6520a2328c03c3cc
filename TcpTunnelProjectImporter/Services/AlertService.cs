/*
 * Shows modal message boxes with an OK button, using a translated caption and an icon picked from
 * the alert level. Info, Warning and Error all go through Alert, which gets the caption and the
 * icon from two switches. Any level other than WARNING or ERROR falls back to the info caption and
 * the asterisk icon.
 */
using System.Windows;

using TcpTunnelManager.Translations;

namespace TcpTunnelProjectImporter.Services
{

    static class AlertService
    {

        public enum AlertLevel
        {
            INFO,
            WARNING,
            ERROR
        }

        public static void Info (string message)
        {
            Alert(AlertLevel.INFO, message);
        }

        public static void Warning (string message)
        {
            Alert(AlertLevel.WARNING, message);
        }

        public static void Error (string message)
        {
            Alert(AlertLevel.ERROR, message);
        }

        public static void Alert (AlertLevel level, string message)
        {
            // MessageBox.Show is modal, so the caller waits until the user closes the box.
            MessageBox.Show(message, CaptionFromLevel(level), MessageBoxButton.OK, ImageFromLevel(level));
        }

        private static string CaptionFromLevel (AlertLevel level)
        {
            // Captions come from the translation table, so they follow the current language.
            switch (level)
            {
                case AlertLevel.WARNING:
                    return TranslationSource.Instance["Warning"];
                case AlertLevel.ERROR:
                    return TranslationSource.Instance["Error"];
                default:
                    return TranslationSource.Instance["Info"];
            }
        }

        private static MessageBoxImage ImageFromLevel (AlertLevel level)
        {
            switch (level)
            {
                case AlertLevel.WARNING:
                    return MessageBoxImage.Exclamation;
                case AlertLevel.ERROR:
                    // Hand is the stop-sign icon that WPF uses for errors.
                    return MessageBoxImage.Hand;
                default:
                    return MessageBoxImage.Asterisk;
            }
        }

    }

}
