// Stand-in for the native LandXML library behind Wellemex.Wrappers.Formats.LandXml. It reads
// LandXML 1.2 with System.Xml.Linq: Alignments/Alignment (CoordGeom Line, Curve, Spiral), their
// Profile/ProfAlign (PVI, ParaCurve, UnsymParaCurve, CircCurve) and Surfaces/Surface (Definition Pnts, Faces).
// LandXML points are "northing easting [elevation]"; x is the easting. Entities are written in the plain text
// form of PlainText.cs (none, and IMPORT_FAILED, when nothing of the entity is readable), or into the native
// alignment, profile and surface stand-ins. A Spiral is a clothoid from its radiusStart to its radiusEnd. The
// serializer builds a LandXML 1.2 document from those stand-ins.
// A locator is a 2056-byte block: int entity (0 none, 1 surface, 2 alignment, 3 profile), int ordinal among the
// entities of its kind, then the name and the parent's name, 1024 UTF-8 bytes each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Wellemex.Formats;
using Wellemex.Surfaces;
using NAlignment = Wellemex.Alignments.Alignment;
using NVerticalAlignment = Wellemex.Alignments.VerticalAlignment;
using NDeserializer = Wellemex.Formats.LandXml.LandXmlDeserializer;
using NSerializer = Wellemex.Formats.LandXml.LandXmlSerializer;
using NLocator = Wellemex.Formats.LandXml.XmlItemLocator;
using AModule = Wellemex.Wrappers.Alignments.Module1;

namespace Wellemex.Formats.LandXml
{
    public struct LandXmlDeserializer { }
    public struct LandXmlSerializer { }
    public struct XmlItemLocator { }

    /// <summary>Reading side: one parsed document (null when the file could not be read).</summary>
    public class LandXmlDocument
    {
        public const int Surface = 1, Alignment = 2, Profile = 3;
        public const int SUCCESS = 1, FAILED = 0, PARSE_ERROR = -1, IMPORT_FAILED = -2, FILE_WRITE_ERROR = -5, NO_ENTITIES_FOUND = -6;
        public const string Ns = "http://www.landxml.org/schema/LandXML-1.2";

        public XDocument Doc;

        public LandXmlDocument(string path)
        {
            try { Doc = XDocument.Load(path); }
            catch (Exception) { Doc = null; }
        }

        static string Name(XElement e) { return e == null ? "" : (string)e.Attribute("name") ?? ""; }
        static IEnumerable<XElement> Named(XContainer e, string localName) { return e.Descendants().Where(d => d.Name.LocalName == localName); }
        static XElement Child(XElement e, string localName) { return e.Elements().FirstOrDefault(d => d.Name.LocalName == localName); }

        /// <summary>(entity, ordinal, name, parent name) of every entity, in document order.</summary>
        public List<Tuple<int, int, string, string>> Entities()
        {
            var list = new List<Tuple<int, int, string, string>>();
            if (Doc == null) return list;
            int s = 0, a = 0, p = 0;
            foreach (var e in Doc.Descendants())
            {
                string parent = e.Parent == null ? "" : e.Parent.Name.LocalName;
                if (e.Name.LocalName == "Surface" && parent == "Surfaces")
                    list.Add(Tuple.Create(Surface, s++, Name(e), Name(e.Parent)));
                else if (e.Name.LocalName == "Alignment" && parent == "Alignments")
                    list.Add(Tuple.Create(Alignment, a++, Name(e), Name(e.Parent)));
                else if (e.Name.LocalName == "ProfAlign" && parent == "Profile")
                    list.Add(Tuple.Create(Profile, p++, Name(e), Name(e.Parent.Parent)));
            }
            return list;
        }

        public XElement Find(int entity, int ordinal)
        {
            if (Doc == null) return null;
            var kind = entity == Surface ? "Surface" : entity == Alignment ? "Alignment" : entity == Profile ? "ProfAlign" : null;
            var parent = entity == Surface ? "Surfaces" : entity == Alignment ? "Alignments" : "Profile";
            return kind == null ? null : Named(Doc, kind).Where(e => e.Parent != null && e.Parent.Name.LocalName == parent).ElementAtOrDefault(ordinal);
        }

