// Stand-in for ThemeManager, Accent and AppTheme of the MahApps.Metro package (not served). Themes (BaseLight,
// BaseDark) and accents (Orange, and those added with AddAccent) are resource dictionaries; ChangeAppStyle puts
// the chosen ones in the application's merged dictionaries in place of the ones there before.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Packaging;
using System.Linq;
using System.Windows;

namespace MahApps.Metro
{
    /// <summary>A named resource dictionary, loaded the first time it is used.</summary>
    public abstract class ThemeDictionary
    {
        ResourceDictionary resources;

        protected ThemeDictionary(string name, Uri resourceAddress)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            ResourceAddress = resourceAddress ?? throw new ArgumentNullException(nameof(resourceAddress));
        }

        public string Name { get; }

        public Uri ResourceAddress { get; }

        public ResourceDictionary Resources => resources ?? (resources = new ResourceDictionary { Source = ResourceAddress });
    }

    /// <summary>An accent: the AccentColor and AccentColorBrush keys.</summary>
    public class Accent : ThemeDictionary
    {
        public Accent(string name, Uri resourceAddress) : base(name, resourceAddress)
        {
        }
    }

    /// <summary>A theme: the background and text brushes (WindowBackgroundBrush, BlackBrush...).</summary>
    public class AppTheme : ThemeDictionary
    {
        public AppTheme(string name, Uri resourceAddress) : base(name, resourceAddress)
        {
        }
    }

    public static class ThemeManager
    {
        static readonly List<Accent> accents = new List<Accent>();
        static readonly List<AppTheme> appThemes = new List<AppTheme>();

        static ThemeManager()
        {
            // Makes sure the pack:// scheme is known before the URIs below are built.
            _ = PackUriHelper.UriSchemePack;
            foreach (var name in new[] { "BaseLight", "BaseDark" })
                appThemes.Add(new AppTheme(name, new Uri($"pack://application:,,,/MahApps.Metro;component/Styles/Themes/{name}.xaml")));
            AddAccent("Orange", new Uri("pack://application:,,,/MahApps.Metro;component/Styles/Accents/Orange.xaml"));
        }

        public static IEnumerable<Accent> Accents => accents;

        public static IEnumerable<AppTheme> AppThemes => appThemes;

        /// <summary>Adds an accent from a resource dictionary; false if one of that name exists already.</summary>
        public static bool AddAccent(string name, Uri resourceAddress)
        {
            if (GetAccent(name) != null)
                return false;
            accents.Add(new Accent(name, resourceAddress));
            return true;
        }

        /// <summary>The accent of that name, or null.</summary>
        public static Accent GetAccent(string accentName) =>
            accents.FirstOrDefault(a => string.Equals(a.Name, accentName, StringComparison.OrdinalIgnoreCase));

        /// <summary>The theme of that name, or null.</summary>
        public static AppTheme GetAppTheme(string appThemeName) =>
            appThemes.FirstOrDefault(t => string.Equals(t.Name, appThemeName, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Puts the accent and the theme in the application's resources, in place of the accent and theme there
        /// before. A null accent or theme leaves that part as it is.
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            if (app == null)
                throw new ArgumentNullException(nameof(app));
            if (newTheme != null)
                Replace(app.Resources.MergedDictionaries, appThemes, newTheme);
            if (newAccent != null)
                Replace(app.Resources.MergedDictionaries, accents, newAccent);
        }

        static void Replace(Collection<ResourceDictionary> merged, IEnumerable<ThemeDictionary> kind, ThemeDictionary chosen)
        {
            var addresses = kind.Select(d => d.ResourceAddress).ToList();
            for (int i = merged.Count - 1; i >= 0; i--)
            {
                if (merged[i].Source != null && addresses.Contains(merged[i].Source))
                    merged.RemoveAt(i);
            }
            merged.Add(chosen.Resources);
        }
    }
}
