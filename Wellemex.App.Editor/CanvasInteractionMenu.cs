/*
 * Builds context menus for a canvas interaction out of composable builders. CanvasInteractionMenu
 * concatenates the items of each registered builder whose predicate accepts the current
 * CanvasInteractionArgs. MenuContainer wraps another builder's items as children of a single
 * parent item. The same args object is passed down every level, so each builder can check the
 * selected entity, handler and vertex.
 */
using System;
using System.Collections.Generic;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Controls;

namespace Wellemex.App.Editor
{

    public class CanvasInteractionArgs
    {
        public ICadCanvas Canvas{get;}
        public CADEntity SelectedEntity {get;}
        public string SelectedHandlerId{get;}
        public long SelectedHandler{get;}
        public int SelectedVertex{get;}
        public CanvasInteractionArgs(ICadCanvas canvas, CADEntity selectedEntity,string selectedHandlerId,long selectedHandler,int selectedVertex)
        {
            Canvas = canvas;
            SelectedEntity = selectedEntity;
            SelectedHandlerId = selectedHandlerId;
            SelectedHandler= selectedHandler;
            SelectedVertex = selectedVertex;

        }
    }
    public class MenuContainer : ICanvasInteractionMenuBuilder {

        /// <summary>
        /// This factory for the parent item is called on every BuildMenu.
        /// </summary>
        private Func<CommandItem> containerItem;
        private ICanvasInteractionMenuBuilder submenu;

        public MenuContainer( Func<CommandItem> item, ICanvasInteractionMenuBuilder submenuBuilder){
            this.containerItem=item;
            this.submenu=submenuBuilder;
        }

        public IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            var item= this.containerItem();
            // The submenu is built with the same args, so its own predicates see the same
            // selection.
            item.CommandItems=submenu.BuildMenu(args);
            
            return new List<CommandItem>(){item};

        }
    }
    public class CanvasInteractionMenu : ICanvasInteractionMenuBuilder
    {

        private class MenuEntry
        {
            public Predicate<CanvasInteractionArgs> ShowMenu { get; set; }
            public ICanvasInteractionMenuBuilder Builder { get; set; }

            public CommandItem Item { get; set; }
        }

        List<MenuEntry> menus = new List<MenuEntry>();
        /// <summary>
        /// A null showWhen shows the builder's items for every interaction.
        /// </summary>
        public void RegisterMenu(ICanvasInteractionMenuBuilder builder, Predicate<CanvasInteractionArgs> showWhen = null)
        {
            menus.Add(new MenuEntry { ShowMenu = showWhen, Builder = builder });

        }

        public virtual IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            var list = new List<CommandItem>();
            // Items come out in registration order, and a builder registered twice contributes its
            // items twice.
            foreach (var menuEntry in menus)
            {
               
                if(menuEntry.ShowMenu==null || menuEntry.ShowMenu(args) )
                {
                    list.AddRange(menuEntry.Builder.BuildMenu(args));
                }
            }
            return list;
        }
    }
}
