// Stand-in for the native LNS (profile point cloud) and TRS (cross-section point clouds) documents behind
// Wellemex.Wrappers.Formats.LnsDocument and TrsDocument. The .lns/.trs formats are not in the
// tree; the stand-in reads and writes this plain text form, one item a line, numbers in invariant culture:
//   .lns: a first line LNS or LNS1 (the version), then  H z (height), P x y color (points),
//         S pk (singular points), L argb layer name (starts a polyline), V x y (vertex of that polyline)
//   .trs: a first line TRS, then per profile  K pk  followed by that profile's lines in the .lns form
// Profiles are generated from the points: bins minDist wide along x keep the highest, mean or lowest y
// (maxDist is not used); radial profiles keep, per angle step around the centre, the mean of the points at a
// distance within the given range, dropping points nearer than minLength to the previous one (maxLength is
// not used).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Wellemex.Formats;
using NLns = Wellemex.Formats.Lns.LnsDocument;
using NTrs = Wellemex.Formats.Trs.TrsDocument;

namespace Wellemex.Formats.Lns
{
    public class LnsPolylineData { public string Layer = ""; public int Color; public List<double[]> Points = new List<double[]>(); }

    public class LnsData
    {
        public double? Height;
        public List<double[]> Points = new List<double[]>();
        public List<double> Singular = new List<double>();
        public List<LnsPolylineData> Polylines = new List<LnsPolylineData>();

        public LnsData Copy()
        {
            var c = new LnsData { Height = Height };
            c.Read(Lines());
            return c;
        }

        public IEnumerable<string> Lines()
        {
            if (Height.HasValue) yield return "H " + PlainText.N(Height.Value);
            foreach (var p in Points) yield return "P " + PlainText.N(p[0]) + " " + PlainText.N(p[1]) + " " + (uint)p[2];
            foreach (var s in Singular) yield return "S " + PlainText.N(s);
            foreach (var l in Polylines)
            {
                yield return "L " + l.Color.ToString(CultureInfo.InvariantCulture) + " " + l.Layer;
                foreach (var v in l.Points) yield return "V " + PlainText.N(v[0]) + " " + PlainText.N(v[1]);
            }
        }

        /// <summary>Reads lines of the .lns form; false at the first line it cannot read.</summary>
        public bool Read(IEnumerable<string> lines)
        {
            foreach (var line in lines.Where(l => l.Trim().Length > 0))
            {
                var t = line.Trim();
                var n = PlainText.Numbers(t.Substring(1));
                switch (t[0])
                {
                    case 'H': if (n.Length < 1) return false; Height = n[0]; break;
                    case 'P': if (n.Length < 3) return false; Points.Add(new[] { n[0], n[1], n[2] }); break;
                    case 'S': if (n.Length < 1) return false; Singular.Add(n[0]); break;
                    case 'V': if (n.Length < 2 || Polylines.Count == 0) return false; Polylines[Polylines.Count - 1].Points.Add(new[] { n[0], n[1] }); break;
                    case 'L':
                        var parts = t.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                        int color;
                        if (parts.Length < 2 || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out color)) return false;
                        Polylines.Add(new LnsPolylineData { Color = color, Layer = parts.Length > 2 ? parts[2] : "" });
                        break;
                    default: return false;
                }
                if (n.Any(double.IsNaN) && t[0] != 'L') return false;
            }
            return true;
        }

        /// <summary>One (x, y) a bin minDist wide along x: the highest (0), mean (1) or lowest (2) y.</summary>
        public List<double[]> Bin(int criteria, double minDist)
        {
            var sorted = Points.OrderBy(p => p[0]).ToList();
            var result = new List<double[]>();
            if (sorted.Count == 0) return result;
            var groups = minDist > 0 ? sorted.GroupBy(p => Math.Floor((p[0] - sorted[0][0]) / minDist)) : sorted.GroupBy(p => p[0]);
            foreach (var g in groups)
                result.Add(new[] { g.Average(p => p[0]), criteria == 0 ? g.Max(p => p[1]) : criteria == 2 ? g.Min(p => p[1]) : g.Average(p => p[1]) });
            return result;
        }

