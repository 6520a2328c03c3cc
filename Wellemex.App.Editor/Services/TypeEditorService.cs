/*
 * Keeps the editor type chosen at start-up and derives three things from it: the translated open
 * and save file filters, whether the editor takes a single file, and the help page to open.
 * RegisterType stores the type, resets SingleFile and builds the filters. It then subscribes to
 * the translation source, so every property change there rebuilds the filters in the new language.
 * ShowEditorHelp combines three lookups (language folder, root page and per-type folder) into a
 * help address. It logs a warning when no address exists or it cannot be opened.
 */
using Wellemex.App.Editor.Contracts;
using System.ComponentModel;
using System.Diagnostics;

namespace Wellemex.App.Editor.Services
{
    /// <summary>
    /// Holds no state beyond these four properties, all written only inside this class.
    /// </summary>
    public class TypeEditorService : ITypeEditorService
    {
        /// <summary>
        /// Read by RegisterFileDescriptors and the help lookups; set only by RegisterType.
        /// </summary>
        public TypeEditor TypeEditor { get; private set; }
        /// <summary>
        /// True only for the three BIM editor types.
        /// </summary>
        public bool SingleFile { get; private set; }
        /// <summary>
        /// Null until a matching case of RegisterFileDescriptors runs; each rebuild assigns new
        /// arrays rather than editing the old ones.
        /// </summary>
        public FileDescriptor[] FileDescriptors { get; private set; }
        public FileDescriptor[] FileSaveDescriptors { get; private set; }

        /// <summary>
        /// Each call replaces the type and rebuilds the filters at once, before any language
        /// change.
        /// </summary>
        public void RegisterType(TypeEditor typeEditor)
        {
            TypeEditor = typeEditor;
            // Reset here because RegisterFileDescriptors only ever sets it to true, so a switch
            // from a BIM type back to another type would otherwise keep true.
            SingleFile = false;
            RegisterFileDescriptors();
            // The handler of an earlier call is removed first, so one language change rebuilds
            // the descriptors once.
            Wellemex.App.Translations.TranslationSource.Instance.PropertyChanged -= LanguageChanged;
            Wellemex.App.Translations.TranslationSource.Instance.PropertyChanged += LanguageChanged;
        }

        /// <summary>
        /// Runs on any PropertyChanged from the translation source, whatever the property name, so
        /// each such event rebuilds both arrays with fresh translations.
        /// </summary>
        private void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            RegisterFileDescriptors();
        }

