/*
 * Declares the application settings an editor reads and changes: theme and accent, language, CAD
 * drawing options and the parsed command-line options. The drawing options are line width,
 * vertical factor, the cursor, hot spot, selection and entity reference colours, and marks scale.
 * Values are read through plain properties and changed through Change methods. DynamicPoints is a
 * Subject, so it can be both subscribed to and pushed to.
 */
using Wellemex.App.Editor.Contracts.Requests;
using Wellemex.App.Editor.Contracts.Responses;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Wpf.Controls;
using Wellemex.Wrappers.Formats;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Wellemex.App.Editor.Contracts
{
    public interface IAppConfigurationService
    {
        /// <summary>
        /// Holds the same CliOption list type that SetFromArgs takes.
        /// </summary>
        IList<CliOption> InvokationArgs { get; }

        IList<string> AvailableThemes { get; }
        IList<string> AvailableAccents { get; }
        string CurrentTheme { get; }
        string CurrentAccent { get; }

        double CurrentVerticalFactor { get; }
        double CurrentLineWidth { get; }

        string CadCursorColor { get; }
        string CadHotSpotsColor { get; }
        string CadSelectionColor { get; }
        string CadEntityRefColor { get; }
        double CadMarksScale { get; }

        IList<string> AvailableLanguages { get; }
        string CurrentLanguage { get; }

        Subject<bool> DynamicPoints { get; }
        
        void SetExeFolder(string folder);
        void SetFromArgs(IList<CliOption> options);
        void ChangeThemeAndAccent(string theme = "", string color = "");
        /// <summary>
        /// Both defaults are float literals widened to a double value of 0.0.
        /// </summary>
        void ChangeCadOptions(double lineWidth = 0.0f, double verticalFactor = 0.0f);
        void ChangeLanguage(string language);
        void ChangeClearColor(Color color);
        void ChangeCadCursorColor(System.Windows.Media.Color color);
        void ChangeCadHotSpotsColor(System.Windows.Media.Color color);
        void ChangeCadSelectionColor(System.Windows.Media.Color color);
        void ChangeCadEntityRefColor(System.Windows.Media.Color color);
        void ChangeCadMarksScale(double scale);
        bool GetDynamicPoints();
        void ChangeDynamicPoints();
        void Save();
        void Cancel();
    }
}