        public List<double[]> Radial(double cx, double cy, double minDist, double maxDist, double minAngle, double minLength, bool close)
        {
            var result = new List<double[]>();
            if (minAngle <= 0) return result;
            var near = Points.Select(p => new { p, r = Math.Sqrt(Math.Pow(p[0] - cx, 2) + Math.Pow(p[1] - cy, 2)), a = (Math.Atan2(p[1] - cy, p[0] - cx) + 2 * Math.PI) % (2 * Math.PI) })
                .Where(q => q.r >= minDist && q.r <= maxDist);
            foreach (var g in near.GroupBy(q => Math.Floor(q.a / minAngle)).OrderBy(g => g.Key))
            {
                var point = new[] { g.Average(q => q.p[0]), g.Average(q => q.p[1]) };
                var last = result.LastOrDefault();
                if (last == null || Math.Sqrt(Math.Pow(point[0] - last[0], 2) + Math.Pow(point[1] - last[1], 2)) >= minLength)
                    result.Add(point);
            }
            if (close && result.Count > 2) result.Add(result[0]);
            return result;
        }

        static readonly Dictionary<IntPtr, LnsData> all = new Dictionary<IntPtr, LnsData>();

        public static unsafe LnsData Of(void* p)
        {
            LnsData d;
            if (!all.TryGetValue((IntPtr)p, out d)) all[(IntPtr)p] = d = new LnsData();
            return d;
        }

        public static unsafe NLns* New(LnsData data)
        {
            var p = Heap.New(8);
            all[(IntPtr)p] = data;
            return (NLns*)p;
        }

