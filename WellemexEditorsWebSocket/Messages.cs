/*
 * Defines the data contracts that EditorsWebSocketClient serializes to JSON. A PolylineMessage
 * holds one LayerData and an array of Vertex2D, and the DataMember names set the JSON keys.
 */
using System.Runtime.Serialization;

namespace WellemexEditorsWebSocket.Editors.Messages
{
    /// <summary>
    /// A plane vertex.
    /// </summary>
    [DataContract]
    public class Vertex2D
    {
        /// <summary>
        /// The setters are private, so values are fixed after construction;
        /// DataContractJsonSerializer still writes them through DataMember.
        /// </summary>
        [DataMember(Name = "x")] public double X { get; private set; }
        [DataMember(Name = "y")] public double Y { get; private set; }

        public Vertex2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// The layer a polyline is drawn on: its name and its colour as 0xAARRGGBB.
    /// </summary>
    [DataContract]
    public class LayerData
    {
        [DataMember(Name = "name")] public string Name { get; private set; }
        /// <summary>
        /// The colour is a signed int, so an opaque colour is negative; for example, 0xFFFFFFFF is
        /// written as -1.
        /// </summary>
        [DataMember(Name = "color")] public int Color { get; private set; }

        public LayerData(string name, int color)
        {
            Name = name;
            Color = color;
        }
    }

    /// <summary>
    /// One polyline, sent as one JSON text message, e.g.
    /// {"type":"polyline","layer":{"name":"0","color":-1},"closed":false,"station":null,"vertices":[{"x":0,"y":0},{"x":1,"y":2}]}.
    /// </summary>
    [DataContract]
    public class PolylineMessage
    {
        /// <summary>
        /// Order fixes the key sequence in the JSON: type first, then layer, closed, station and
        /// vertices.
        /// </summary>
        [DataMember(Name = "type", Order = 0)] public string Type { get; private set; } = "polyline";
        [DataMember(Name = "layer", Order = 1)] public LayerData Layer { get; private set; }
        [DataMember(Name = "closed", Order = 2)] public bool Closed { get; private set; }
        /// <summary>
        /// A null station is written as null rather than left out, because EmitDefaultValue keeps
        /// its default of true.
        /// </summary>
        [DataMember(Name = "station", Order = 3)] public double? Station { get; private set; }
        [DataMember(Name = "vertices", Order = 4)] public Vertex2D[] Vertices { get; private set; }

        public PolylineMessage(LayerData layer, bool closed, Vertex2D[] vertices, double? station)
        {
            Layer = layer;
            Closed = closed;
            // The caller's array is stored as the same reference, not copied.
            Vertices = vertices;
            Station = station;
        }
    }
}
