/*
 * Builds the points-layer context menu: grow or shrink point size by one step within 1 to 10, or
 * hide the layer. Each action looks the layer up by name when it runs, not when the menu is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellemex.Cad;
using Wellemex.Cad.Wpf.Controls;

namespace Wellemex.App.Editor.ContextMenus
{
    public class PointsMenu : ICanvasInteractionMenuBuilder
    {
        public IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            // Items appear in this order: increment, decrement, hide.
            return new List<CommandItem>
            {
                IncrementPoints(args.Canvas),
                DecrementPoints(args.Canvas),
                HidePoints(args.Canvas)
            };
        }

        /// <summary>
        /// Hiding switches the layer's visibility off through the same layer name lookup.
        /// </summary>
        private CommandItem HidePoints(ICadCanvas canvas)
        {
            return new CommandItem
            {
                Action = () => canvas.GetLayer(Constants.PointsLayerName).Visible = false,
                Description = Translations.TranslationSource.Instance["HidePoints"],
                Image = new Icons.Hide { IconSize = 16 }
            };
        }

        private CommandItem IncrementPoints(ICadCanvas canvas)
        {
            return new CommandItem
            {
                Action = () =>
                {
                    var layer = canvas.GetLayer(Constants.PointsLayerName);

                    // Width grows by one up to 10: 9 becomes 10, and at 10 the command does
                    // nothing.
                    if (layer.LineWidth < 10)
                    {
                        layer.LineWidth = Math.Min(layer.LineWidth + 1, 10);
                    }
                },
                Description = Translations.TranslationSource.Instance["PointIncrementSize"],
                Image = new Icons.Cad.IncrementPointSize { IconSize = 16 }
            };
        }

        private CommandItem DecrementPoints(ICadCanvas canvas)
        {
            return new CommandItem
            {
                Action = () =>
                {
                    var layer = canvas.GetLayer(Constants.PointsLayerName);

                    // Width shrinks by one down to 1: 2 becomes 1, and at 1 the command does
                    // nothing.
                    if (layer.LineWidth > 1)
                    {
                        layer.LineWidth = Math.Max(layer.LineWidth - 1, 1);
                    }
                },
                Description = Translations.TranslationSource.Instance["PointDecrementSize"],
                Image = new Icons.Cad.DecrementPointSize { IconSize = 16 }
            };
        }
    }
}
