/*
 * Builds the zoom context menu: step in, step out, fit to extents and zoom to a window.
 * ZoomMenuAsContainer nests these under one accent-coloured magnifier entry, built the same way as
 * RefEntityMenuAsContainer.
 */
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Cad;
using System.Collections.Generic;
using System.Reactive;

namespace Wellemex.App.Editor.ContextMenus
{
    public class ZoomMenu : ICanvasInteractionMenuBuilder
    {
        public IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            var contextMenu = new List<CommandItem>();
            // IsRepeatable is set on all four items.
            contextMenu.Add(new CommandItem
            {
                IsRepeatable = true,
                Action = () =>
                {
                    // A factor of 0.85 is the zoom-in step, and the canvas is redrawn right after
                    // so the new scale shows.
                    args.Canvas.CADDisplay.zoom(0.85);
                    args.Canvas.ForceRedisplay(false);
                },
                Description = Translations.TranslationSource.Instance["ZoomIn"],
                Image = new Icons.SceneZoomIn
                {
                    IconSize = 16
                }
            });
            contextMenu.Add(new CommandItem
            {
                IsRepeatable = true,
                Action = () =>
                {
                    // The reciprocal undoes one zoom-in: 0.85 × (1/0.85) = 1, so in then out
                    // returns to the previous scale.
                    args.Canvas.CADDisplay.zoom(1.0 / 0.85);
                    args.Canvas.ForceRedisplay(false);
                },
                Description = Translations.TranslationSource.Instance["ZoomOut"],
                Image = new Icons.SceneZoomOut
                {
                    IconSize = 16
                }
            });
            contextMenu.Add(new CommandItem
            {
                IsRepeatable = true,
                Action = () =>
                {
                    // A positive SelectedHandler fits to that entity; zero or less uses the
                    // overload without an argument.
                    if (args.SelectedHandler > 0)
                        args.Canvas.CADControl.comandoZoomExtension(args.SelectedHandler);
                    else
                        args.Canvas.CADControl.comandoZoomExtension();
                },
                Description = Translations.TranslationSource.Instance["ZoomFit"],
                Image = new Icons.SceneZoomExtension
                {
                    IconSize = 16
                }
            });
            contextMenu.Add(new CommandItem
            {
                IsRepeatable = true,
                Action = () =>
                {
                    args.Canvas.CADControl.comandoZoomVentana();
                },
                Description = Translations.TranslationSource.Instance["ZoomWindow"],
                Image = new Icons.SceneZoomWindow
                {
                    IconSize = 16
                }
            });

            return contextMenu;
        }
    }

    public class ZoomMenuAsContainer : MenuContainer
    {
        /// <summary>
        /// The root item comes from a factory, so a fresh item and icon are built on each request.
        /// </summary>
        public ZoomMenuAsContainer() : base(() => RootItem, new ZoomMenu())
        {
        }

        private static object RootItemImage
        {
            get
            {
                var image = new Icons.Magnifier
                {
                    IconSize = 16
                };
                // The icon colour references the AccentColorBrush resource instead of holding a
                // fixed colour.
                image.SetResourceReference(Icons.IconBase.ColorProperty, "AccentColorBrush");
                return image;
            }
        }

        /// <summary>
        /// Each access builds a new root item with the translated "Zoom" description.
        /// </summary>
        private static CommandItem RootItem => new CommandItem
        {
            Description = Translations.TranslationSource.Instance["Zoom"],
            Image = RootItemImage
        };
    }
}
