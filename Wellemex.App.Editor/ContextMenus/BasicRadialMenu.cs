/*
 * Builds the radial menu for a selected entity from index editing, vertex removal and vertex
 * insertion, each built with forRadialMenu set. BuildMenu is virtual, so derived menus can replace
 * this list.
 */
using Wellemex.App.Editor.Models.Cad;
using Wellemex.App.Editor.Cad;
using System.Collections.Generic;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Cad;
using System.Windows.Controls;
using Wellemex.App.Translations;

namespace Wellemex.App.Editor.ContextMenus
{
    public class BasicRadialMenu : ICanvasInteractionMenuBuilder
    {
        public virtual IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            var items = new List<CommandItem>();
            items.Add(EditionMenuItems.EditIndex(args, forRadialMenu: true));
            // Profile index editing is offered only for interactable entities that use horizontal
            // insertion, and it sits between the index and vertex items.
            if (args.SelectedEntity is CadInteractableEntity entity && entity.UsesHorizontalInsertion)
            {
                items.Add(EditionMenuItems.EditProfileIndex(args, forRadialMenu: true));
            }
            items.Add(EditionMenuItems.RemoveVertex(args, forRadialMenu: true));
            items.Add(EditionMenuItems.InsertVertex(args, forRadialMenu: true));
            return items;
        }
        
    }
}
