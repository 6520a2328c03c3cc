// Stand-in for the native TXL and SbgGeo readers behind Wellemex.Wrappers.Formats.TxlSerializer and
// SbgGeoImporter; their file layouts are not in the tree. Both write the plain text form of PlainText.cs.
// TXL (XML): the first HorizontalAlignment element holds LandXML-style Line/Curve/Spiral elements, the first
// VerticalAlignment element PVI/ParaCurve/UnsymParaCurve/CircCurve elements; each Template element (name)
// holds Point elements "offset height"; each TemplateAssignment element has attributes station and template.
// SbgGeo (text): alignments are lines of "x y z" (other lines are skipped), joined by straight elements, the
// profile taking the distance along them as station; tunnel templates are lines "offset height", a line
// that is not numbers starting (and naming) the next template.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Wellemex.Formats.LandXml;

namespace Wellemex.Formats.Txl
{
    public static class TxlSerializer
    {
        static XElement First(string path, string localName)
        {
            var doc = new LandXmlDocument(path).Doc;
            return doc == null ? null : doc.Descendants().FirstOrDefault(e => e.Name.LocalName == localName);
        }

        static IEnumerable<XElement> All(string path, string localName)
        {
            var doc = new LandXmlDocument(path).Doc;
            return doc == null ? Enumerable.Empty<XElement>() : doc.Descendants().Where(e => e.Name.LocalName == localName);
        }

        public static bool HasAlignment(string path) { return First(path, "HorizontalAlignment") != null; }
        public static bool HasVerticalAlignment(string path) { return First(path, "VerticalAlignment") != null; }
        public static bool HasAssignments(string path) { return First(path, "TemplateAssignment") != null; }
        public static bool HasSections(string path) { return First(path, "Template") != null; }

        static bool Write(Action write)
        {
            try { write(); return true; }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }

        public static bool DeserializeAlignment(string src, string dst, int format)
        {
            var e = First(src, "HorizontalAlignment");
            var rows = e == null ? null : new LandXmlDocument(src).AlignmentRows(e);
            return rows != null && rows.Count > 0 && Write(() => PlainText.WriteAlignment(dst, rows));
        }

        public static bool DeserializeVerticalAlignment(string src, string dst, int format)
        {
            var e = First(src, "VerticalAlignment");
            var rows = e == null ? null : new LandXmlDocument(src).ProfileRows(e);
            return rows != null && rows.Count > 0 && Write(() => PlainText.WriteProfile(dst, rows));
        }

        public static bool DeserializeSections(string src, string dst)
        {
            var sections = All(src, "Template").Select(t => new SectionRow
            {
                Name = (string)t.Attribute("name") ?? "",
                Points = t.Elements().Where(p => p.Name.LocalName == "Point").Select(p => PlainText.Numbers(p.Value)).Where(n => n.Length >= 2).ToList()
            }).ToList();
            return sections.Count > 0 && Write(() => File.WriteAllLines(dst, PlainText.SectionLines(sections)));
        }

        public static bool DeserializeAssignments(string src, string dst)
        {
            var lines = All(src, "TemplateAssignment")
                .Select(a => PlainText.N(PlainText.Numbers((string)a.Attribute("station")).FirstOrDefault()) + " " + (string)a.Attribute("template")).ToList();
            return lines.Count > 0 && Write(() => File.WriteAllLines(dst, lines));
        }
    }
}

namespace Wellemex.Formats.SbgGeo
{
    public static class SbgGeoImporter
    {
        static List<double[]> Rows(string path, int columns)
        {
            if (!File.Exists(path)) return new List<double[]>();
            return File.ReadAllLines(path).Select(PlainText.Numbers)
                .Where(n => n.Length >= columns && n.Take(columns).All(v => !double.IsNaN(v))).ToList();
        }

        static bool Write(Action write)
        {
            try { write(); return true; }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }

        public static bool ImportHorizontalAlignment(string input, string output)
        {
            var rows = PlainText.Polyline(Rows(input, 2), 0);
            return rows.Count > 0 && Write(() => PlainText.WriteAlignment(output, rows));
        }

        public static bool ImportVerticalAlignment(string input, string output)
        {
            var points = Rows(input, 3);
            var nodes = new List<NodeRow>();
            double pk = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0) pk += Math.Sqrt(Math.Pow(points[i][0] - points[i - 1][0], 2) + Math.Pow(points[i][1] - points[i - 1][1], 2));
                nodes.Add(new NodeRow { Pk = pk, Z = points[i][2] });
            }
            return nodes.Count > 1 && Write(() => PlainText.WriteProfile(output, nodes));
        }

        public static bool ImportTunnelTemplates(string input, string output, bool append)
        {
            if (!File.Exists(input)) return false;
            var sections = new List<SectionRow>();
            foreach (var line in File.ReadAllLines(input).Where(l => l.Trim().Length > 0))
            {
                var n = PlainText.Numbers(line);
                if (n.Length >= 2 && !double.IsNaN(n[0]) && !double.IsNaN(n[1]))
                {
                    if (sections.Count == 0) sections.Add(new SectionRow { Name = Path.GetFileNameWithoutExtension(input) });
                    sections[sections.Count - 1].Points.Add(n);
                }
                else
                    sections.Add(new SectionRow { Name = line.Trim() });
            }
            sections.RemoveAll(s => s.Points.Count == 0);
            return sections.Count > 0 && Write(() =>
            {
                if (append) File.AppendAllLines(output, PlainText.SectionLines(sections));
                else File.WriteAllLines(output, PlainText.SectionLines(sections));
            });
        }
    }
}
