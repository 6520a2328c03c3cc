/*
 * Keeps the editor's user preferences (theme, accent, language, CAD line options, CAD colors,
 * marks scale, dynamic points, clear color) and applies them to the running UI, the translation
 * culture and the CAD canvas. It stores them in application settings and, once loaded, in a
 * registry config as well. The constructor reads settings, watches for canvas changes and then
 * loads the registry config, whose values may override the settings. SetFromArgs can then switch
 * to a per-app registry key, or apply a config file and command-line options, and ends with Save.
 * Theme and accent changes take effect at once, but only Save makes them the point that Cancel
 * returns to.
 */
using Wellemex.App.Editor;
using Wellemex.App.Editor.Config;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Extensions;
using Wellemex.App.Translations;
using Wellemex.Cad;
using MahApps.Metro;
using Splat;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Media;


namespace Wellemex.Apps.Editor.Services
{
    public class AppConfigurationService : IAppConfigurationService
    {
        private readonly ITypeEditorService typeEditorService;
        /// <summary>
        /// Stays empty until SetExeFolder is called, so SetCadLanguage then builds a relative path
        /// such as "es\cad.msg".
        /// </summary>
        private string ExeFolder = "";
        /// <summary>
        /// Null until the constructor's SetFromRegistry returns; while null, every change method
        /// skips its registry write.
        /// </summary>
        private RegistryConfig registryConfig;

        //Cad
        private bool _dynamicPoints { get; set; }
        public string CurrentTheme { get; private set; }
        public string CurrentAccent { get; private set; }
        public double CurrentVerticalFactor { get; private set; }
        public double CurrentLineWidth { get; private set; }
        public string CadCursorColor { get; private set; }
        public string CadHotSpotsColor { get; private set; }
        public string CadSelectionColor { get; private set; }
        public string CadEntityRefColor { get; private set; }
        public double CadMarksScale { get; private set; }
        /// <summary>
        /// A Subject does not replay, so subscribers receive only toggles made after they
        /// subscribe; GetDynamicPoints gives the current value.
        /// </summary>
        public Subject<bool> DynamicPoints { get; }
        //Args
        public IList<CliOption> InvokationArgs { get; private set; }
        //Lists
        public IList<string> AvailableThemes => ThemeManager.AppThemes.Select(x => x.Name).OrderBy(x => x).ToList();
        public IList<string> AvailableAccents => ThemeManager.Accents.Select(c => c.Name).OrderBy(x => x).ToList();
        public IList<string> AvailableLanguages { get; }
        public string CurrentLanguage { get; private set; }
        //Internal
        private string _previousTheme = "";
        private string _previousAccent = "";
        private string _previousLanguage = "";

        private ICadCanvas _Canvas { get; set; }

        public AppConfigurationService()
        {
            DynamicPoints = new Subject<bool>();

            // The chained assignment sets both the live value and the restore point from the same
            // setting.
            CurrentTheme = _previousTheme = Wellemex.App.Editor.Properties.Settings.Default.UserTheme;
            CurrentAccent = _previousAccent = Wellemex.App.Editor.Properties.Settings.Default.UserAccent;
            _previousLanguage = App.Editor.Properties.Settings.Default.UserLanguage;
            // Runs while registryConfig, _Canvas and typeEditorService are still null, so only the
            // translation culture and the settings are updated.
            ChangeLanguage(_previousLanguage);
            CurrentLineWidth = App.Editor.Properties.Settings.Default.UserLineWidth;
            CurrentVerticalFactor = App.Editor.Properties.Settings.Default.UserVerticalFactor;
            _dynamicPoints = App.Editor.Properties.Settings.Default.UserDynamicPoints;
            // Emitted inside the constructor, before any caller can have subscribed.
            DynamicPoints.OnNext(_dynamicPoints);

            CadCursorColor = App.Editor.Properties.Settings.Default.CadCursorColor;
            CadHotSpotsColor = App.Editor.Properties.Settings.Default.CadHotSpotsColor;
            CadSelectionColor = App.Editor.Properties.Settings.Default.CadSelectionColor;
            CadEntityRefColor = App.Editor.Properties.Settings.Default.CadEntityRefColor;
            CadMarksScale = App.Editor.Properties.Settings.Default.CadMarksScale;

            // Each time a different canvas instance arrives, the current language is applied again
            // so that the new canvas loads its message file.
            Locator.Current.GetService<ICadService>().Canvas.Current.Subscribe(x =>
            {
                if (_Canvas != x)
                {
                    _Canvas = x;
                    ChangeLanguage(CurrentLanguage);
                }
            });
            registryConfig = SetFromRegistry();
            // Assigned last, so ChangeLanguage calls made earlier in the constructor skip
            // RegisterFileDescriptors.
            typeEditorService = Locator.Current.GetService<ITypeEditorService>();
        }

