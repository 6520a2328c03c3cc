// Stand-in for the native alignment library behind Wellemex.Wrappers.Alignments: the opaque
// native types and Module1, the entry points the wrappers call. Plain geometry: a horizontal alignment is a
// vector of 72-byte vertices {int type; double pk, x, y, azimuth (deg, clockwise from north), radius (+ right
// turn; a clothoid's at its end, 0 straight), clothoid parameter, length, a clothoid's radius at its start (0
// straight)}; positions along an element are found by integrating its curvature, which along a clothoid goes
// from the start curvature towards the end one at the rate 1 / parameter^2.
// A vertical alignment is a vector of 72-byte nodes {int symmetry; double pk, z, kv, tangent, kv2, tangent2,
// arrow, slope} with parabolic agreements (length = kv * |slope change|).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Wellemex.Alignments;
using Wellemex.Collections;

namespace Wellemex.Alignments
{
    public struct Alignment { }
    public struct AlignmentVertex { }
    public struct AlignmentDimension { }
    public struct AlignmentDimensionText { }
    public struct VerticalAlignment { }
    public struct VerticalAlignNode { }
}

namespace Wellemex.Collections
{
    public struct AlignmentVertexVector { }
    public struct AlignmentDimensionVector { }
    public struct AlignmentDimensionTextVector { }
    /// <summary>The vertical alignment's node vector.</summary>
    public struct VerticalAlignNodeVector { }
}

namespace Wellemex.Wrappers.Alignments
{
    public static unsafe partial class Module1
    {
        public const int VertexSize = 72, DimensionSize = 88, TextSize = 520, NodeSize = 72;

        public static void* @new(uint size) { return Heap.New(size); }
        public static void* @new(ulong size) { return Heap.New(size); }
        public static void delete(void* p, uint size) { Heap.Delete(p); }
        public static void delete(void* p, ulong size) { Heap.Delete(p); }

        public static string MarshalString(sbyte* s) { return Heap.Str(s, 0); }

        // ---- horizontal alignment ----

        public static Wellemex.Alignments.Alignment* __ctor(Wellemex.Alignments.Alignment* p)
        {
            Heap.Sync(p);
            return p;
        }

        public static Wellemex.Alignments.Alignment* __ctor(Wellemex.Alignments.Alignment* p, Wellemex.Alignments.Alignment* other)
        {
            foreach (var v in Heap.Items(other)) Heap.PushBack(p, (void*)v, VertexSize);
            Heap.Sync(p);
            return p;
        }

        public static Wellemex.Alignments.AlignmentVertex* __ctor(Wellemex.Alignments.AlignmentVertex* p) { return p; }

        public static void __dtor(Wellemex.Alignments.Alignment* p) { Heap.Free(p); }

        public static AlignmentVertex* at(AlignmentVertexVector* v, uint i) { return (AlignmentVertex*)Heap.At(v, i); }
        public static void insert(AlignmentVertexVector* v, uint i, AlignmentVertex* x) { Heap.Insert(v, i, x, VertexSize); }
        public static void push_back(AlignmentVertexVector* v, AlignmentVertex* x) { Heap.PushBack(v, x, VertexSize); }
        public static void erase(AlignmentVertexVector* v, uint i, uint count) { Heap.Erase(v, i, count); }
        public static void assign(AlignmentVertex* dst, AlignmentVertex* src) { Buffer.MemoryCopy(src, dst, VertexSize, VertexSize); }

        static List<IntPtr> V(Wellemex.Alignments.Alignment* p) { return Heap.Items(p); }
        static double Pk(IntPtr v) { return Heap.D((void*)v, 8); }
        static double Len(IntPtr v) { return Heap.D((void*)v, 56); }

        public static double FirstPk(Wellemex.Alignments.Alignment* p) { var v = V(p); return v.Count == 0 ? 0 : Pk(v[0]); }
        public static double LastPk(Wellemex.Alignments.Alignment* p) { var v = V(p); return v.Count == 0 ? 0 : Pk(v[v.Count - 1]) + Len(v[v.Count - 1]); }
        public static double AlignmentLength(Wellemex.Alignments.Alignment* p) { return V(p).Sum(Len); }
        public static bool ExistsPk(Wellemex.Alignments.Alignment* p, double pk) { return FindPK(p, pk) >= 0; }

        /// <summary>Index of the vertex whose element holds <paramref name="pk"/>, -1 if none.</summary>
        public static int FindPK(Wellemex.Alignments.Alignment* p, double pk)
        {
            var v = V(p);
            for (int i = v.Count - 1; i >= 0; i--)
                if (Pk(v[i]) <= pk && pk <= Pk(v[i]) + Len(v[i]) + 1e-9) return i;
            return -1;
        }

