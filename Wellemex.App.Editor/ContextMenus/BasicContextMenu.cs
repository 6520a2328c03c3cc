/*
 * Builds the canvas context menu from registered sub-builders, then appends an erase item. The
 * constructor registers four builders. Two of them are paired with lambdas over the canvas's
 * InInteractiveCommand flag, so the command-input entries and the measuring entries are tied to
 * opposite states. BuildMenu adds EraseEntities after whatever the base produces.
 */
using Wellemex.App.Editor.Models.Cad;
using System.Linq;
using System.Collections.Generic;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Cad;
using System.Windows.Controls;
using Wellemex.App.Translations;

namespace Wellemex.App.Editor.ContextMenus
{
    public class BasicContextMenu: CanvasInteractionMenu
    {
        public BasicContextMenu()
        {
            RegisterMenu(new InCommandMenu(), (args) => { return args.Canvas.InInteractiveCommand; });
            RegisterMenu(new RefEntityMenuAsContainer());
            RegisterMenu(new ZoomMenuAsContainer());
            RegisterMenu(new MeassureMenu(), (args) => { return !args.Canvas.InInteractiveCommand; });
        }

        public override IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            // The result is materialised to a list so the erase item can be appended, which keeps
            // it always last.
            var items = base.BuildMenu(args).ToList();
            items.Add(EditionMenuItems.EraseEntities(args));
            return items;
        }

        protected class MeassureMenu : ICanvasInteractionMenuBuilder
        {
            public IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
            {
                var menu = new List<CommandItem>();
                menu.Add(MeassureMenuItems.Measure(args, false));
                menu.Add(MeassureMenuItems.Measure(args, true));
                // Both Measure items are always offered. Delete and remove-all appear only once
                // the canvas holds at least one CadMeasure, and the single delete also needs a
                // CadMeasure to be selected.
                if (args.Canvas.Entities.Any(e => e is CadMeasure))
                {
                    if (args.SelectedEntity is CadMeasure)
                    {
                        menu.Add(MeassureMenuItems.DeleteMeasure(args));
                    }
                    menu.Add(MeassureMenuItems.RemoveMeasures(args));
                }
                return menu;
            }
        }
    }
}
