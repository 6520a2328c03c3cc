using System.Collections.Generic;

namespace Wellemex.Wrappers.IO.PDF
{
    /// <summary>
    /// A colour with components from 0 to 1.
    /// </summary>
    public struct Color
    {
        public float R;
        public float G;
        public float B;
        public float A;
    }

    public enum TextVertexHorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum TextVertexVerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// A point of a layer; Color is null for the layer's own point colour.
    /// </summary>
    public sealed class CanvasLayerPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Color? Color { get; set; }
    }

    /// <summary>
    /// A text of a layer, anchored at X, Y by its alignments and turned clockwise by RotationCW radians.
    /// </summary>
    public sealed class CanvasLayerText
    {
        public double X { get; set; }
        public double Y { get; set; }
        public string Text { get; set; }
        public TextVertexHorizontalAlignment HorizontalAlignment { get; set; }
        public TextVertexVerticalAlignment VerticalAlignment { get; set; }
        public float RotationCW { get; set; }
        public string FontPath { get; set; }
        public float FontSize { get; set; }
        public bool FontIsMetric { get; set; }
    }

    /// <summary>
    /// The drawing of a layer, kept as lists in the order the items were added. Lines are
    /// {x0, y0, x1, y1}; polylines and polygons are x, y pairs.
    /// </summary>
    public sealed partial class CanvasLayer
    {
        public List<CanvasLayerPoint> Points { get; } = new List<CanvasLayerPoint>();
        public List<CanvasLayerText> Texts { get; } = new List<CanvasLayerText>();
        public List<double[]> Lines { get; } = new List<double[]>();
        public List<double[]> Polylines { get; } = new List<double[]>();
        public List<double[]> Polygons { get; } = new List<double[]>();

        public CanvasLayer()
        {
        }

        public void AddPoint(double x, double y)
        {
            Points.Add(new CanvasLayerPoint { X = x, Y = y });
        }

        public void AddPoint(double x, double y, Color color)
        {
            Points.Add(new CanvasLayerPoint { X = x, Y = y, Color = color });
        }

        public void AddText(double x, double y, string text, TextVertexHorizontalAlignment horizontal, TextVertexVerticalAlignment vertical, float rotInRadsCW, string fontPath, float fontSize, bool fontIsMetric)
        {
            Texts.Add(new CanvasLayerText
            {
                X = x, Y = y, Text = text, HorizontalAlignment = horizontal, VerticalAlignment = vertical,
                RotationCW = rotInRadsCW, FontPath = fontPath, FontSize = fontSize, FontIsMetric = fontIsMetric
            });
        }

        public void AddLine(double x0, double y0, double x1, double y1)
        {
            Lines.Add(new[] { x0, y0, x1, y1 });
        }

        public void AddPolyline(double[] xy)
        {
            Polylines.Add((double[])xy.Clone());
        }

        public void AddPolygon(double[] xy)
        {
            Polygons.Add((double[])xy.Clone());
        }
    }
}
