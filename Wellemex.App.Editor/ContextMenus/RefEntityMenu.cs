/*
 * Builds the entity-snap context menu: four toggles for point mask, final, middle and nearest
 * points, a separator, then a master switch, all acting on the canvas's EntityRef. Each icon's
 * opacity shows the setting at build time, full when on and a quarter when off.
 * RefEntityMenuAsContainer nests these items under one accent-coloured root entry.
 */
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Cad;
using System.Collections.Generic;
using System.Windows;

namespace Wellemex.App.Editor.ContextMenus
{
    public class RefEntityMenu : ICanvasInteractionMenuBuilder
    {
        public IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            var contextMenu = new List<CommandItem>();

            // Each toggle reads EntityRef when clicked, so it flips the current state, while its
            // icon's opacity stays fixed at what was true when the list was built.
            contextMenu.Add(new CommandItem
            {
                Action = () => args.Canvas.EntityRef.PointMask = !args.Canvas.EntityRef.PointMask,
                Description = Translations.TranslationSource.Instance["RefPointMask"],
                Image = new Icons.Cad.RefPointMask
                {
                    IconSize = 16,
                    Opacity = args.Canvas.EntityRef.PointMask ? 1 : .25,
                }
            });
            contextMenu.Add(new CommandItem
            {
                Action = () => args.Canvas.EntityRef.FinalPoint = !args.Canvas.EntityRef.FinalPoint,
                Description = Translations.TranslationSource.Instance["RefFinalPoint"],
                Image = new Icons.Cad.RefFinalPoint
                {
                    IconSize = 16,
                    Opacity = args.Canvas.EntityRef.FinalPoint ? 1 : .25,
                }
            });
            contextMenu.Add(new CommandItem
            {
                Action = () => args.Canvas.EntityRef.MiddlePoint = !args.Canvas.EntityRef.MiddlePoint,
                Description = Translations.TranslationSource.Instance["RefMiddlePoint"],
                Image = new Icons.Cad.RefMiddlePoint
                {
                    IconSize = 16,
                    Opacity = args.Canvas.EntityRef.MiddlePoint ? 1 : .25,
                }
            });
            contextMenu.Add(new CommandItem
            {
                Action = () => args.Canvas.EntityRef.NearestPoint = !args.Canvas.EntityRef.NearestPoint,
                Description = Translations.TranslationSource.Instance["RefNearestPoint"],
                Image = new Icons.Cad.RefNearestPoint
                {
                    IconSize = 16,
                    Opacity = args.Canvas.EntityRef.NearestPoint ? 1 : .25,
                }
            });

            contextMenu.Add(Separator.Get());

            // The last item calls Switch on EntityRef, its icon dimmed to a quarter when Enabled
            // is false.
            contextMenu.Add(new CommandItem
            {
                Action = () => args.Canvas.EntityRef.Switch(),
                Description = Translations.TranslationSource.Instance["EnableEntityRef"],
                Image = new Icons.Cad.RefEnabled
                {
                    IconSize = 16,
                    Opacity = args.Canvas.EntityRef.Enabled ? 1 : .25,
                }
            });

            return contextMenu;
        }
    }

    public class RefEntityMenuAsContainer : MenuContainer
    {
        /// <summary>
        /// The root item is passed as a factory, so each request builds a new CommandItem with a
        /// new icon.
        /// </summary>
        public RefEntityMenuAsContainer() : base(() => RootItem, new RefEntityMenu())
        {
        }

        private static object RootItemImage
        {
            get
            {
                var image = new Icons.Snap
                {
                    IconSize = 16
                };
                // A resource reference rather than a copied colour, so the icon follows whatever
                // AccentColorBrush resolves to.
                image.SetResourceReference(Icons.IconBase.ColorProperty, "AccentColorBrush");
                return image;
            }
        }

        /// <summary>
        /// Expression-bodied, so every access creates a new item whose description is translated at
        /// that moment.
        /// </summary>
        private static CommandItem RootItem => new CommandItem
        {
            Description = Translations.TranslationSource.Instance["EntityRef"],
            Image = RootItemImage
        };
    }
}
