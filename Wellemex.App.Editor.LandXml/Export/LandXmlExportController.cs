/*
 * Writes LandXml items into one file. A single item is serialized straight away, while several are
 * first listed in ExportLandXmlDialog so the user can choose among them. All items go through one
 * LandXmlSerializer bound to the target path, and the file is saved only when every chosen export
 * succeeded.
 */
using Wellemex.Wrappers.Formats.LandXml;
using Wellemex.Apps.Editor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Wellemex.App.Editor.LandXml.Export
{
    public class LandXmlExportController
    {
        string _LandXmlFile;

        public LandXmlExportController(string landXmlFile)
        {
            _LandXmlFile = landXmlFile;
        }

        public bool Export(params LandXmlItem[] xmlItems)
        {
            return ExportItems(xmlItems);
        }

        public bool Export(IEnumerable<LandXmlItem> xmlItems)
        {
            return ExportItems(xmlItems);
        }
        
        private bool ExportItems(IEnumerable<LandXmlItem> xmlItems)
        {
            var serializer = new LandXmlSerializer(_LandXmlFile);
            var confirmed = false;

            if (xmlItems.Any())
            {
                // A lone item is exported whether or not IsActive is set, and no dialog is shown.
                if (xmlItems.Count() == 1)
                    confirmed = xmlItems.First().Export(serializer);
                else
                {
                    var vm = new LandXmlExportViewModel();
                    foreach (var xmlItem in xmlItems)
                        vm.EntitiesToExport.Add(xmlItem);

                    var dlg = new ExportLandXmlDialog() { DataContext = vm };
                    // With no row ticked there is nothing to export, and nothing is saved.
                    confirmed = dlg.ShowDialog().Value && xmlItems.Any(i => i.IsActive);

                    // Stops at the first failed export. With three items, two of them active,
                    // where the first active one fails, confirmed turns false, the loop breaks and
                    // Save is never called.
                    foreach (var xmlItem in xmlItems)
                    {
                        if (!confirmed)
                            break;

                        if (xmlItem.IsActive)
                            confirmed = xmlItem.Export(serializer);
                    }
                }
            }

            if (confirmed)
                confirmed = serializer.Save();

            // Reached on every path that doesn't throw, including an empty list, which returns
            // false.
            serializer.Dispose();
            serializer = null;

            return confirmed;
        }
    }
}
