/*
 * Shows an open-file dialog filtered to LandXml files and returns the chosen path, using a file
 * dialog service resolved once from Splat's locator.
 */
using Wellemex.App.Editor.Contracts;
using Wellemex.Wrappers.Formats.LandXml;
using Splat;


namespace Wellemex.App.Editor.LandXml
{
    public static class LandXmlHelpers
    {
        static readonly IFileDialogService fileDialogService;

        static LandXmlHelpers()
        {
            fileDialogService = Locator.Current.GetService<IFileDialogService>();
        }

        public static string RequestFile()
        {
            return fileDialogService.OpenFileDialogSync(LandXmlTypes.LandXmlFileDescriptor);
        }
    }
}