        /// <summary>
        /// Picks the filter set by TypeEditor; a type with no case leaves the previous arrays and
        /// SingleFile untouched. Called outside RegisterType, it never clears SingleFile.
        /// </summary>
        public void RegisterFileDescriptors()
        {
            switch(TypeEditor)
            {
                // The profile editor opens profiles and profile point clouds and saves as profile
                // or vertical alignment.
                case TypeEditor.LONGITUDINAL_PROFILE:
                    FileDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["Profile"], Extensions = FileExtension.Profile},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["PointsProfile"], Extensions = FileExtension.ProfileCloud},
                    };
                    FileSaveDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["Profile"], Extensions = FileExtension.Profile},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveVerticalAlignment"], Extensions = FileExtension.VerticalAlignment},
                    };
                    break;
                // The standalone profile editor only opens and saves the profile format.
                case TypeEditor.LONGITUDINAL_PROFILE_STANDALONE:
                    FileDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["Profile"], Extensions = FileExtension.Profile},
                    };
                    FileSaveDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["Profile"], Extensions = FileExtension.Profile},
                    };
                    break;
                // Opens all three cross-section formats and the cross-section cloud, but saves
                // only the plain and skewed ones; the first three entries share one translated
                // description.
                case TypeEditor.CROSS_SECTION:
                    FileDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["CrossSection"], Extensions = FileExtension.CrossSection},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["CrossSection"], Extensions = FileExtension.SkewedCrossSection},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["CrossSection"], Extensions = FileExtension.BinaryCrossSection},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["PointsCrossSection"], Extensions = FileExtension.CrossSectionCloud},
                    };
                    FileSaveDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveCrossSection"], Extensions = FileExtension.CrossSection},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveCrossSection"], Extensions = FileExtension.SkewedCrossSection},
                    };
                    break;
                // The BIM cases set SingleFile and mix translated descriptions with fixed ones,
                // LandXml and SbgGeo, that do not change with the language; SbgGeo can be opened
                // but not saved.
                case TypeEditor.BIM_HORIZONTAL_ALIGMENT:
                    SingleFile = true;
                    FileDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["HorizontalAlignment"], Extensions = FileExtension.HorizontalAlignment},
                        new FileDescriptor(){Description = "LandXml", Extensions = FileExtension.LandXml},
                        new FileDescriptor(){Description = "SbgGeo", Extensions = FileExtension.SbgGeoAlignment},
                    };
                    FileSaveDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveHorizontalAlignment"], Extensions = FileExtension.HorizontalAlignment},
                        new FileDescriptor(){Description = "LandXml", Extensions = FileExtension.LandXml},
                    };
                    break;
                // Also opens the profile format, besides its own format, LandXml and SbgGeo.
                case TypeEditor.BIM_VERTICAL_ALIGMENT:
                    SingleFile = true;
                    FileDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["VerticalAlignment"], Extensions = FileExtension.VerticalAlignment},
                        new FileDescriptor(){Description = "LandXml", Extensions = FileExtension.LandXml},
                        new FileDescriptor(){Description = "SbgGeo", Extensions = FileExtension.SbgGeoAlignment},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["Profile"], Extensions = FileExtension.Profile},
                    };
                    FileSaveDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveVerticalAlignment"], Extensions = FileExtension.VerticalAlignment},
                        new FileDescriptor(){Description = "LandXml", Extensions = FileExtension.LandXml}
                    };
                    break;
                // Opens its own format and horizontal alignments but saves only its own.
                case TypeEditor.BIM_SUPERELEVATION:
                    SingleFile = true;
                    FileDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SuperElevation"], Extensions = FileExtension.SuperElevation},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["HorizontalAlignment"], Extensions = FileExtension.HorizontalAlignment}
                    };
                    FileSaveDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SuperElevation"], Extensions = FileExtension.SuperElevation}
                    };
                    break;
                case TypeEditor.SECTION_CLOUD:
                    // Opens the profile point cloud format only.
                    FileDescriptors = new FileDescriptor[] { new FileDescriptor(){ Description = App.Translations.TranslationSource.Instance["PointsProfile"], Extensions = FileExtension.ProfileCloud } };
                    // An empty array, not null, so callers can iterate it and find nothing to
                    // save.
                    FileSaveDescriptors = new FileDescriptor[] { };
                    break;
                // Opens skewed and binary cross-sections and saves as skewed, plain or the .pun
                // format.
                case TypeEditor.POINTS:
                    FileDescriptors = new FileDescriptor[]
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["CrossSection"], Extensions = FileExtension.SkewedCrossSection},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["CrossSection"], Extensions = FileExtension.BinaryCrossSection},
                    };
                    FileSaveDescriptors = new FileDescriptor[] 
                    {
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveCrossSection"], Extensions = FileExtension.SkewedCrossSection},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveCrossSection"], Extensions = FileExtension.CrossSection},
                        new FileDescriptor(){Description = App.Translations.TranslationSource.Instance["SaveCrossSection"], Extensions = FileExtension.Pun},
                    };
                    break;
            }
        }

        /// <summary>
        /// Builds the help address from the UI culture's two-letter code and opens it with
        /// Process.Start; both a missing address and a failed start end in the same HelpMissing
        /// warning, shown as an alert.
        /// </summary>
        public void ShowEditorHelp()
        {
            // A two-letter code such as es or en; any code other than es falls back to English
            // pages below.
            var lang = Wellemex.App.Translations.TranslationSource.Instance.CurrentCulture.TwoLetterISOLanguageName;
            var path = GetEditorHelpPath(lang);
            if (path != null)
            {
                try
                {
                    Process.Start(path);
                }
                catch
                {
                    ServicesHandler.GetService<ILogService>().LogWarning(this, App.Translations.TranslationSource.Instance["HelpMissing"], asAlert: true);
                }
            }
            else
            {
                ServicesHandler.GetService<ILogService>().LogWarning(this, App.Translations.TranslationSource.Instance["HelpMissing"], asAlert: true);
            }
        }

        /// <summary>
        /// Example: a CROSS_SECTION editor with culture fr gets root page introduction.htm,
        /// language folder en and type folder CrossSections, placed into the editor help template.
        /// POINTS skips the type folder and uses its own template, so it always gets an address.
        /// </summary>
        private string GetEditorHelpPath(string lang)
        {
            var rootPage = GetEditorHelpRootPage(lang);
            if (TypeEditor == TypeEditor.POINTS)
            {
                return $"https://docs.example/Products/TcpTunnel/Editor/Transversales/{GetLangHelpFolder(lang)}/{rootPage}";
            }
            var folder = GetEditorHelpFolder(lang);
            // A null folder, given for the standalone profile, the section cloud and any unlisted
            // type, yields no address and so the warning in ShowEditorHelp.
            if (string.IsNullOrEmpty(folder))
            {
                return null;
            }
            return $"https://docs.example/Products/TcpEditor/Help/{GetLangHelpFolder(lang)}/{folder}/{rootPage}";
        }

        /// <summary>
        /// Only es keeps its own folder; every other culture maps to en.
        /// </summary>
        private string GetLangHelpFolder(string culture)
        {
            switch(culture)
            {
                case "es":
                    return "es";
                default:
                    return "en";
            }
        }

        /// <summary>
        /// The Spanish root page has a different file name; all other languages share the English
        /// one.
        /// </summary>
        private string GetEditorHelpRootPage(string lang)
        {
            switch (lang)
            {
                case "es":
                    return "introduccion.htm";
                default:
                    return "introduction.htm";
            }
        }

        /// <summary>
        /// Picks the per-type folder, whose name differs between Spanish and English; a null result
        /// means no help address is built.
        /// </summary>
        private string GetEditorHelpFolder(string lang)
        {
            switch (TypeEditor)
            {
                case TypeEditor.LONGITUDINAL_PROFILE:
                    switch (lang)
                    {
                        case "es":
                            return "Longitudinal";
                        default:
                            return "Profile";
                    }
                case TypeEditor.LONGITUDINAL_PROFILE_STANDALONE:
                    return null;
                case TypeEditor.CROSS_SECTION:
                    switch (lang)
                    {
                        case "es":
                            return "Transversal";
                        default:
                            return "CrossSections";
                    }
                case TypeEditor.BIM_HORIZONTAL_ALIGMENT:
                    switch (lang)
                    {
                        case "es":
                            return "Ejes";
                        default:
                            return "Alignment";
                    }
                case TypeEditor.BIM_VERTICAL_ALIGMENT:
                    switch (lang)
                    {
                        case "es":
                            return "Rasante";
                        default:
                            return "VerticalAlignment";
                    }
                case TypeEditor.BIM_SUPERELEVATION:
                    switch (lang)
                    {
                        case "es":
                            return "Peralte";
                        default:
                            return "Superelevation";
                    }
                case TypeEditor.SECTION_CLOUD:
                default:
                    return null;
            }
        }
    }
}
