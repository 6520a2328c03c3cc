/*
 * Lists the importable geometry kinds and maps some of them to a file descriptor holding a
 * translated description and an extension set, looked up by kind.
 */
using System.Collections.Generic;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Translations;

namespace Wellemex.App.Editor.SbgGeo
{
    public enum SbgGeoTypes
    {
        HorizontalAlignment,
        VerticalAlignment,
        TunnelTemplate
    }

    public static class SbgGeoTypesInfo
    {
        /// <summary>
        /// Only the two alignment kinds have entries; TunnelTemplate has none.
        /// </summary>
        private static readonly Dictionary<SbgGeoTypes, FileDescriptor> _targetExtensions =
            new Dictionary<SbgGeoTypes, FileDescriptor>
            {
                [SbgGeoTypes.HorizontalAlignment] =
                    new FileDescriptor { Description = TranslationSource.Instance["HorizontalAlignment"], Extensions = FileExtension.HorizontalAlignment },
                [SbgGeoTypes.VerticalAlignment] =
                    new FileDescriptor { Description = TranslationSource.Instance["VerticalAlignment"], Extensions = FileExtension.VerticalAlignment },
            };

        public static FileDescriptor TypeTargetFileDescriptor(SbgGeoTypes type)
        {
            FileDescriptor result;
            // On a miss TryGetValue leaves result at null, so TunnelTemplate returns null rather
            // than throwing.
            _targetExtensions.TryGetValue(type, out result);
            return result;
        }
    }
}
