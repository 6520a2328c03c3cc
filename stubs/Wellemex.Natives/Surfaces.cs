// Stand-in for the native TIN library behind Wellemex.Wrappers.Surfaces and the progress object of
// Wellemex.Wrappers.IO. A surface keeps its points and triangles in a side table keyed by its
// address; TriangulatePoints is a plain Bowyer-Watson Delaunay triangulation. Iterator blocks hold the
// surface's address at offset 0 and a position at offset 8 (and, for triangle nodes, side 12 and edge 16).
using System;
using System.Collections.Generic;
using System.Linq;
using NSurface = Wellemex.Surfaces.Surface;
using NEdgeNode = Wellemex.Surfaces.Iterators.TEdgeNode;
using NEdgeIterator = Wellemex.Surfaces.Iterators.TEdgeIterator;
using NTriangleNode = Wellemex.Surfaces.Iterators.TTriangleNode;
using NTriangleIterator = Wellemex.Surfaces.Iterators.TTriangleIterator;
using NProgress = Wellemex.IO.ProgressIndicator;

namespace Wellemex.Surfaces
{
    public struct Surface { }

    /// <summary>The state of a native surface.</summary>
    public class SurfaceData
    {
        public readonly List<double[]> Points = new List<double[]>();
        public readonly List<int[]> Triangles = new List<int[]>();
        public double MaxLength;

        static readonly Dictionary<IntPtr, SurfaceData> all = new Dictionary<IntPtr, SurfaceData>();

        public static unsafe SurfaceData Of(void* surface)
        {
            SurfaceData d;
            if (!all.TryGetValue((IntPtr)surface, out d)) all[(IntPtr)surface] = d = new SurfaceData();
            return d;
        }

        public static unsafe void Drop(void* surface) { all.Remove((IntPtr)surface); }

        public double[] P(int i) { return Points[i]; }

        public double Area(int[] t, bool in3d)
        {
            double[] a = P(t[0]), b = P(t[1]), c = P(t[2]);
            double ux = b[0] - a[0], uy = b[1] - a[1], uz = in3d ? b[2] - a[2] : 0;
            double vx = c[0] - a[0], vy = c[1] - a[1], vz = in3d ? c[2] - a[2] : 0;
            double cx = uy * vz - uz * vy, cy = uz * vx - ux * vz, cz = ux * vy - uy * vx;
            return Math.Sqrt(cx * cx + cy * cy + cz * cz) / 2;
        }

        public double EdgeLength(int i, int j) { return Math.Sqrt(Math.Pow(P(i)[0] - P(j)[0], 2) + Math.Pow(P(i)[1] - P(j)[1], 2)); }

        public IEnumerable<long> Edges(int[] t)
        {
            for (int k = 0; k < 3; k++)
            {
                int a = t[k], b = t[(k + 1) % 3];
                yield return ((long)Math.Min(a, b) << 32) | (uint)Math.Max(a, b);
            }
        }

        public uint RemoveTriangles(Func<int[], bool> remove) { return (uint)Triangles.RemoveAll(t => remove(t)); }

        /// <summary>Bowyer-Watson over the points' x, y.</summary>
        public bool Triangulate()
        {
            Triangles.Clear();
            int n = Points.Count;
            if (n < 3) return false;
            double minX = Points.Min(p => p[0]), minY = Points.Min(p => p[1]);
            double span = Math.Max(Points.Max(p => p[0]) - minX, Points.Max(p => p[1]) - minY) + 1;
            var pts = Points.Select(p => new[] { p[0], p[1] }).ToList();
            pts.Add(new[] { minX - 10 * span, minY - 10 * span });
            pts.Add(new[] { minX + 20 * span, minY - 10 * span });
            pts.Add(new[] { minX + 5 * span, minY + 20 * span });
            var tris = new List<int[]> { new[] { n, n + 1, n + 2 } };
            for (int i = 0; i < n; i++)
            {
                var bad = tris.Where(t => InCircle(pts, t, pts[i])).ToList();
                var edges = bad.SelectMany(t => new[] { new[] { t[0], t[1] }, new[] { t[1], t[2] }, new[] { t[2], t[0] } })
                    .GroupBy(e => ((long)Math.Min(e[0], e[1]) << 32) | (uint)Math.Max(e[0], e[1]))
                    .Where(g => g.Count() == 1).Select(g => g.First()).ToList();
                tris.RemoveAll(bad.Contains);
                foreach (var e in edges) tris.Add(new[] { e[0], e[1], i });
            }
            Triangles.AddRange(tris.Where(t => t.All(v => v < n)));
            return Triangles.Count > 0;
        }

