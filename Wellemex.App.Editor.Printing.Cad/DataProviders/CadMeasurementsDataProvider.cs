/*
 * Prints the CAD measurements found on the user's current layers. Print gathers the measures and
 * makes one printable layer per CAD layer name through CreateMeasurementLayer. It then hands each
 * measure to AddMeasurementToLayer, which uses AddDimensionedLine to draw each segment with its
 * length label.
 */
using System;
using System.Globalization;
using System.Linq;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Models.Cad;
using Wellemex.App.Editor.Printing.Document;
using Wellemex.App.Editor.Services;

namespace Wellemex.App.Editor.Printing.Cad.DataProviders
{
    /// <summary>
    /// Simple data provider for CAD measurements
    /// </summary>
    public class CadMeasurementsDataProvider : IEditorPrinterDataProvider
    {
        /// <summary>
        /// Returns null when there is no current canvas, the measure has no layer, or that layer
        /// does not resolve on the canvas. Otherwise the layer takes the resolved CAD layer's
        /// colour and line width.
        /// </summary>
        public static IPrintableLayer CreateMeasurementLayer(IPrintableDocument document, CadMeasure measure)
        {
            var cadSvc = ServicesHandler.GetService<ICadService>();
            Wellemex.Cad.CADLayer resolved = null;
            var canvas = cadSvc.GetCurrentCanvas();
            if (canvas != null)
                resolved = measure.Layer?.Resolve(canvas);
            if (resolved == null)
                return null;
            return document.CreateLayer(resolved.LayerColor, (float)resolved.LineWidth, 1.0f);
        }

        public static void AddMeasurementToLayer(IPrintableLayer layer, CadMeasure measure)
        {
            AddDimensionedLine(layer, measure.StartX, measure.StartY, measure.EndX, measure.EndY);

            // Both offsets must exceed 1e-5, so a horizontal or vertical measure gets no legs, and
            // the slope below is never divided by zero.
            if (measure.ShowXY && Math.Abs(measure.StartX - measure.EndX) > 1e-5 && Math.Abs(measure.StartY - measure.EndY) > 1e-5)
            {

                // The horizontal leg runs from the start to the corner (EndX, StartY), and the
                // vertical leg runs from that corner to the end.
                AddDimensionedLine(layer, measure.StartX, measure.StartY,
                    measure.EndX, measure.StartY);

                AddDimensionedLine(layer, measure.EndX, measure.StartY,
                    measure.EndX, measure.EndY);

                // Slope in percent: from (0,0) to (4,1) it prints "25.00%".
                var perc = (measure.EndY - measure.StartY) / (measure.EndX - measure.StartX) * 100;
                // Add the percent indicator
                LayerTextHorizontalAlignment halign = measure.EndX > measure.StartX
                    ? LayerTextHorizontalAlignment.Left
                    : LayerTextHorizontalAlignment.Right;

                // The slope text is anchored at the corner. When the end lies right of the start,
                // left alignment pushes the text away from the horizontal leg.
                layer.AddText(measure.EndX, measure.StartY,
                    $"{perc.ToString("F2", CultureInfo.InvariantCulture)}%",
                    halign,
                    LayerTextVerticalAlignment.Bottom,
                    0.0f, 6.0f,
                    false, null);
            }
        }

        /// <summary>
        /// Draws the segment and labels its midpoint with its length. A zero-length segment still
        /// gets the label "0.000".
        /// </summary>
        private static void AddDimensionedLine(IPrintableLayer layer,
            double x0, double y0,
            double x1, double y1)
        {

            layer.AddLine(x0, y0, x1, y1);

            double midX = (x0 + x1) / 2;
            double midY = (y0 + y1) / 2;

            double dx = x1 - x0;
            double dy = y1 - y0;

            // This is the Euclidean length: (0,0) to (3,4) prints "5.000".
            double dimensionValue = Math.Sqrt(dx * dx + dy * dy);

            // An angle in (π/2, 3π/2] is turned by half a circle so the label never reads upside
            // down. For (4,0) to (0,0), Atan2 gives π, which becomes 2π, so the text stays level.
            double angle = Math.Atan2(dy, dx);

            // Normalize to 0-2π
            if (angle < 0) angle += 2 * Math.PI;

            // Keep text upright
            if (angle > Math.PI / 2 && angle <= 3 * Math.PI / 2)
                angle += Math.PI;

            layer.AddText(midX, midY,
                dimensionValue.ToString("F3", CultureInfo.InvariantCulture),
                LayerTextHorizontalAlignment.Center,
                LayerTextVerticalAlignment.Bottom,
                (float)angle, 6.0f,
                false, null);
        }


        public void Print(PrintSettings settings, int page, IPrintableDocument document)
        {
            var cadSvc = ServicesHandler.GetService<ICadService>();
            var userLayers = cadSvc.GetCurrentLayersSync()?.ToArray();
            if (userLayers == null || !userLayers.Any())
                return;
            // Measures from all current layers are collected; the method returns without drawing
            // if there are no layers or no measures.
            var userMeasures = userLayers.SelectMany(l => cadSvc.Entity.GetEntitiesOnLayer(l.Name).OfType<CadMeasure>()).ToArray();
            if (!userMeasures.Any())
                return;

            // The dictionary is keyed by CAD layer name, so measures that share a layer draw into
            // one printable layer created on first use.
            var layersDic = new System.Collections.Generic.Dictionary<string, IPrintableLayer>();
            foreach (var measure in userMeasures)
            {
                if (!layersDic.TryGetValue(measure.Layer.Name, out var editorLayer))
                {
                    editorLayer = CreateMeasurementLayer(document, measure);
                    // A layer that fails to resolve is not cached, so it is tried again for each
                    // later measure on it, and those measures are skipped too.
                    if (editorLayer == null)
                        continue;
                    layersDic[measure.Layer.Name] = editorLayer;
                }

                AddMeasurementToLayer(editorLayer, measure);
            }
        }
    }


}
