/*
 * Loads and saves language, theme, accent and viewer background colour as values under a registry
 * key named after the calling application. Reading also decides what a later Save may write: for
 * apps other than the editors one, only settings that already existed. Language is stored as its
 * enum number and mapped to culture names through a static table.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.ComponentModel;

namespace Wellemex.App.Editor.Config
{
    /// <summary>
    /// Preferences under HKCU\Software\Wellemex\&lt;AppName&gt;\Config\General.
    /// </summary>
    public class RegistryConfig
    {
        /// <summary>
        /// Only these five languages are known; Undefined has no entry, so lookups for it fail.
        /// </summary>
        private static Dictionary<int, string> LanguageCultures = new Dictionary<int, string>
        {
            { (int)LANGUAGE.Spanish, "Spanish" },
            { (int)LANGUAGE.English, "English" },
            { (int)LANGUAGE.Portuguese, "Portuguese" },
            { (int)LANGUAGE.Hungarian, "Hungarian" },
            { (int)LANGUAGE.French, "French" }
        };

        /// <summary>
        /// These numbers are what the registry stores and are not contiguous, so values are checked
        /// against the table rather than by range.
        /// </summary>
        public enum LANGUAGE : int
        {
            Undefined = -1,
            Spanish = 0,
            English = 1,
            Portuguese = 3,
            Hungarian = 8,
            French = 10
        }

        public LANGUAGE Language { get; set; }
        public string Theme { get; set; }
        public string Accent { get; set; }
        public int? ClearColorARGB { get; set; }

        private string AppName = "WpfEditors";
        private bool ShouldSaveThemeColor = true;
        private bool ShouldSaveAccentColor = true;
        private bool ShouldSaveClearColor = true;
        private const string EDITORS_APP_NAME = "WpfEditors";

        /// <summary>
        /// A null or empty caller keeps the default app name, which is also the only name that
        /// writes the language.
        /// </summary>
        public RegistryConfig(string caller = null)
        {
            if (!string.IsNullOrEmpty(caller)) AppName = caller;
        }

        public static string LanguageToCultureString(RegistryConfig.LANGUAGE lang)
        {
            var idx = (int)lang;
            if (lang == LANGUAGE.Undefined || !LanguageCultures.ContainsKey(idx)) return null;

            return LanguageCultures[idx];
        }

        /// <summary>
        /// Matching is exact and case-sensitive; an unmatched name such as "english" returns
        /// Undefined (-1).
        /// </summary>
        public static LANGUAGE CultureStringToLanguageEnum(string cultureName)
        {
            int lang = -1;

            foreach (var pair in LanguageCultures)
            {
                if (pair.Value == cultureName)
                {
                    lang = pair.Key;
                    break;
                }
            }

            return (LANGUAGE)lang;
        }

        public bool Load()
        {
            return ReadFromRegistry();
        }

        public void Save()
        {
            WriteToRegistry();
        }

        private bool ReadFromRegistry()
        {
            string[] rutaRegistro = new string[4] { "Wellemex", AppName, "Config", "General" };

            RegistryKey regSoftware = Registry.CurrentUser.OpenSubKey("Software", false);

            RegistryKey regKey = null;

            // Each level is opened writable from its parent and the parent closed; the walk
            // returns false at the first missing level, leaving all properties unchanged.
            foreach (var item in rutaRegistro)
            {
                regKey = regSoftware.OpenSubKey(item, true);
                regSoftware.Close();
                if (regKey == null)
                {
                    return false;
                }

                regSoftware = regKey;
            }

            // A missing or unknown language number, e.g. -1 or 2, falls back to English.
            var langIndex = (int)regKey.GetValue("Idioma", -1);
            if (!LanguageCultures.ContainsKey(langIndex)) Language = LANGUAGE.English;
            else Language = (LANGUAGE)langIndex;

            Theme = (string)regKey.GetValue("Tema", null);
            Accent = (string)regKey.GetValue("Acento", null);
            ClearColorARGB = (int?)regKey.GetValue("ColorFondoVisor", null);

            // For other apps a setting absent at load time stays unwritten on Save; before any
            // Load all three flags are true.
            if (AppName != EDITORS_APP_NAME)
            {
                ShouldSaveClearColor = ClearColorARGB != null;
                ShouldSaveThemeColor = Theme != null;
                ShouldSaveAccentColor = Accent != null;
            }

            regKey.Close();

            return true;
        }

        private void WriteToRegistry()
        {
            string[] rutaRegistro = new string[4] { "Wellemex", AppName, "Config", "General" };

            RegistryKey regSoftware = Registry.CurrentUser.OpenSubKey("Software", true);

            // Missing levels are created as the path is walked, so Save also works when no key
            // exists yet.
            foreach (var item in rutaRegistro)
            {
                RegistryKey regKey = regSoftware.OpenSubKey(item, true);

                if (regKey == null)
                {
                    regSoftware = regSoftware.CreateSubKey(item, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                else
                {
                    regSoftware = regKey;
                }
            }

            if (AppName == EDITORS_APP_NAME)
            {
                int lang = (int)Language;
                regSoftware.SetValue("Idioma", lang);
            }

            if (ShouldSaveThemeColor)
            {
                // A null theme or accent is written as the defaults BaseDark and Orange.
                regSoftware.SetValue("Tema", Theme ?? "BaseDark");
            }

            if (ShouldSaveAccentColor)
            {
                regSoftware.SetValue("Acento", Accent ?? "Orange");
            }

            // The background colour is written only when a value is set.
            if (ClearColorARGB != null && ShouldSaveClearColor)
            {
                regSoftware.SetValue("ColorFondoVisor", ClearColorARGB != null ? ClearColorARGB.Value : 267386880);
            }

            regSoftware.Close();
        }
    }
}