        /// <summary>Curvature (+ right) at the start of the vertex's element and its change a unit of length.</summary>
        static void Curvature(void* v, out double k0, out double dk)
        {
            int type = Heap.I(v, 0);
            double r = Heap.D(v, 40), a = Heap.D(v, 48), r0 = type == 2 ? Heap.D(v, 64) : 0, k1 = r == 0 ? 0 : 1 / r;
            k0 = type == 1 ? k1 : r0 == 0 ? 0 : 1 / r0;
            dk = type != 2 || a == 0 ? 0 : Math.Sign(k1 - k0) / (a * a);
        }

        /// <summary>Position and heading (radians, clockwise from north) at distance s from the vertex.</summary>
        public static void Pose(void* v, double s, out double x, out double y, out double heading)
        {
            double k0, dk;
            Curvature(v, out k0, out dk);
            x = Heap.D(v, 16); y = Heap.D(v, 24); heading = Heap.D(v, 32) * Math.PI / 180;
            if (dk == 0)
            {
                double h1 = heading + k0 * s;
                x += k0 == 0 ? s * Math.Sin(heading) : (Math.Cos(heading) - Math.Cos(h1)) / k0;
                y += k0 == 0 ? s * Math.Cos(heading) : (Math.Sin(h1) - Math.Sin(heading)) / k0;
                heading = h1;
                return;
            }
            int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(s) / 0.25));
            double h = s / n, t = 0;
            Func<double, double> k = u => k0 + dk * u;
            for (int i = 0; i < n; i++, t += h)
            {
                double mid = heading + (k(t) + k(t + h)) * h / 4;
                x += h * Math.Sin(mid); y += h * Math.Cos(mid);
                heading += (k(t) + k(t + h)) * h / 2;
            }
        }

        static void EndPose(IntPtr v, out double x, out double y, out double heading) { Pose((void*)v, Len(v), out x, out y, out heading); }

        /// <summary>Restates each vertex after <paramref name="from"/> from the end of the one before it.</summary>
        static void Cascade(Wellemex.Alignments.Alignment* p, int from)
        {
            var v = V(p);
            for (int i = Math.Max(from, 0) + 1; i < v.Count; i++)
            {
                double x, y, h;
                EndPose(v[i - 1], out x, out y, out h);
                Heap.D((void*)v[i], 8, Pk(v[i - 1]) + Len(v[i - 1]));
                Heap.D((void*)v[i], 16, x); Heap.D((void*)v[i], 24, y);
                Heap.D((void*)v[i], 32, (h * 180 / Math.PI % 360 + 360) % 360);
            }
        }

        public static void AlignmentReverse(Wellemex.Alignments.Alignment* p)
        {
            var v = V(p);
            double pk = FirstPk(p);
            var reversed = new List<IntPtr>();
            for (int i = v.Count - 1; i >= 0; i--)
            {
                double x, y, h;
                EndPose(v[i], out x, out y, out h);
                Heap.D((void*)v[i], 8, pk); pk += Len(v[i]);
                Heap.D((void*)v[i], 16, x); Heap.D((void*)v[i], 24, y);
                Heap.D((void*)v[i], 32, ((h * 180 / Math.PI + 180) % 360 + 360) % 360);
                double r = Heap.D((void*)v[i], 40), r0 = Heap.D((void*)v[i], 64);
                if (Heap.I((void*)v[i], 0) == 2) { Heap.D((void*)v[i], 64, -r); r = r0; }
                Heap.D((void*)v[i], 40, -r);
                reversed.Add(v[i]);
            }
            v.Clear(); v.AddRange(reversed);
        }

        /// <summary>Splits the element holding the vertex's pk there, leaving the geometry as it was.</summary>
        public static void AddSingularPoint(Wellemex.Alignments.Alignment* p, AlignmentVertex* vertex)
        {
            double pk = Heap.D(vertex, 8);
            int i = FindPK(p, pk);
            if (i < 0) { push_back((AlignmentVertexVector*)p, vertex); return; }
            var v = V(p);
            double s = pk - Pk(v[i]), x, y, h;
            if (s <= 1e-9) return;
            Pose((void*)v[i], s, out x, out y, out h);
            var nv = Heap.Copy((void*)v[i], VertexSize);
            Heap.D(nv, 8, pk); Heap.D(nv, 16, x); Heap.D(nv, 24, y);
            Heap.D(nv, 32, (h * 180 / Math.PI % 360 + 360) % 360);
            Heap.D(nv, 56, Len(v[i]) - s);
            Heap.D((void*)v[i], 56, s);
            if (Heap.I(nv, 0) == 2)
            {
                // A clothoid's first part ends, and its second part starts, with the curvature at the split.
                double k0, dk;
                Curvature(nv, out k0, out dk);
                double ks = k0 + dk * s;
                Heap.D(nv, 64, ks == 0 ? 0 : 1 / ks); Heap.D((void*)v[i], 40, ks == 0 ? 0 : 1 / ks);
            }
            v.Insert(i + 1, (IntPtr)nv);
            Heap.Sync(p);
        }

        public static void EditOnCascade(Wellemex.Alignments.Alignment* p, uint i, AlignmentVertex* vertex)
        {
            assign(at((AlignmentVertexVector*)p, i), vertex);
            Cascade(p, (int)i);
        }

        public static void RemoveOnCascade(Wellemex.Alignments.Alignment* p, uint i)
        {
            erase((AlignmentVertexVector*)p, i, 1);
            Cascade(p, (int)i - 1);
        }

        public static bool Sort(Wellemex.Alignments.Alignment* p, bool ascending)
        {
            var v = V(p);
            var sorted = (ascending ? v.OrderBy(Pk) : v.OrderByDescending(Pk)).ToList();
            v.Clear(); v.AddRange(sorted);
            return true;
        }

        /// <summary>Points (x, y pairs) along the alignment, every curveStep on curves, offset to the right.</summary>
        public static void ToPolyline(Wellemex.Alignments.Alignment* p, double curveStep, double offset, List<double> xy, List<int> types, List<double> pks)
        {
            var v = V(p);
            for (int i = 0; i < v.Count; i++)
            {
                int type = Heap.I((void*)v[i], 0);
                double len = Len(v[i]);
                int n = type == 0 || curveStep <= 0 ? 1 : Math.Max(1, (int)Math.Ceiling(len / curveStep));
                for (int j = 0; j <= n; j++)
                {
                    if (j == n && i < v.Count - 1) break;
                    double x, y, h, s = len * j / n;
                    Pose((void*)v[i], s, out x, out y, out h);
                    xy.Add(x + offset * Math.Cos(h)); xy.Add(y - offset * Math.Sin(h));
                    types.Add(type); pks.Add(Pk(v[i]) + s);
                }
            }
        }

        // ---- dimensions: {double pk, x, y, normalX, normalY, dirX, dirY; int size; text vector at 60} ----

        public static AlignmentDimension* __ctor(AlignmentDimension* p, AlignmentDimension* other)
        {
            Buffer.MemoryCopy(other, p, DimensionSize, DimensionSize);
            void* texts = (byte*)p + 60, otherTexts = (byte*)other + 60;
            foreach (var t in Heap.Items(otherTexts)) Heap.PushBack(texts, (void*)t, TextSize);
            Heap.Sync(texts);
            return p;
        }

        public static void __dtor(AlignmentDimension* p) { Heap.Free((byte*)p + 60); }
        public static AlignmentDimensionText* at(AlignmentDimensionTextVector* v, uint i) { return (AlignmentDimensionText*)Heap.At(v, i); }
        public static AlignmentDimension* at(AlignmentDimensionVector* v, uint i) { return (AlignmentDimension*)Heap.At(v, i); }

        public static void __dtor(AlignmentDimensionVector* v)
        {
            foreach (var d in Heap.Items(v)) __dtor((AlignmentDimension*)d);
            Heap.Free(v);
        }

        /// <summary>Ticks every shortDelta (long at multiples of longDelta) and, if asked, at each vertex.</summary>
        public static AlignmentDimensionVector* Dimensions(Wellemex.Alignments.Alignment* p, double fromPk, double toPk, bool markSingularPoints, double shortDelta, double longDelta)
        {
            var result = (AlignmentDimensionVector*)Heap.New(8);
            var ticks = new SortedDictionary<double, int>();
            if (shortDelta > 0)
                for (double pk = Math.Ceiling(fromPk / shortDelta) * shortDelta; pk <= toPk + 1e-9; pk += shortDelta)
                    ticks[pk] = longDelta > 0 && Math.Abs(pk / longDelta - Math.Round(pk / longDelta)) < 1e-9 ? 1 : 0;
            if (markSingularPoints)
                foreach (var v in V(p))
                    if (Pk(v) >= fromPk && Pk(v) <= toPk) ticks[Pk(v)] = 2;
            void* d = Heap.New(DimensionSize);
            void* text = Heap.New(TextSize);
            foreach (var tick in ticks)
            {
                int i = FindPK(p, tick.Key);
                if (i < 0) continue;
                double x, y, h;
                Pose((void*)V(p)[i], tick.Key - Pk(V(p)[i]), out x, out y, out h);
                Heap.D(d, 0, tick.Key); Heap.D(d, 8, x); Heap.D(d, 16, y);
                Heap.D(d, 24, Math.Cos(h)); Heap.D(d, 32, -Math.Sin(h));
                Heap.D(d, 40, Math.Sin(h)); Heap.D(d, 48, Math.Cos(h));
                Heap.I(d, 56, tick.Value);
                Heap.I(text, 0, 1); Heap.I(text, 4, 0);
                Heap.Str(text, 8, TextSize - 8, tick.Key.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
                var copy = Heap.New(DimensionSize);
                Buffer.MemoryCopy(d, copy, DimensionSize, DimensionSize);
                Heap.PushBack((byte*)copy + 60, text, TextSize);
                Heap.Items(result).Add((IntPtr)copy);
            }
            Heap.Delete(d); Heap.Delete(text);
            Heap.Sync(result);
            return result;
        }
    }
}
