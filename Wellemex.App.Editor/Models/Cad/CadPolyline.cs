using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Wellemex.App.Editor.Cad;
using Wellemex.Cad;

namespace Wellemex.App.Editor.Models.Cad
{
    /// <summary>
    /// A polyline the user draws on the canvas, in world coordinates. The user edits it through the
    /// engine (moving, adding and removing vertices), and it can be sent to another editor.
    /// </summary>
    public class CadPolyline : CADEntity, ICadTransferable
    {
        private const string HandlerId = "POLYLINE";

        public List<TransferableVertex> Vertices { get; } = new List<TransferableVertex>();

        public bool Closed { get; set; }

        /// <summary>
        /// Runs the engine's polyline command on the layer; the points the user clicks become the
        /// vertices of a new polyline, which replaces the engine's own and, with addToCanvas, is
        /// added to the canvas. Null when the user ends without drawing at least two points.
        /// </summary>
        public static CadPolyline DrawNewInCanvas(ICadCanvas canvas, string layerName, bool addToCanvas)
        {
            var picked = new List<TransferableVertex>();
            CadClickEventHandler onClick = (s, e) =>
            {
                if (e.LeftButton == MouseButtonState.Pressed && canvas.CommandLine.AwaitsCoordinates)
                {
                    double x = 0, y = 0, z = 0;
                    int zi = 0;
                    canvas.CADControl.getCursor(ref x, ref y, ref zi);
                    canvas.CADCRS.FromLocalToWorld(ref x, ref y, ref z);
                    picked.Add(new TransferableVertex(x, y));
                }
            };

            canvas.CadClickEvent += onClick;
            bool drawn;
            try
            {
                canvas.CADControl.capaActual(layerName);
                drawn = canvas.CADControl.comandoPolilinea(false, false);
            }
            finally
            {
                canvas.CadClickEvent -= onClick;
            }

            if (!drawn || picked.Count < 2)
            {
                return null;
            }

            canvas.CADControl.borraEntidad(canvas.CADControl.ultimaEntidadCreada());
            var polyline = new CadPolyline { Layer = new CADLayerReference { Name = layerName } };
            polyline.Vertices.AddRange(picked);
            if (addToCanvas)
            {
                canvas.Entities.Add(polyline);
            }
            return polyline;
        }

        public TransferableVertex[] ToTransferableGeometry(out bool isClosed)
        {
            isClosed = Closed;
            return Vertices.ToArray();
        }

        protected override unsafe void InternalRender(ICadCanvas canvas)
        {
            if (Vertices.Count < 2)
            {
                return;
            }

            var coordinates = new double[Vertices.Count * 3];
            for (var i = 0; i < Vertices.Count; i++)
            {
                double x = Vertices[i].X, y = Vertices[i].Y, z = 0;
                canvas.CADCRS.FromWorldToLocal(ref x, ref y, ref z);
                coordinates[i * 3] = x;
                coordinates[i * 3 + 1] = y;
            }

            fixed (double* xyz = coordinates)
            {
                var handle = Closed
                    ? canvas.CADControl.nuevoPoligono(Vertices.Count, xyz)
                    : canvas.CADControl.nuevaPolilinea(Vertices.Count, xyz);
                cadHandlers.Add(new CADHandler(HandlerId, handle));
            }
        }

        protected override bool ValidateEdition(CADHandler handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z)
        {
            // A polyline keeps at least two vertices.
            return editionState != CAD_EDITION_STATE.Delete || Vertices.Count > 2;
        }

        protected override void ApplyEdition(CADEditionData editionData)
        {
            double x = editionData.X, y = editionData.Y, z = editionData.Z;
            _canvas?.CADCRS.FromLocalToWorld(ref x, ref y, ref z);
            var index = editionData.Index;

            switch (editionData.Type)
            {
                case CAD_EDITION_STATE.Confirm when index < Vertices.Count:
                    Vertices[index] = new TransferableVertex(x, y);
                    break;
                case CAD_EDITION_STATE.Add when index <= Vertices.Count:
                    Vertices.Insert(index, new TransferableVertex(x, y));
                    break;
                case CAD_EDITION_STATE.Delete when index < Vertices.Count:
                    Vertices.RemoveAt(index);
                    break;
                default:
                    return;
            }
            Notify(nameof(Vertices));
        }

        /// <summary>
        /// The canvas last drawn on, whose coordinates the engine reports edits in.
        /// </summary>
        private ICadCanvas _canvas;

        protected override void PreRender(ICadCanvas canvas)
        {
            _canvas = canvas;
        }

        public override bool RemovalRequested(long handler)
        {
            return true;
        }
    }
}