        /// <summary>x, y of a point element (its text, or the CgPoint named by pntRef).</summary>
        double[] Point(XElement e)
        {
            if (e == null) return null;
            var text = e.Value;
            var pntRef = (string)e.Attribute("pntRef");
            if (string.IsNullOrWhiteSpace(text) && pntRef != null)
                text = Named(Doc, "CgPoint").Where(c => Name(c) == pntRef).Select(c => c.Value).FirstOrDefault();
            var n = PlainText.Numbers(text);
            return n.Length < 2 ? null : new[] { n[1], n[0] };
        }

        static double Attr(XElement e, string name, double fallback)
        {
            var v = PlainText.Numbers((string)e.Attribute(name));
            return v.Length == 1 && !double.IsNaN(v[0]) ? v[0] : fallback;
        }

        static double Dist(double[] a, double[] b) { return Math.Sqrt(Math.Pow(b[0] - a[0], 2) + Math.Pow(b[1] - a[1], 2)); }
        static double Az(double[] a, double[] b) { return PlainText.Azimuth(b[0] - a[0], b[1] - a[1]); }

        public List<VertexRow> AlignmentRows(XElement alignment)
        {
            var rows = new List<VertexRow>();
            double pk = Attr(alignment, "staStart", 0);
            var geom = Child(alignment, "CoordGeom") ?? alignment;
            foreach (var e in geom.Elements())
            {
                double[] start = Point(Child(e, "Start")), end = Point(Child(e, "End"));
                if (start == null || end == null) continue;
                double sign = (string)e.Attribute("rot") == "ccw" ? -1 : 1;
                var row = new VertexRow { Pk = pk, X = start[0], Y = start[1] };
                switch (e.Name.LocalName)
                {
                    case "Line":
                        row.Azimuth = Az(start, end);
                        row.Length = Attr(e, "length", Dist(start, end));
                        break;
                    case "Curve":
                        var center = Point(Child(e, "Center"));
                        if (center == null) continue;
                        row.Type = 1;
                        row.Radius = sign * Attr(e, "radius", Dist(start, center));
                        row.Azimuth = (Az(start, center) - sign * 90 + 360) % 360;
                        double sweep = (sign * (Az(center, end) - Az(center, start)) + 360) % 360;
                        row.Length = Attr(e, "length", Math.Abs(row.Radius) * Math.PI / 180 * sweep);
                        break;
                    case "Spiral":
                        var pi = Point(Child(e, "PI"));
                        row.Type = 2;
                        row.Length = Attr(e, "length", Dist(start, end));
                        double r1 = Attr(e, "radiusStart", double.PositiveInfinity), r2 = Attr(e, "radiusEnd", double.PositiveInfinity);
                        row.Radius = double.IsInfinity(r2) ? 0 : sign * r2;
                        row.StartRadius = double.IsInfinity(r1) ? 0 : sign * r1;
                        double dk = Math.Abs((double.IsInfinity(r2) ? 0 : 1 / r2) - (double.IsInfinity(r1) ? 0 : 1 / r1));
                        row.Parameter = dk == 0 ? 0 : Math.Sqrt(row.Length / dk);
                        row.Azimuth = pi != null ? Az(start, pi) : Az(start, end);
                        break;
                    default:
                        continue;
                }
                rows.Add(row);
                pk += row.Length;
            }
            return rows;
        }