        static bool InCircle(List<double[]> p, int[] t, double[] q)
        {
            double[] a = p[t[0]], b = p[t[1]], c = p[t[2]];
            double ax = a[0] - q[0], ay = a[1] - q[1], bx = b[0] - q[0], by = b[1] - q[1], cx = c[0] - q[0], cy = c[1] - q[1];
            double det = (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay);
            double orient = (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);
            return orient > 0 ? det > 0 : det < 0;
        }
    }
}

namespace Wellemex.Surfaces.Iterators
{
    public struct TEdgeNode { }
    public struct TEdgeIterator { }
    public struct TTriangleNode { }
    public struct TTriangleIterator { }
}

namespace Wellemex.IO
{
    /// <summary>Native progress object: resolution (double at 0) and cancelled flag (int at 8).</summary>
    public unsafe struct ProgressIndicator
    {
        public static void SetResolution(NProgress* p, double resolution) { if (p != null) Heap.D(p, 0, resolution); }
        public static void Cancel(NProgress* p) { if (p != null) Heap.I(p, 8, 1); }
        public static void Dispose(NProgress* p, int flags) { Heap.Delete(p); }
        public static bool Cancelled(NProgress* p) { return p != null && Heap.I(p, 8) != 0; }
    }
}

namespace Wellemex.Wrappers.Surfaces
{
    using Wellemex.Surfaces;

    public static unsafe class NativeMethods
    {
        public static void* OperatorNew(ulong size) { return Heap.New(size); }
        public static void OperatorDelete(void* p, ulong size) { SurfaceData.Drop(p); Heap.Delete(p); }

        static SurfaceData S(void* s) { return SurfaceData.Of(s); }

        public static NSurface* SurfaceConstruct(NSurface* s) { S(s); return s; }
        public static void SurfaceInitialize(NSurface* s) { S(s).Points.Clear(); S(s).Triangles.Clear(); S(s).MaxLength = 0; }
        public static void SurfaceCopyParameters(NSurface* s, NSurface* other) { S(s).MaxLength = S(other).MaxLength; }
        public static void SurfaceDestroyTriangulation(NSurface* s) { S(s).Triangles.Clear(); }
        public static double SurfaceArea2D(NSurface* s) { return S(s).Triangles.Sum(t => S(s).Area(t, false)); }
        public static double SurfaceArea3D(NSurface* s) { return S(s).Triangles.Sum(t => S(s).Area(t, true)); }
        public static uint SurfaceTriangleCount(NSurface* s) { return (uint)S(s).Triangles.Count; }
        public static uint SurfaceEdgeCount(NSurface* s) { return (uint)S(s).Triangles.SelectMany(S(s).Edges).Distinct().Count(); }
        public static uint SurfaceVertexCount(NSurface* s) { return (uint)S(s).Points.Count; }
        public static bool SurfaceTriangulatePoints(NSurface* s, NProgress* progress) { return !NProgress.Cancelled(progress) && S(s).Triangulate(); }
        public static double SurfaceGetMaxLength(NSurface* s) { return S(s).MaxLength; }

        /// <summary>Keeps the length and drops the triangles with a longer side; returns how many went.</summary>
        public static uint SurfaceSetMaxLength(NSurface* s, double length, NProgress* progress)
        {
            var d = S(s);
            d.MaxLength = length;
            return length <= 0 ? 0 : d.RemoveTriangles(t => Enumerable.Range(0, 3).Any(k => d.EdgeLength(t[k], t[(k + 1) % 3]) > length));
        }

        public static uint SurfaceRemoveEdgesByLength(NSurface* s, double minLength, double maxLength, NProgress* progress)
        {
            var d = S(s);
            return d.RemoveTriangles(t => Enumerable.Range(0, 3).Select(k => d.EdgeLength(t[k], t[(k + 1) % 3])).Any(l => l < minLength || l > maxLength));
        }

        public static bool SurfaceOffsetHeights(NSurface* s, double offset, NProgress* progress)
        {
            foreach (var p in S(s).Points) p[2] += offset;
            return true;
        }

        /// <summary>Drops the triangles whose centroid lies inside (or outside) the contour.</summary>
        public static bool SurfaceRemoveContour(NSurface* s, double[] xy, bool interior, NProgress* progress)
        {
            if (xy == null || xy.Length < 6) return false;
            var d = S(s);
            d.RemoveTriangles(t =>
            {
                double cx = t.Average(i => d.P(i)[0]), cy = t.Average(i => d.P(i)[1]);
                bool inside = false;
                for (int i = 0, j = xy.Length / 2 - 1; i < xy.Length / 2; j = i++)
                    if ((xy[2 * i + 1] > cy) != (xy[2 * j + 1] > cy)
                        && cx < (xy[2 * j] - xy[2 * i]) * (cy - xy[2 * i + 1]) / (xy[2 * j + 1] - xy[2 * i + 1]) + xy[2 * i])
                        inside = !inside;
                return inside == interior;
            });
            return true;
        }

