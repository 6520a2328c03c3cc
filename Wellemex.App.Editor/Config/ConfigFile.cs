/*
 * Saves and loads four display preferences as key=value lines in a text file, holding them in
 * public string fields between calls. Both methods catch every exception and report only success
 * or failure as a bool.
 */
using System;
using System.IO;

namespace Wellemex.App.Editor.Config
{
    public class ConfigFile
    {
        /// <summary>
        /// Keys are lowercase because reading lowercases each key before matching it against these
        /// constants.
        /// </summary>
        public const string ThemeKey = "theme";
        public const string AccentKey = "accent";
        public const string LanguageKey = "language";
        public const string ClearColorKey = "background";

        public string ThemeValue;
        public string AccentValue;
        public string LanguageValue;
        public string ClearColorValue;

        /// <summary>
        /// File.Create replaces any existing file, and a null field is written with an empty value,
        /// e.g. "theme=".
        /// </summary>
        public bool WriteConfigFile(string path)
        {
            try
            {
                using (FileStream fs = File.Create(path))
                {
                    using (var writer = new StreamWriter(fs))
                    {
                        writer.WriteLine(ThemeKey + "=" + ThemeValue);
                        writer.WriteLine(AccentKey + "=" + AccentValue);
                        writer.WriteLine(LanguageKey + "=" + LanguageValue);
                        writer.WriteLine(ClearColorKey + "=" + ClearColorValue);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fields are overwritten only for keys found, so values set before the call survive when
        /// the file omits them; unknown keys are ignored.
        /// </summary>
        public bool ReadConfigFile(string path)
        {
            try
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        while (!reader.EndOfStream)
                        {
                            var line = reader.ReadLine();

                            if (!string.IsNullOrEmpty(line))
                            {
                                // Only the text between the first and second '=' becomes the
                                // value, trimmed: "Theme = Dark" gives key "theme" and value
                                // "Dark".
                                var splitted = line.Split('=');

                                // Lines without any '=' are skipped.
                                if (splitted.Length >= 2)
                                {
                                    var splittedVal = splitted[1].Trim();
                                    switch (splitted[0].Trim().ToLower())
                                    {
                                        case ThemeKey:
                                            ThemeValue = splittedVal;
                                            break;

                                        case AccentKey:
                                            AccentValue = splittedVal;
                                            break;

                                        case LanguageKey:
                                            LanguageValue = splittedVal;
                                            break;

                                        case ClearColorKey:
                                            ClearColorValue = splittedVal;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch
            {
                // A missing file or read error returns false, possibly after some fields were
                // already assigned from earlier lines.
                return false;
            }
        }
    }
}
