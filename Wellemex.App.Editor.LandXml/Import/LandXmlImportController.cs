/*
 * Reads a LandXml file, converts its entities into separate files and loads them into the model.
 * GetLandXmlContent lists the entities as LandXmlItem objects, optionally filtered by type. Import
 * handles a single match directly or shows ImportLandXmlDialog to pick one among several.
 * ImportItemCollection opens one deserializer, asks for a save path where an item has none,
 * converts the item and hands the result to the model service, with both services resolved
 * statically and shared by all instances.
 */
using Wellemex.App.Editor.LandXml;
using Wellemex.App.Editor.Contracts;
using Wellemex.Wrappers.Formats.LandXml;
using DynamicData;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Splat;
using System;
using Wellemex.App.Translations;

namespace Wellemex.App.Editor.LandXml.Import
{
    public class LandXmlImportController
    {
        static readonly IFileDialogService fileDialogService;
        static readonly IModelService modelService;

        private string _landXmlFile;

        /// <summary>
        /// Runs on first use of the class, so both services must be registered with Splat's locator
        /// before then.
        /// </summary>
        static LandXmlImportController()
        {
            fileDialogService = Locator.Current.GetService<IFileDialogService>();
            modelService = Locator.Current.GetService<IModelService>();
        }


        public LandXmlImportController(string landXmlFile)
        {
            _landXmlFile = landXmlFile;
        }


        private IEnumerable<LandXmlItem> GetLandXmlContent(LAND_XML_TYPES targetType = LAND_XML_TYPES.All)
        {
            // A null or empty path throws, and so does a file with no entities, after the
            // deserializer is disposed.
            if (string.IsNullOrEmpty(_landXmlFile))
                throw new ArgumentNullException(nameof(_landXmlFile));

            var deserializer = new LandXmlDeserializer(_landXmlFile);

            var locators = deserializer.FindEntities();
            var list = new List<LandXmlItem>();
            
            if(locators != null && locators.Any())
               list.AddRange(locators.Select((XmlItemLocator locator) => new LandXmlItem(locator) { IsActive = false}));
            else
            {
                deserializer.Dispose();
                deserializer = null;
                throw new InvalidOperationException(TranslationSource.Instance["FileHasNoImportElements"]);
            }

            deserializer.Dispose();
            deserializer = null;

            // The filter is lazy over the built list. For example, a target of VerticalAlignment
            // keeps only items whose entity is Profile.
            if(targetType != LAND_XML_TYPES.All)
                return list.Where(item => item.Locator.Entity == LandXmlTypes.TranslateEnum(targetType));

            return list;
        }

        /// <summary>
        /// Import all LandXml content.
        /// </summary>
        public bool Import()
        {
            return Import(LAND_XML_TYPES.All);
        }

        /// <summary>
        /// Import LandXml content of the given type.
        /// Shows a dialog in case that there is more than one entity to import.
        /// </summary>
        public bool Import(LAND_XML_TYPES targetType)
        {
            var items = GetLandXmlContent(targetType);

            // A type filter that matches nothing throws here, even if the file holds other
            // entities.
            if (items.Any())
            {
                if (items.Count() == 1)
                    return ImportItems(items.First());
                else
                {
                    var vm = new LandXmlImportViewModel();
                    vm.LandXmlFile = _landXmlFile;
                    vm.XmlItemsSource.AddRange(items);

                    var dlg = new ImportLandXmlDialog() { DataContext = vm };
                    if (dlg.ShowDialog().Value)
                        return ImportItemCollection(items.Where(item => item.IsActive));
                }
            }
            else
                throw new InvalidOperationException(TranslationSource.Instance["FileHasNoImportElements"]);

            return false;
        }

        private bool ImportItems(params LandXmlItem[] items)
        {
            return ImportItemCollection(items);
        }

        private bool ImportItemCollection(IEnumerable<LandXmlItem> items)
        {
            var deserializer = new LandXmlDeserializer(_landXmlFile);
            var ret = false;

            foreach (var item in items)
            {
                ret = ImportItem(deserializer, item);
                if (ret == false)
                    break;

                // A false from ImportModelFile does not stop the loop, so the return value is the
                // result of the last step run. An empty sequence returns false.
                ret = modelService.ImportModelFile(_landXmlFile, item.Output);
            }

            deserializer.Dispose();
            deserializer = null;

            return ret;
        }

        private bool ImportItem(LandXmlDeserializer deserializer, LandXmlItem item)
        {
            var finalSavePath = string.IsNullOrEmpty(item.Output) 
                ? fileDialogService.SaveFileDialogSync(item.Name, item.Extension) 
                : item.Output;

            if (string.IsNullOrEmpty(finalSavePath))
                return false;

            // Stored so ImportModelFile afterwards reads the chosen path, and a later call for the
            // same item skips the dialog.
            item.Output = finalSavePath;

            return item.Import(deserializer, finalSavePath);
        }
    }
}
