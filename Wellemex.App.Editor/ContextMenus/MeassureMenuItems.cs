/*
 * Creates menu items for measuring on the canvas, deleting one measure and removing all measures.
 * A Measure item runs a repeated distance command and adds each result as a CadMeasure on a shared
 * measure layer. RemoveMeasures drops that layer as a whole by name, while DeleteMeasure removes
 * only the selected entity.
 */
using System;
using System.Collections.Generic;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.App.Editor.Models.Cad;
using Wellemex.Cad;
using Wellemex.App.Translations;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace Wellemex.App.Editor.ContextMenus
{
    public static class MeassureMenuItems
    {
        /// <summary>
        /// showXY selects the mode passed to comandoDistancia as well as the label suffix and the
        /// icon.
        /// </summary>
        public static CommandItem Measure(CanvasInteractionArgs args, bool showXY)
        {
            var item = new CommandItem()
            {
                Action = () =>
                {
                    double x1 = 0d, y1 = 0d, z1 = 0d, x2 = 0d, y2 = 0d, z2 = 0d, d = 0d, a = 0d;
                    // Loops while comandoDistancia returns true, adding one measure per pass; the
                    // ref variables carry each result out of the call.
                    while (args.Canvas.CADControl.comandoDistancia(ref x1, ref y1, ref z1, ref x2, ref y2, ref z2, ref d, ref a, showXY))
                    {
                        var scale = args.Canvas.CADCRS.Scale;
                        var measure = new CadMeasure();
                        // Converts from canvas coordinates by dividing by the CRS scale on each
                        // axis, so x1 of 200 with scale X of 2 gives 100. The z values are not
                        // stored.
                        measure.Set(x1 / scale.X, y1 / scale.Y, x2 / scale.X, y2 / scale.Y, showXY);
                        var layer = args.Canvas.GetLayer(Constants.MeasureLayerName);
                        // The layer is created lazily on the first measure, locked against
                        // renaming and coloured white, and later measures reuse it.
                        if (layer == null)
                        {
                            layer = args.Canvas.NewLayer(Constants.MeasureLayerName);
                            layer.CanBeRenamed = false;
                            layer.LayerColor = Brushes.White.Color;
                        }
                        measure.Layer = layer.Reference;
                        args.Canvas.Entities.Add(measure);
                    }
                },
                IsRepeatable = true
            };
            item.Description = TranslationSource.Instance[nameof(TranslationResources.Measure)] + (showXY ? " (XY)" : "");
            item.Image = !showXY 
                ? new Icons.MeasureBasic() { IconSize = 16d } as Icons.IconBase 
                : new Icons.CarpenterSquare() { IconSize = 16d };
            return item;
        }

        public static CommandItem RemoveMeasures(CanvasInteractionArgs args)
        {
            var item = new CommandItem()
            {
                Action = () =>
                {
                    args.Canvas.RemoveLayer(Constants.MeasureLayerName);
                },
                IsRepeatable = true
            };
            item.Description = TranslationSource.Instance[nameof(TranslationResources.RemoveMeasures)];
            // The icon overlays a small red "X" in the top-right corner on a dark red measure
            // icon.
            item.Image = new Grid()
            {
                Children =
                {
                    new TextBlock()
                    {
                        Text = "X",
                        FontSize = 8d,
                        Foreground = Brushes.Red,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Right
                    },
                    new Icons.MeasureBasic()
                    {
                        IconSize = 16d,
                        Color = Brushes.DarkRed
                    }
                }
            };
            return item;
        }

        public static CommandItem DeleteMeasure(CanvasInteractionArgs args)
        {
            var item = new CommandItem()
            {
                Action = () =>
                {
                    // Removes whatever args.SelectedEntity holds when the action runs;
                    // MeassureMenu offers this item only when that entity is a CadMeasure.
                    args.Canvas.Entities.Remove(args.SelectedEntity);
                },
                IsRepeatable = true
            };
            item.Description = TranslationSource.Instance[nameof(TranslationResources.RemoveMeassure)];
            item.Image = new Icons.MeasureBasic() { IconSize = 16d };
            return item;
        }
    }
}