        // ---- iterators ----

        static SurfaceData Owner(void* block) { return S((void*)*(IntPtr*)block); }
        static int Pos(void* block) { return Heap.I(block, 8); }

        public static bool TEdgeNodeIsNull(NEdgeNode* n) { return *(IntPtr*)n == IntPtr.Zero; }
        public static bool TEdgeNodeIsValid(NEdgeNode* n) { return !TEdgeNodeIsNull(n) && Pos(n) >= 0 && Pos(n) < Owner(n).Triangles.SelectMany(Owner(n).Edges).Distinct().Count(); }

        public static NEdgeIterator* TEdgeIteratorConstruct(NEdgeIterator* it, NSurface* s) { *(IntPtr*)it = (IntPtr)s; return it; }
        public static void TEdgeIteratorInitialize(NEdgeIterator* it) { Heap.I(it, 8, 0); }
        public static void TEdgeIteratorSetPosition(NEdgeIterator* it, NEdgeNode* n) { Heap.I(it, 8, Pos(n)); }

        static int[] Tri(NTriangleNode* n) { return Owner(n).Triangles[Pos(n)]; }
        public static bool TTriangleNodeIsNull(NTriangleNode* n) { return *(IntPtr*)n == IntPtr.Zero; }
        public static bool TTriangleNodeIsValid(NTriangleNode* n) { return !TTriangleNodeIsNull(n) && Pos(n) >= 0 && Pos(n) < Owner(n).Triangles.Count; }
        public static bool TTriangleNodeIsDegenerated(NTriangleNode* n) { return Owner(n).Area(Tri(n), false) < 1e-12; }
        public static bool TTriangleNodeSetSide(NTriangleNode* n, int side) { if (side < 0 || side > 1) return false; Heap.I(n, 12, side); return true; }
        public static bool TTriangleNodeSetEdge(NTriangleNode* n, int edge) { if (edge < 0 || edge > 2) return false; Heap.I(n, 16, edge); return true; }
        public static bool TTriangleNodeSwapSide(NTriangleNode* n) { Heap.I(n, 12, 1 - Heap.I(n, 12)); return true; }
        public static int TTriangleNodeSide(NTriangleNode* n) { return Heap.I(n, 12); }
        public static bool TTriangleNodeHasPoint(NTriangleNode* n, int p) { return Tri(n).Contains(p); }
        public static uint TTriangleNodeNeighboursCount(NTriangleNode* n)
        {
            var d = Owner(n);
            var edges = d.Edges(Tri(n)).ToList();
            return (uint)d.Triangles.Where((t, i) => i != Pos(n) && d.Edges(t).Any(edges.Contains)).Count();
        }
        public static bool TTriangleNodeIsExterior(NTriangleNode* n) { return TTriangleNodeNeighboursCount(n) < 3; }
        /// <summary>0 inside the surface, 1 on its border.</summary>
        public static int TTriangleNodeType(NTriangleNode* n) { return TTriangleNodeIsExterior(n) ? 1 : 0; }

        static readonly Dictionary<IntPtr, HashSet<int>> iterated = new Dictionary<IntPtr, HashSet<int>>();
        static HashSet<int> Marks(NTriangleIterator* it)
        {
            HashSet<int> m;
            if (!iterated.TryGetValue((IntPtr)it, out m)) iterated[(IntPtr)it] = m = new HashSet<int>();
            return m;
        }
        public static NTriangleIterator* TTriangleIteratorConstruct(NTriangleIterator* it, NSurface* s) { *(IntPtr*)it = (IntPtr)s; return it; }
        public static void TTriangleIteratorDestruct(NTriangleIterator* it) { iterated.Remove((IntPtr)it); }
        public static bool TTriangleIteratorMarkAsIterated(NTriangleIterator* it, NTriangleNode* n) { return Marks(it).Add(Pos(n)); }
        public static bool TTriangleIteratorUnmarkIterated(NTriangleIterator* it, NTriangleNode* n) { return Marks(it).Remove(Pos(n)); }
        public static bool TTriangleIteratorIterated(NTriangleIterator* it, NTriangleNode* n) { return Marks(it).Contains(Pos(n)); }
        public static void TTriangleIteratorInitialize(NTriangleIterator* it) { Heap.I(it, 8, 0); Marks(it).Clear(); }
        public static void TTriangleIteratorRelease(NTriangleIterator* it) { Marks(it).Clear(); }
    }
}
