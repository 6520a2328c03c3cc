// Stand-in for the editor's own file formats (.eje/TXT_II/TCP alignments, .ras/TXT/TCP profiles, surfaces,
// sections) that the native format libraries write; those formats are not in the tree. Every format is
// written in one plain text form, one item a line, numbers in invariant culture:
//   alignment: <STRAIGHT_LINE|ARC_CURVE|CLOTHOID_CURVE> pk x y azimuth(deg) radius(+ right) parameter length
//              startRadius; a clothoid's radius is the one at its end, startRadius the one at its start (0 for
//              other elements; a row without it has 0); a radius 0 is straight
//   profile:   pk z curveLength
//   surface:   P x y z  and  F i j k (1-based point numbers)
//   sections:  SECTION name, then one "offset height" line a point
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Wellemex.Formats
{
    public class VertexRow { public int Type; public double Pk, X, Y, Azimuth, Radius, Parameter, Length, StartRadius; }
    public class NodeRow { public double Pk, Z, LengthIn, LengthOut; }
    public class SectionRow { public string Name; public List<double[]> Points = new List<double[]>(); }

    public static class PlainText
    {
        public static readonly string[] SegmentTypes = { "STRAIGHT_LINE", "ARC_CURVE", "CLOTHOID_CURVE" };
        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        public static string N(double v) { return v.ToString("R", C); }

        public static double[] Numbers(string text)
        {
            double v;
            return (text ?? "").Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.TryParse(s, NumberStyles.Float, C, out v) ? v : double.NaN).ToArray();
        }

        public static void WriteAlignment(string path, IEnumerable<VertexRow> rows)
        {
            File.WriteAllLines(path, rows.Select(r => string.Join(" ", SegmentTypes[r.Type], N(r.Pk), N(r.X), N(r.Y),
                N(r.Azimuth), N(r.Radius), N(r.Parameter), N(r.Length), N(r.StartRadius))));
        }

        public static void WriteProfile(string path, IEnumerable<NodeRow> rows)
        {
            File.WriteAllLines(path, rows.Select(r => string.Join(" ", N(r.Pk), N(r.Z), N(r.LengthIn + r.LengthOut))));
        }

        public static void WriteSurface(string path, List<double[]> points, List<int[]> triangles)
        {
            File.WriteAllLines(path, points.Select(p => "P " + N(p[0]) + " " + N(p[1]) + " " + N(p[2]))
                .Concat(triangles.Select(t => "F " + (t[0] + 1) + " " + (t[1] + 1) + " " + (t[2] + 1))));
        }

        public static IEnumerable<string> SectionLines(IEnumerable<SectionRow> sections)
        {
            return sections.SelectMany(s => new[] { "SECTION " + s.Name }.Concat(s.Points.Select(p => N(p[0]) + " " + N(p[1]))));
        }

        /// <summary>Azimuth in degrees, clockwise from north, of the direction (dx, dy).</summary>
        public static double Azimuth(double dx, double dy)
        {
            return (Math.Atan2(dx, dy) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>Straight elements joining consecutive points, from station <paramref name="pk"/>.</summary>
        public static List<VertexRow> Polyline(IList<double[]> xy, double pk)
        {
            var rows = new List<VertexRow>();
            for (int i = 0; i + 1 < xy.Count; i++)
            {
                double dx = xy[i + 1][0] - xy[i][0], dy = xy[i + 1][1] - xy[i][1], l = Math.Sqrt(dx * dx + dy * dy);
                rows.Add(new VertexRow { Pk = pk, X = xy[i][0], Y = xy[i][1], Azimuth = Azimuth(dx, dy), Length = l });
                pk += l;
            }
            return rows;
        }
    }
}
