using System.Configuration;

namespace Wellemex.App.Editor.Properties
{
    /// <summary>
    /// The editor's user settings; Save writes them to the user's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("BaseDark")]
        public string UserTheme { get => (string)this[nameof(UserTheme)]; set => this[nameof(UserTheme)] = value; }

        [UserScopedSetting, DefaultSettingValue("Orange")]
        public string UserAccent { get => (string)this[nameof(UserAccent)]; set => this[nameof(UserAccent)] = value; }

        [UserScopedSetting, DefaultSettingValue("English")]
        public string UserLanguage { get => (string)this[nameof(UserLanguage)]; set => this[nameof(UserLanguage)] = value; }

        [UserScopedSetting, DefaultSettingValue("1")]
        public double UserLineWidth { get => (double)this[nameof(UserLineWidth)]; set => this[nameof(UserLineWidth)] = value; }

        [UserScopedSetting, DefaultSettingValue("1")]
        public double UserVerticalFactor { get => (double)this[nameof(UserVerticalFactor)]; set => this[nameof(UserVerticalFactor)] = value; }

        [UserScopedSetting, DefaultSettingValue("1")]
        public double CadMarksScale { get => (double)this[nameof(CadMarksScale)]; set => this[nameof(CadMarksScale)] = value; }

        [UserScopedSetting, DefaultSettingValue("3")]
        public double PointSize { get => (double)this[nameof(PointSize)]; set => this[nameof(PointSize)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UserDynamicPoints { get => (bool)this[nameof(UserDynamicPoints)]; set => this[nameof(UserDynamicPoints)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CadHighlightCoordsVisible { get => (bool)this[nameof(CadHighlightCoordsVisible)]; set => this[nameof(CadHighlightCoordsVisible)] = value; }

        [UserScopedSetting, DefaultSettingValue("#FFFFFFFF")]
        public string CadCursorColor { get => (string)this[nameof(CadCursorColor)]; set => this[nameof(CadCursorColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("#FF00FFFF")]
        public string CadHotSpotsColor { get => (string)this[nameof(CadHotSpotsColor)]; set => this[nameof(CadHotSpotsColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("#FFFFFF00")]
        public string CadSelectionColor { get => (string)this[nameof(CadSelectionColor)]; set => this[nameof(CadSelectionColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("#FF00FF00")]
        public string CadEntityRefColor { get => (string)this[nameof(CadEntityRefColor)]; set => this[nameof(CadEntityRefColor)] = value; }

        [UserScopedSetting, DefaultSettingValue("#FF1E1E1E")]
        public string ClearColor { get => (string)this[nameof(ClearColor)]; set => this[nameof(ClearColor)] = value; }
    }
}
