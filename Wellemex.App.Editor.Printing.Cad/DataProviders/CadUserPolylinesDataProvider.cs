/*
 * Prints the user's CAD polylines into a printable document. Print collects the polylines on the
 * current layers and creates one printable layer per CAD layer name, coloured from the resolved
 * CAD layer. It then adds each polyline to its layer as a flat coordinate array built by
 * ConvertPolyline.
 */
using System.Linq;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.Printing.Document;
using Wellemex.App.Editor.Services;

namespace Wellemex.App.Editor.Printing.Cad.DataProviders
{
    /// <summary>
    /// Simple data provider for CAD user polylines
    /// </summary>
    public class CadUserPolylinesDataProvider : IEditorPrinterDataProvider
    {
        /// <summary>
        /// Returns null when there is no canvas or the polyline's layer cannot be resolved; Print
        /// then skips that polyline.
        /// </summary>
        public static IPrintableLayer CreatePolylineLayer(IPrintableDocument document, Models.Cad.CadPolyline pol)
        {
            var cadSvc = ServicesHandler.GetService<ICadService>();
            Wellemex.Cad.CADLayer resolved = null;
            var canvas = cadSvc.GetCurrentCanvas();
            if (canvas != null)
                resolved = pol.Layer?.Resolve(canvas);
            if (resolved == null)
                return null;
            return document.CreateLayer(resolved.LayerColor, (float)resolved.LineWidth, 1.0f);
        }

        /// <summary>
        /// Interleaves the vertices as x0, y0, x1, y1 and so on. For example, three vertices give
        /// six values, and no vertices give an empty array.
        /// </summary>
        public static double[] ConvertPolyline(Models.Cad.CadPolyline pol)
        {
            double[] res = new double[pol.Vertices.Count * 2];
            for (int i = 0; i < pol.Vertices.Count; ++i)
            {
                res[i * 2] = pol.Vertices[i].X;
                res[i * 2 + 1] = pol.Vertices[i].Y;
            }
            return res;
        }

        public void Print(PrintSettings settings, int page, IPrintableDocument document)
        {
            var cadSvc = ServicesHandler.GetService<ICadService>();
            var userLayers = cadSvc.GetCurrentLayersSync()?.ToArray();
            if (userLayers == null || !userLayers.Any())
                return;
            var userPolylines = userLayers.SelectMany(l => cadSvc.Entity.GetEntitiesOnLayer(l.Name).OfType<Models.Cad.CadPolyline>()).ToArray();
            if (!userPolylines.Any())
                return;

            var layersDic = new System.Collections.Generic.Dictionary<string, IPrintableLayer>();
            foreach (var polyline in userPolylines)
            {
                // Polylines on the same layer name share the first printable layer created; an
                // unresolved layer is retried on each polyline.
                if (!layersDic.TryGetValue(polyline.Layer.Name, out var editorLayer))
                {
                    editorLayer = CreatePolylineLayer(document, polyline);
                    if (editorLayer == null)
                        continue;
                    layersDic[polyline.Layer.Name] = editorLayer;
                }

                var coordinates = ConvertPolyline(polyline);
                editorLayer.AddPolyline(coordinates);
            }

        }
    }

}