        public static unsafe void Delete(void* p) { all.Remove((IntPtr)p); Heap.Delete(p); }
    }

    public unsafe struct LnsDocument
    {
        public enum POINT_CRITERIA { kMax, kAverage, kMin }

        static LnsData D(NLns* p) { return LnsData.Of(p); }

        public static NLns* LnsDocument_construct_Formats_Lns_impl() { return LnsData.New(new LnsData()); }
        public static void LnsDocument_destruct_Formats_Lns_impl(NLns* p) { if (p != null) LnsData.Delete(p); }

        public static bool LnsDocument_load_Formats_Lns_impl(NLns* p, string path)
        {
            if (!File.Exists(path)) return false;
            var lines = File.ReadAllLines(path);
            var data = new LnsData();
            if (lines.Length == 0 || (lines[0].Trim() != "LNS" && lines[0].Trim() != "LNS1") || !data.Read(lines.Skip(1))) return false;
            var d = D(p);
            d.Height = data.Height; d.Points = data.Points; d.Singular = data.Singular; d.Polylines = data.Polylines;
            return true;
        }

        public static bool LnsDocument_save_Formats_Lns_impl(NLns* p, string path, int version)
        {
            try { File.WriteAllLines(path, new[] { version == 0 ? "LNS" : "LNS1" }.Concat(D(p).Lines())); return true; }
            catch (Exception) { return false; }
        }

        public static void LnsDocument_clearHeight_Formats_Lns_impl(NLns* p) { D(p).Height = null; }
        public static bool LnsDocument_hasVertical_Formats_Lns_impl(NLns* p) { return D(p).Height.HasValue; }
        public static double LnsDocument_height_Formats_Lns_impl(NLns* p) { return D(p).Height ?? 0; }
        public static void LnsDocument_setHeight_Formats_Lns_impl(NLns* p, double z) { D(p).Height = z; }
        public static ulong LnsDocument_pointCount_Formats_Lns_impl(NLns* p) { return (ulong)D(p).Points.Count; }
        public static void LnsDocument_clearPoints_Formats_Lns_impl(NLns* p) { D(p).Points.Clear(); }

        /// <summary>Hands on count points (all when 0) from offset; false when the callback stops early.</summary>
        public static bool LnsDocument_streamPoints_Formats_Lns_impl(NLns* p, Func<double, double, uint, bool> callback, ulong offset, ulong count)
        {
            var points = D(p).Points.Skip((int)offset);
            if (count > 0) points = points.Take((int)count);
            foreach (var q in points)
                if (!callback(q[0], q[1], (uint)q[2])) return false;
            return true;
        }

        public static uint LnsDocument_singularPointsCount_Formats_Lns_impl(NLns* p) { return (uint)D(p).Singular.Count; }
        public static void LnsDocument_clearSingularPoints_Formats_Lns_impl(NLns* p) { D(p).Singular.Clear(); }
        public static void LnsDocument_addSingularPoint_Formats_Lns_impl(NLns* p, double pk) { D(p).Singular.Add(pk); }
        public static double LnsDocument_singularPoint_Formats_Lns_impl(NLns* p, uint i) { return D(p).Singular[(int)i]; }
        public static uint LnsDocument_polylinesCount_Formats_Lns_impl(NLns* p) { return (uint)D(p).Polylines.Count; }
        public static void LnsDocument_clearPolylines_Formats_Lns_impl(NLns* p) { D(p).Polylines.Clear(); }

        /// <summary>Layer and colour (ARGB) of polyline i.</summary>
        public static void LnsDocument_polyline_Formats_Lns_impl(NLns* p, int i, out string layer, out int color)
        {
            var l = D(p).Polylines[i];
            layer = l.Layer; color = l.Color;
        }

        static bool Fill(Wellemex.Profiles.Longitudinal* longitudinal, List<double[]> nodes)
        {
            foreach (var n in nodes) Wellemex.Wrappers.Profiles.NativeModule.AddNode(longitudinal, n[0], n[1]);
            return nodes.Count > 0;
        }

        public static bool LnsDocument_generateLongitudinal_Formats_Lns_impl(NLns* p, POINT_CRITERIA criteria, double minDist, double maxDist, Wellemex.Profiles.Longitudinal* longitudinal)
        {
            return Fill(longitudinal, D(p).Bin((int)criteria, minDist));
        }

        public static bool LnsDocument_generateLongitudinalRadial_Formats_Lns_impl(NLns* p, double cx, double cy, double minDist, double maxDist, double minAngle, double minLength, double maxLength, bool close, Wellemex.Profiles.Longitudinal* longitudinal)
        {
            return Fill(longitudinal, D(p).Radial(cx, cy, minDist, maxDist, minAngle, minLength, close));
        }
    }
}

namespace Wellemex.Formats.Trs
{
    using Wellemex.Formats.Lns;

    public unsafe struct TrsDocument
    {
        static readonly Dictionary<IntPtr, SortedList<double, IntPtr>> all = new Dictionary<IntPtr, SortedList<double, IntPtr>>();

        static SortedList<double, IntPtr> P(NTrs* p)
        {
            SortedList<double, IntPtr> d;
            if (!all.TryGetValue((IntPtr)p, out d)) all[(IntPtr)p] = d = new SortedList<double, IntPtr>();
            return d;
        }

        public static NTrs* TrsDocument_construct_Formats_Trs_impl() { var p = (NTrs*)Heap.New(8); P(p); return p; }
        public static void TrsDocument_destruct_Formats_Trs_impl(NTrs* p) { TrsDocument_clearProfiles_Formats_Trs_impl(p); all.Remove((IntPtr)p); Heap.Delete(p); }
        public static uint TrsDocument_profileCount_Formats_Trs_impl(NTrs* p) { return (uint)P(p).Count; }
        public static int TrsDocument_findPk_Formats_Trs_impl(NTrs* p, double pk) { return P(p).IndexOfKey(pk); }
        public static double TrsDocument_pk_Formats_Trs_impl(NTrs* p, uint i) { return P(p).Keys[(int)i]; }
        public static NLns* TrsDocument_profile_Formats_Trs_impl(NTrs* p, double pk) { IntPtr l; return P(p).TryGetValue(pk, out l) ? (NLns*)l : null; }

