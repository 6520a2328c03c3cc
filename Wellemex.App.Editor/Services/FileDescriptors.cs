/*
 * Supplies file-type descriptors, each pairing a description looked up by translation key with a
 * file extension.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Translations;

namespace Wellemex.App.Editor.Services
{
    public static class FileDescriptors
    {
        /// <summary>
        /// Dxf and Jpg are expression-bodied properties, so each access builds a new descriptor and
        /// repeats the translation lookup.
        /// </summary>
        public static FileDescriptor DxfDescriptor => new FileDescriptor {
            Description = TranslationSource.Instance["SaveAsDxf"],
            Extensions = FileExtension.Dxf
        };

        public static FileDescriptor JpgDescriptor => new FileDescriptor {
            Description = TranslationSource.Instance["SaveAsJpg"],
            Extensions = FileExtension.Jpg
        };

        /// <summary>
        /// Pdf, Lns and Trs are fields set once at type initialization, so their description is
        /// looked up only then and every caller shares one instance.
        /// </summary>
        public static FileDescriptor PdfDescriptor = new FileDescriptor {
            Description = TranslationSource.Instance["SaveAsPdf"],
            Extensions = FileExtension.Pdf
        };

        public static FileDescriptor LnsDescriptor = new FileDescriptor {
            Description = TranslationSource.Instance["SaveAsLns"],
            Extensions = FileExtension.Lns
        };

        public static FileDescriptor TrsDescriptor = new FileDescriptor {
            Description = TranslationSource.Instance["SaveAsTrs"],
            Extensions = FileExtension.Trs
        };
    }
}