        public void SetExeFolder(string folder)
        {
            ExeFolder = folder;
        }

        /// <summary>
        /// Values are applied in order, each keeping the others current: a theme keeps the current
        /// accent, then an accent keeps the theme just set. The clear color string is stored in
        /// settings as given.
        /// </summary>
        private void SetFromConfigFile(ConfigFile config)
        {
            if (config.ThemeValue != null)
                ChangeThemeAndAccent(config.ThemeValue, CurrentAccent);
            if (config.AccentValue != null)
                ChangeThemeAndAccent(CurrentTheme, config.AccentValue);
            if (config.LanguageValue != null)
                ChangeLanguage(config.LanguageValue);
            if (config.ClearColorValue != null)
            {
                App.Editor.Properties.Settings.Default.ClearColor = config.ClearColorValue;
                App.Editor.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Values present in the registry win over the current ones, and missing ones are filled
        /// from current state before saving. For example, a null Theme keeps CurrentTheme and
        /// writes it back. With a clear color in the registry, it is copied into settings; without
        /// one, the settings color is stored in the registry as ARGB.
        /// </summary>
        private RegistryConfig SetFromRegistry(string app = null)
        {
            // The config in use is let go first, so the values applied below are not written
            // into its key.
            registryConfig = null;
            var config = new RegistryConfig(app);
            // Only a named app falls back to the default key. If the default key fails to load,
            // that unloaded config is still used and saved.
            if (!config.Load())
            {
                if (app != null)
                {
                    config = new RegistryConfig();
                    config.Load();
                }
            }
            ChangeThemeAndAccent(config.Theme ?? CurrentTheme, config.Accent ?? CurrentAccent);
            config.Theme = CurrentTheme;
            config.Accent = CurrentAccent;
            // A null culture string keeps the current language.
            ChangeLanguage(RegistryConfig.LanguageToCultureString(config.Language) ?? CurrentLanguage);
            config.Language = RegistryConfig.CultureStringToLanguageEnum(CurrentLanguage);
            if (config.ClearColorARGB != null)
            {
                // The nullable ARGB value is known to be set here, so the cast cannot fail.
                var color = ((int)config.ClearColorARGB).FromARGB();
                App.Editor.Properties.Settings.Default.ClearColor = color.ToString();
                App.Editor.Properties.Settings.Default.Save();
            }
            else
            {
                var color = App.Editor.Properties.Settings.Default.ClearColor.ToColor();
                config.ClearColorARGB = color.ToARGB();
            }
            config.Save();
            return config;
        }

        /// <summary>
        /// Matches two-letter codes case-insensitively, for example "ES" gives "Spanish"; any other
        /// code gives "English". Callers pass only non-null values.
        /// </summary>
        private static string ConvertArgLangToConfigLang(string argLang)
        {
            switch (argLang.ToLower())
            {
                case "es":
                    return "Spanish";
                case "en":
                    return "English";
                case "pt":
                    return "Portuguese";
                case "fr":
                    return "French";
                case "hu":
                    return "Hungarian";
                default:
                    return "English";
            }
        }

        /// <summary>
        /// Options are indexed by CliOp values, so the list needs an entry at each of those
        /// positions. An App option takes precedence and skips the config file and all other
        /// options. Otherwise the config file is applied first and individual options then override
        /// it. The final Save makes the result the new restore point.
        /// </summary>
        public void SetFromArgs(IList<CliOption> options)
        {
            InvokationArgs = options;
            if (options[(int)CliOp.App].Value != null)
                registryConfig = SetFromRegistry(options[(int)CliOp.App].Value);
            else
            {
                if (options[(int)CliOp.Config].Value != null)
                {
                    var config = new ConfigFile();
                    if (config.ReadConfigFile(options[(int)CliOp.Config].Value))
                        SetFromConfigFile(config);
                }
                if (options[(int)CliOp.Theme].Value != null)
                    ChangeThemeAndAccent(options[(int)CliOp.Theme].Value, CurrentAccent);
                if (options[(int)CliOp.Accent].Value != null)
                    ChangeThemeAndAccent(CurrentTheme, options[(int)CliOp.Accent].Value);
                if (options[(int)CliOp.Language].Value != null)
                {
                    var language = ConvertArgLangToConfigLang(options[(int)CliOp.Language].Value);
                    ChangeLanguage(language);
                }
                if (options[(int)CliOp.ClearColor].Value != null)
                {
                    App.Editor.Properties.Settings.Default.ClearColor = options[(int)CliOp.ClearColor].Value;
                    App.Editor.Properties.Settings.Default.Save();
                }
            }
            Save();
        }

        /// <summary>
        /// Applies the style at once and mirrors it to the registry if one is loaded. UserTheme,
        /// UserAccent and the restore point change only in Save.
        /// </summary>
        public void ChangeThemeAndAccent(string theme, string color)
        {
            CurrentTheme = theme;
            CurrentAccent = color;
            SetAppConfiguration();
            if (registryConfig != null)
            {
                registryConfig.Theme = theme;
                registryConfig.Accent = color;
                registryConfig.Save();
            }
        }

        /// <summary>
        /// A value of zero or less leaves that option unchanged, so
        /// ChangeCadOptions(verticalFactor: 1.5) keeps the line width. The Save at the end also
        /// commits any pending theme and accent.
        /// </summary>
        public void ChangeCadOptions(double lineWidth = 0, double verticalFactor = 0)
        {
            if (lineWidth > 0)
                App.Editor.Properties.Settings.Default.UserLineWidth = CurrentLineWidth = lineWidth;
            if (verticalFactor> 0)
                App.Editor.Properties.Settings.Default.UserVerticalFactor = CurrentVerticalFactor = verticalFactor;
            Save();
        }

        /// <summary>
        /// Unknown names, including culture codes, map to "en".
        /// </summary>
        private string LanguageCulture(string language)
        {
            switch (language)
            {
                case "English":
                    return "en";
                case "Spanish":
                    return "es";
                case "Portuguese":
                    return "pt";
                case "French":
                    return "fr";
                case "Hungarian":
                    return "hu";
                default:
                    return "en";
            }
        }

        /// <summary>
        /// Unknown names map to English.
        /// </summary>
        private RegistryConfig.LANGUAGE RegistryEncodedLanguage(string language)
        {
            switch (language)
            {
                case "English":
                    return RegistryConfig.LANGUAGE.English;
                case "Spanish":
                    return RegistryConfig.LANGUAGE.Spanish;
                case "Portuguese":
                    return RegistryConfig.LANGUAGE.Portuguese;
                case "French":
                    return RegistryConfig.LANGUAGE.French;
                case "Hungarian":
                    return RegistryConfig.LANGUAGE.Hungarian;
                default:
                    return RegistryConfig.LANGUAGE.English;
            }
        }

        /// <summary>
        /// CurrentLanguage keeps the raw name even when it is unknown, while the culture falls back
        /// to "en". The steps run in order: translations, settings, registry, canvas message file,
        /// then file descriptors are registered again in the new language.
        /// </summary>
        public void ChangeLanguage(string language)
        {
            CurrentLanguage = language;
            var culture = LanguageCulture(CurrentLanguage);
            TranslationSource.Instance.CurrentCulture = new System.Globalization.CultureInfo(culture);
            App.Editor.Properties.Settings.Default.UserLanguage = language;
            App.Editor.Properties.Settings.Default.Save();
            //Registry
            if (registryConfig != null)
            {
                registryConfig.Language = RegistryEncodedLanguage(language);
                registryConfig.Save();
            }
            //Language in canvas
            if (_Canvas != null)
            {
                // A missing or unloadable message file only logs a translated warning; the
                // language change still stands.
                if (!SetCadLanguage(culture))
                    Locator.Current.GetService<ILogService>().LogWarning(this, TranslationSource.Instance["CadMessagesNotFound"], true);
            }
            typeEditorService?.RegisterFileDescriptors();
        }

        /// <summary>
        /// Looks for &lt;ExeFolder&gt;\&lt;culture&gt;\cad.msg and reports false when the file is
        /// absent, or otherwise passes on the canvas load result.
        /// </summary>
        private bool SetCadLanguage(string culture)
        {
            var path = Path.Combine(ExeFolder, culture, "cad.msg");
            if (!File.Exists(path))
                return false;
            return _Canvas.LoadMsgFile(path);
        }

        /// <summary>
        /// The color is kept in settings as its string form and in the registry as an ARGB integer;
        /// no property holds it.
        /// </summary>
        public void ChangeClearColor(Color color)
        {
            App.Editor.Properties.Settings.Default.ClearColor = color.ToString();
            App.Editor.Properties.Settings.Default.Save();
            //Registry
            if (registryConfig != null)
            {
                registryConfig.ClearColorARGB = color.ToARGB();
                registryConfig.Save();
            }
        }

        /// <summary>
        /// This and the following CAD color and scale setters write settings only, not the
        /// registry, and save at once.
        /// </summary>
        public void ChangeCadCursorColor(Color color)
        {
            CadCursorColor = color.ToString();
            App.Editor.Properties.Settings.Default.CadCursorColor = CadCursorColor;
            App.Editor.Properties.Settings.Default.Save();
        }

        public void ChangeCadHotSpotsColor(Color color)
        {
            CadHotSpotsColor = color.ToString();
            App.Editor.Properties.Settings.Default.CadHotSpotsColor = CadHotSpotsColor;
            App.Editor.Properties.Settings.Default.Save();
        }

        public void ChangeCadSelectionColor(Color color)
        {
            CadSelectionColor = color.ToString();
            App.Editor.Properties.Settings.Default.CadSelectionColor = CadSelectionColor;
            App.Editor.Properties.Settings.Default.Save();
        }

        public void ChangeCadEntityRefColor(Color color)
        {
            CadEntityRefColor = color.ToString();
            App.Editor.Properties.Settings.Default.CadEntityRefColor = CadEntityRefColor;
            App.Editor.Properties.Settings.Default.Save();
        }

        public void ChangeCadMarksScale(double scale)
        {
            CadMarksScale = scale;
            App.Editor.Properties.Settings.Default.CadMarksScale = scale;
            App.Editor.Properties.Settings.Default.Save();
        }

        public bool GetDynamicPoints()
        {
            return _dynamicPoints;
        }

        /// <summary>
        /// Flips the flag, persists it, then notifies subscribers with the new value.
        /// </summary>
        public void ChangeDynamicPoints()
        {
            _dynamicPoints = !_dynamicPoints;
            App.Editor.Properties.Settings.Default.UserDynamicPoints = _dynamicPoints;
            App.Editor.Properties.Settings.Default.Save();
            DynamicPoints.OnNext(_dynamicPoints);
        }

        /// <summary>
        /// Commits theme and accent as the Cancel restore point, applies the style again, and
        /// writes settings and then the registry.
        /// </summary>
        public void Save()
        {
            _previousTheme = CurrentTheme;
            _previousAccent = CurrentAccent;
            SetAppConfiguration();
            App.Editor.Properties.Settings.Default.UserTheme = CurrentTheme;
            App.Editor.Properties.Settings.Default.UserAccent = CurrentAccent;
            App.Editor.Properties.Settings.Default.Save();
            //Registry
            registryConfig?.Save();
        }

        /// <summary>
        /// Reverts theme and accent to the last Save or construction, in the registry too, and
        /// reloads the registry values.
        /// </summary>
        public void Cancel()
        {
            ChangeThemeAndAccent(_previousTheme, _previousAccent);
            registryConfig?.Load();
        }

        /// <summary>
        /// Does nothing while either name is empty, as the setting values may be. Otherwise it
        /// looks up the accent and theme by name and applies both to the whole application.
        /// </summary>
        private void SetAppConfiguration()
        {
            if (string.IsNullOrEmpty(CurrentAccent) || string.IsNullOrEmpty(CurrentTheme))
                return;
            ThemeManager.ChangeAppStyle(Application.Current, ThemeManager.GetAccent(CurrentAccent), ThemeManager.GetAppTheme(CurrentTheme));
        }
    }
}