        public static void TrsDocument_removeProfile_Formats_Trs_impl(NTrs* p, double pk)
        {
            IntPtr l;
            if (P(p).TryGetValue(pk, out l)) { LnsData.Delete((void*)l); P(p).Remove(pk); }
        }

        public static void TrsDocument_clearProfiles_Formats_Trs_impl(NTrs* p)
        {
            foreach (var l in P(p).Values) LnsData.Delete((void*)l);
            P(p).Clear();
        }

        /// <summary>Keeps a copy of the profile at pk, replacing any there.</summary>
        public static void TrsDocument_addProfile_Formats_Trs_impl(NTrs* p, double pk, NLns* profile)
        {
            TrsDocument_removeProfile_Formats_Trs_impl(p, pk);
            P(p)[pk] = (IntPtr)LnsData.New(LnsData.Of(profile).Copy());
        }

        public static bool TrsDocument_load_Formats_Trs_impl(NTrs* p, string path)
        {
            if (!File.Exists(path)) return false;
            var lines = File.ReadAllLines(path);
            if (lines.Length == 0 || lines[0].Trim() != "TRS") return false;
            var profiles = new SortedList<double, LnsData>();
            LnsData current = null;
            foreach (var line in lines.Skip(1))
            {
                if (line.StartsWith("K "))
                {
                    var pk = PlainText.Numbers(line.Substring(2));
                    if (pk.Length != 1 || double.IsNaN(pk[0])) return false;
                    profiles[pk[0]] = current = new LnsData();
                }
                else if (line.Trim().Length > 0 && (current == null || !current.Read(new[] { line })))
                    return false;
            }
            TrsDocument_clearProfiles_Formats_Trs_impl(p);
            foreach (var profile in profiles) P(p)[profile.Key] = (IntPtr)LnsData.New(profile.Value);
            return true;
        }

        public static bool TrsDocument_save_Formats_Trs_impl(NTrs* p, string path)
        {
            var lines = new List<string> { "TRS" };
            foreach (var profile in P(p))
            {
                lines.Add("K " + PlainText.N(profile.Key));
                lines.AddRange(LnsData.Of((void*)profile.Value).Lines());
            }
            try { File.WriteAllLines(path, lines); return true; }
            catch (Exception) { return false; }
        }

        static bool Fill(NTrs* p, Wellemex.Profiles.CrossSection* section, Func<LnsData, List<double[]>> points)
        {
            foreach (var profile in P(p))
            {
                var nodePoints = points(LnsData.Of((void*)profile.Value));
                if (nodePoints.Count > 0) Wellemex.Wrappers.Profiles.Module1.AddNode(section, profile.Key, nodePoints);
            }
            return *(int*)((byte*)section + 4) > 0;
        }

        public static bool TrsDocument_generateCrossSection_Formats_Trs_impl(NTrs* p, LnsDocument.POINT_CRITERIA criteria, double minDist, double maxDist, Wellemex.Profiles.CrossSection* section)
        {
            return Fill(p, section, d => d.Bin((int)criteria, minDist));
        }

        public static bool TrsDocument_generateCrossSectionRadial_Formats_Trs_impl(NTrs* p, double cx, double cy, double minDist, double maxDist, double minAngle, bool close, Wellemex.Profiles.CrossSection* section)
        {
            return Fill(p, section, d => d.Radial(cx, cy, minDist, maxDist, minAngle, 0, close));
        }

        public static bool TrsDocument_generateCrossSectionRadial_Formats_Trs_impl(NTrs* p, double cx, double cy, double minDist, double maxDist, double minAngle, double minLength, double maxLength, bool close, Wellemex.Profiles.CrossSection* section)
        {
            return Fill(p, section, d => d.Radial(cx, cy, minDist, maxDist, minAngle, minLength, close));
        }
    }
}