        public List<NodeRow> ProfileRows(XElement profAlign)
        {
            var rows = new List<NodeRow>();
            foreach (var e in profAlign.Elements())
            {
                var n = PlainText.Numbers(e.Value);
                if (n.Length < 2) continue;
                var row = new NodeRow { Pk = n[0], Z = n[1] };
                switch (e.Name.LocalName)
                {
                    case "PVI": break;
                    case "ParaCurve":
                    case "CircCurve":
                        row.LengthIn = row.LengthOut = Attr(e, "length", 0) / 2;
                        break;
                    case "UnsymParaCurve":
                        row.LengthIn = Attr(e, "lengthIn", 0);
                        row.LengthOut = Attr(e, "lengthOut", 0);
                        break;
                    default: continue;
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>Points (x, y, z) and triangles (0-based) of a surface; hidden faces (i="1") are left out.</summary>
        public void SurfaceRows(XElement surface, List<double[]> points, List<int[]> triangles)
        {
            var index = new Dictionary<string, int>();
            foreach (var p in Named(surface, "P"))
            {
                var n = PlainText.Numbers(p.Value);
                if (n.Length < 3) continue;
                index[(string)p.Attribute("id") ?? (index.Count + 1).ToString()] = points.Count;
                points.Add(new[] { n[1], n[0], n[2] });
            }
            foreach (var f in Named(surface, "F").Where(f => (string)f.Attribute("i") != "1"))
            {
                var ids = f.Value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int a, b, c;
                if (ids.Length >= 3 && index.TryGetValue(ids[0], out a) && index.TryGetValue(ids[1], out b) && index.TryGetValue(ids[2], out c))
                    triangles.Add(new[] { a, b, c });
            }
        }
    }
}

namespace Wellemex.Wrappers.Formats.LandXml
{
    using Wellemex.Formats.LandXml;

    public static unsafe class Module1
    {
        const int LocatorSize = 2056, NameSize = 1024;
        static readonly Dictionary<IntPtr, string> sources = new Dictionary<IntPtr, string>();
        static readonly Dictionary<IntPtr, Tuple<string, XDocument>> targets = new Dictionary<IntPtr, Tuple<string, XDocument>>();

        public static void delete(void* p, ulong size) { Heap.Delete(p); }

        // ---- deserializer ----

        public static NDeserializer* LandXmlDeserializer_Create(string path)
        {
            var p = Heap.New(8);
            sources[(IntPtr)p] = path;
            return (NDeserializer*)p;
        }

        public static void LandXmlDeserializer_Destroy(NDeserializer* p) { sources.Remove((IntPtr)p); }

        static LandXmlDocument Open(NDeserializer* p) { return new LandXmlDocument(sources[(IntPtr)p]); }

        /// <summary>New locator blocks, one an entity; the caller owns them.</summary>
        public static List<IntPtr> FindEntities(NDeserializer* p)
        {
            var result = new List<IntPtr>();
            foreach (var e in Open(p).Entities())
            {
                var loc = Heap.New(LocatorSize);
                Heap.I(loc, 0, e.Item1); Heap.I(loc, 4, e.Item2);
                Heap.Str(loc, 8, NameSize, e.Item3); Heap.Str(loc, 8 + NameSize, NameSize, e.Item4);
                result.Add((IntPtr)loc);
            }
            return result;
        }

        public static string XmlItemLocator_Name(NLocator* loc) { return Heap.Str(loc, 8); }
        public static string XmlItemLocator_ParentName(NLocator* loc) { return Heap.Str(loc, 8 + NameSize); }

        /// <summary>Finds the located element and hands it on; the result is an ERROR_CODE value (IMPORT_FAILED when
        /// nothing of it was readable, see Readable).</summary>
        static int With(NDeserializer* p, NLocator* loc, int entity, Action<LandXmlDocument, System.Xml.Linq.XElement> use)
        {
            if (loc == null || Heap.I(loc, 0) != entity) return LandXmlDocument.FAILED;
            var doc = Open(p);
            if (doc.Doc == null) return LandXmlDocument.PARSE_ERROR;
            var e = doc.Find(entity, Heap.I(loc, 4));
            if (e == null) return LandXmlDocument.NO_ENTITIES_FOUND;
            try { use(doc, e); }
            catch (System.IO.IOException) { return LandXmlDocument.FILE_WRITE_ERROR; }
            catch (UnauthorizedAccessException) { return LandXmlDocument.FILE_WRITE_ERROR; }
            catch (System.IO.InvalidDataException) { return LandXmlDocument.IMPORT_FAILED; }
            return LandXmlDocument.SUCCESS;
        }

        /// <summary>The rows read, refused (no file is written) when there are none, as the TXL and SbgGeo readers do.</summary>
        static List<T> Readable<T>(List<T> rows)
        {
            if (rows.Count == 0) throw new System.IO.InvalidDataException();
            return rows;
        }

        public static int DeserializeSurfaceToFile(NDeserializer* p, NLocator* loc, string path, int format)
        {
            return With(p, loc, LandXmlDocument.Surface, (doc, e) =>
            {
                var pts = new List<double[]>(); var tris = new List<int[]>();
                doc.SurfaceRows(e, pts, tris);
                PlainText.WriteSurface(path, Readable(pts), tris);
            });
        }

        public static int DeserializeAlignmentToFile(NDeserializer* p, NLocator* loc, string path, int format)
        {
            return With(p, loc, LandXmlDocument.Alignment, (doc, e) => PlainText.WriteAlignment(path, Readable(doc.AlignmentRows(e))));
        }

        public static int DeserializeVerticalAlignmentToFile(NDeserializer* p, NLocator* loc, string path, int format)
        {
            return With(p, loc, LandXmlDocument.Profile, (doc, e) => PlainText.WriteProfile(path, Readable(doc.ProfileRows(e))));
        }

        public static int DeserializeSurface(NDeserializer* p, NLocator* loc, Surface* surface)
        {
            return With(p, loc, LandXmlDocument.Surface, (doc, e) =>
            {
                var d = SurfaceData.Of(surface);
                d.Points.Clear(); d.Triangles.Clear();
                doc.SurfaceRows(e, d.Points, d.Triangles);
            });
        }

        public static int DeserializeAlignment(NDeserializer* p, NLocator* loc, NAlignment* alignment)
        {
            return With(p, loc, LandXmlDocument.Alignment, (doc, e) =>
            {
                var v = Heap.New(AModule.VertexSize);
                foreach (var r in doc.AlignmentRows(e))
                {
                    Heap.I(v, 0, r.Type); Heap.D(v, 8, r.Pk); Heap.D(v, 16, r.X); Heap.D(v, 24, r.Y);
                    Heap.D(v, 32, r.Azimuth); Heap.D(v, 40, r.Radius); Heap.D(v, 48, r.Parameter); Heap.D(v, 56, r.Length);
                    Heap.D(v, 64, r.StartRadius);
                    Heap.PushBack(alignment, v, AModule.VertexSize);
                }
                Heap.Delete(v);
            });
        }

        public static int DeserializeVerticalAlignment(NDeserializer* p, NLocator* loc, NVerticalAlignment* valign)
        {
            return With(p, loc, LandXmlDocument.Profile, (doc, e) =>
            {
                var n = Heap.New(AModule.NodeSize);
                foreach (var r in doc.ProfileRows(e))
                {
                    Heap.I(n, 0, r.LengthIn == r.LengthOut ? 0 : 1);
                    Heap.D(n, 8, r.Pk); Heap.D(n, 16, r.Z); Heap.D(n, 32, r.LengthIn); Heap.D(n, 48, r.LengthOut);
                    Heap.PushBack(valign, n, AModule.NodeSize);
                }
                Heap.Delete(n);
                AModule.RecalculateByTangent(valign);
            });
        }

        // ---- serializer ----

        public static NSerializer* LandXmlSerializer_Create(string path)
        {
            var p = Heap.New(88);
            XNamespace ns = LandXmlDocument.Ns;
            targets[(IntPtr)p] = Tuple.Create(path, new XDocument(new XElement(ns + "LandXML",
                new XAttribute("version", "1.2"), new XAttribute("date", DateTime.Now.ToString("yyyy-MM-dd")),
                new XAttribute("time", DateTime.Now.ToString("HH:mm:ss")))));
            return (NSerializer*)p;
        }

        public static void LandXmlSerializer_Destroy(NSerializer* p) { targets.Remove((IntPtr)p); }

        public static bool LandXmlSerializer_Save(NSerializer* p)
        {
            try { targets[(IntPtr)p].Item2.Save(targets[(IntPtr)p].Item1); return true; }
            catch (Exception) { return false; }
        }

        static XNamespace NS { get { return LandXmlDocument.Ns; } }

        static XElement Group(NSerializer* p, string group, string name)
        {
            var root = targets[(IntPtr)p].Item2.Root;
            var g = root.Elements(NS + group).FirstOrDefault(e => (string)e.Attribute("name") == name);
            if (g == null) root.Add(g = new XElement(NS + group, new XAttribute("name", name ?? "")));
            return g;
        }

        static string NE(double x, double y) { return PlainText.N(y) + " " + PlainText.N(x); }

        public static bool SerializeSurface(NSerializer* p, string name, Surface* surface)
        {
            var d = SurfaceData.Of(surface);
            Group(p, "Surfaces", "").Add(new XElement(NS + "Surface", new XAttribute("name", name ?? ""),
                new XElement(NS + "Definition", new XAttribute("surfType", "TIN"),
                    new XElement(NS + "Pnts", d.Points.Select((pt, i) => new XElement(NS + "P", new XAttribute("id", i + 1), NE(pt[0], pt[1]) + " " + PlainText.N(pt[2])))),
                    new XElement(NS + "Faces", d.Triangles.Select(t => new XElement(NS + "F", (t[0] + 1) + " " + (t[1] + 1) + " " + (t[2] + 1)))))));
            return true;
        }

        static XElement AlignmentElement(NSerializer* p, string group, string name)
        {
            var a = targets[(IntPtr)p].Item2.Root.Descendants(NS + "Alignment").FirstOrDefault(e => (string)e.Attribute("name") == name);
            if (a == null) Group(p, "Alignments", group).Add(a = new XElement(NS + "Alignment", new XAttribute("name", name ?? ""), new XElement(NS + "CoordGeom")));
            return a;
        }

        public static bool SerializeAlignment(NSerializer* p, string group, string name, NAlignment* alignment)
        {
            var a = AlignmentElement(p, group, name);
            var geom = a.Element(NS + "CoordGeom");
            geom.RemoveAll();
            double length = 0;
            foreach (var ptr in Heap.Items(alignment))
            {
                void* v = (void*)ptr;
                int type = Heap.I(v, 0);
                double x = Heap.D(v, 16), y = Heap.D(v, 24), r = Heap.D(v, 40), len = Heap.D(v, 56), h0 = Heap.D(v, 32) * Math.PI / 180;
                double r0 = type == 2 ? Heap.D(v, 64) : 0;
                double ex, ey, h;
                AModule.Pose(v, len, out ex, out ey, out h);
                length += len;
                var start = new XElement(NS + "Start", NE(x, y));
                var end = new XElement(NS + "End", NE(ex, ey));
                string rot = r < 0 || r0 < 0 ? "ccw" : "cw";
                if (type == 1)
                    geom.Add(new XElement(NS + "Curve", new XAttribute("rot", rot), new XAttribute("radius", PlainText.N(Math.Abs(r))),
                        new XAttribute("length", PlainText.N(len)), start,
                        new XElement(NS + "Center", NE(x + r * Math.Cos(h0), y - r * Math.Sin(h0))), end));
                else if (type == 2)
                {
                    // Tangent intersection: start + t * dir(h0) meets end - u * dir(h).
                    double det = Math.Sin(h0 - h), t = det == 0 ? len / 2 : ((ex - x) * Math.Cos(h) - (ey - y) * Math.Sin(h)) / det;
                    geom.Add(new XElement(NS + "Spiral", new XAttribute("rot", rot), new XAttribute("length", PlainText.N(len)),
                        new XAttribute("radiusStart", r0 == 0 ? "INF" : PlainText.N(Math.Abs(r0))), new XAttribute("radiusEnd", r == 0 ? "INF" : PlainText.N(Math.Abs(r))),
                        new XAttribute("spiType", "clothoid"), start,
                        new XElement(NS + "PI", NE(x + t * Math.Sin(h0), y + t * Math.Cos(h0))), end));
                }
                else
                    geom.Add(new XElement(NS + "Line", new XAttribute("length", PlainText.N(len)), start, end));
            }
            a.SetAttributeValue("length", PlainText.N(length));
            a.SetAttributeValue("staStart", PlainText.N(AModule.FirstPk(alignment)));
            return true;
        }

        public static bool SerializeVerticalAlignment(NSerializer* p, string alignmentName, string name, NVerticalAlignment* valign)
        {
            var a = AlignmentElement(p, "", alignmentName);
            var profile = a.Element(NS + "Profile");
            if (profile == null) a.Add(profile = new XElement(NS + "Profile", new XAttribute("name", alignmentName ?? "")));
            var prof = new XElement(NS + "ProfAlign", new XAttribute("name", name ?? ""));
            var nodes = Heap.Items(valign);
            for (int i = 0; i < nodes.Count; i++)
            {
                void* n = (void*)nodes[i];
                double t1 = Heap.D(n, 32), t2 = Heap.D(n, 48);
                string text = PlainText.N(Heap.D(n, 8)) + " " + PlainText.N(Heap.D(n, 16));
                if (i == 0 || i == nodes.Count - 1 || t1 + t2 <= 0)
                    prof.Add(new XElement(NS + "PVI", text));
                else if (Math.Abs(t1 - t2) < 1e-9)
                    prof.Add(new XElement(NS + "ParaCurve", new XAttribute("length", PlainText.N(t1 + t2)), text));
                else
                    prof.Add(new XElement(NS + "UnsymParaCurve", new XAttribute("lengthIn", PlainText.N(t1)), new XAttribute("lengthOut", PlainText.N(t2)), text));
            }
            profile.Add(prof);
            return true;
        }
    }
}
