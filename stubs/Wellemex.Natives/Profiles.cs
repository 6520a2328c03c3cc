// Stand-in for the native profile library behind Wellemex.Wrappers.Profiles. A cross section is a
// vector of 16-byte nodes {double pk (or, skewed, inclination); int id}, the id naming the node's points
// (lateral distance, height) in a side table, so copies of a node share them. A longitudinal profile is a
// vector of 272-byte nodes {double pk; double height}.
using System;
using System.Collections.Generic;
using System.Linq;
using Wellemex.Collections;
using Wellemex.Profiles;
using NLongitudinal = Wellemex.Profiles.Longitudinal;

namespace Wellemex.Profiles
{
    public struct CrossSection { }
    public struct CrossSectionNode { }
    public struct SkewedCrossSection { }
    public struct SkewedCrossSectionNode { }
    public struct Longitudinal { }
    public struct LongProfileNode { }
}

namespace Wellemex.Collections
{
    public struct NodeList { }
}

namespace Wellemex.Wrappers.Profiles
{
    public static unsafe class Module1
    {
        public const int NodeSize = 16;
        static readonly Dictionary<int, List<double[]>> points = new Dictionary<int, List<double[]>>();
        static int lastId;

        public static void* @new(ulong size) { return Heap.New(size); }
        public static void delete(void* p, ulong size) { Heap.Delete(p); }

        public static CrossSection* CrossSection_Construct(CrossSection* p) { Heap.Sync(p); return p; }
        public static void CrossSection_Destruct(void* p) { Heap.Free(p); }

        /// <summary>Appends a node at pk with the given (distance, height) points.</summary>
        public static void AddNode(CrossSection* p, double pk, List<double[]> nodePoints)
        {
            var node = Heap.New(NodeSize);
            Heap.D(node, 0, pk);
            Heap.I(node, 8, ++lastId);
            points[lastId] = nodePoints.OrderBy(q => q[0]).ToList();
            Heap.PushBack(p, node, NodeSize);
            Heap.Delete(node);
        }

        static double Pk(IntPtr n) { return Heap.D((void*)n, 0); }

        public static int CrossSection_FindPrevPk(CrossSection* p, double pk) { var n = Heap.Items(p); int best = -1; for (int i = 0; i < n.Count; i++) if (Pk(n[i]) < pk && (best < 0 || Pk(n[i]) > Pk(n[best]))) best = i; return best; }
        public static int CrossSection_FindNextPk(CrossSection* p, double pk) { var n = Heap.Items(p); int best = -1; for (int i = 0; i < n.Count; i++) if (Pk(n[i]) > pk && (best < 0 || Pk(n[i]) < Pk(n[best]))) best = i; return best; }
        public static CrossSectionNode* CrossSection_Get(CrossSection* p, uint i) { return (CrossSectionNode*)Heap.At(p, i); }
        public static void CrossSection_Add(CrossSection* p, CrossSectionNode* node) { Heap.PushBack(p, node, NodeSize); }
        public static void CrossSection_Remove(CrossSection* p, uint i, uint count) { Heap.Erase(p, i, count); }
        public static void CrossSectionNode_Delete(CrossSectionNode* node, int flags) { if ((flags & 1) != 0) Heap.Delete(node); }

        /// <summary>Height of node pos at the lateral distance, interpolated between its points (NaN if outside).</summary>
        public static double CrossSection_HeightAtDistance(CrossSection* p, uint pos, double distance)
        {
            List<double[]> pts;
            if (!points.TryGetValue(Heap.I(Heap.At(p, pos), 8), out pts)) return double.NaN;
            return Interpolate(pts, distance);
        }

        public static double Interpolate(List<double[]> pts, double x)
        {
            for (int i = 0; i + 1 < pts.Count; i++)
                if (pts[i][0] <= x && x <= pts[i + 1][0])
                    return pts[i + 1][0] == pts[i][0] ? pts[i][1] : pts[i][1] + (pts[i + 1][1] - pts[i][1]) * (x - pts[i][0]) / (pts[i + 1][0] - pts[i][0]);
            return pts.Count == 1 && pts[0][0] == x ? pts[0][1] : double.NaN;
        }

        /// <summary>Height at pk and distance, interpolated between the nodes around pk.</summary>
        public static double CrossSection_HeightAtPk(CrossSection* p, double pk, double distance)
        {
            var n = Heap.Items(p);
            int at = n.FindIndex(x => Pk(x) == pk);
            if (at >= 0) return CrossSection_HeightAtDistance(p, (uint)at, distance);
            int prev = CrossSection_FindPrevPk(p, pk), next = CrossSection_FindNextPk(p, pk);
            if (prev < 0 || next < 0) return double.NaN;
            double h0 = CrossSection_HeightAtDistance(p, (uint)prev, distance), h1 = CrossSection_HeightAtDistance(p, (uint)next, distance);
            return h0 + (h1 - h0) * (pk - Pk(n[prev])) / (Pk(n[next]) - Pk(n[prev]));
        }

        public static int SkewedCrossSection_FindPk(SkewedCrossSection* p, double pk) { return Heap.Items(p).FindIndex(x => Pk(x) == pk); }
        public static SkewedCrossSectionNode* SkewedCrossSection_Get(SkewedCrossSection* p, uint i) { return (SkewedCrossSectionNode*)Heap.At(p, i); }
        public static void SkewedCrossSection_Add(SkewedCrossSection* p, SkewedCrossSectionNode* node) { Heap.PushBack(p, node, NodeSize); }
        public static void SkewedCrossSection_Remove(SkewedCrossSection* p, uint i, uint count) { Heap.Erase(p, i, count); }
        public static void SkewedCrossSectionNode_Delete(SkewedCrossSectionNode* node, int flags) { if ((flags & 1) != 0) Heap.Delete(node); }
    }

    public static unsafe class NativeModule
    {
        public const int NodeSize = 272;

        public static void* @new(ulong size) { return Heap.New(size); }
        public static void delete(void* p, ulong size) { Heap.Delete(p); }

        static List<IntPtr> N(void* p) { return Heap.Items(p); }
        static double Pk(IntPtr n) { return Heap.D((void*)n, 0); }
        static double H(IntPtr n) { return Heap.D((void*)n, 8); }

        public static NLongitudinal* void_Longitudinal_Longitudinal_ptrvoid_Longitudinal_ptr(NLongitudinal* p) { Heap.Sync(p); return p; }
        public static NLongitudinal* void_Longitudinal_Longitudinal_ptr_Longitudinal_ptrvoid_Longitudinal_ptr(NLongitudinal* p, NLongitudinal* other)
        {
            foreach (var n in N(other)) Heap.PushBack(p, (void*)n, NodeSize);
            Heap.Sync(p);
            return p;
        }
        public static void void_Longitudinal_dtor_Longitudinal_ptr(NLongitudinal* p) { Heap.Free(p); }

        /// <summary>Appends a node (pk, height).</summary>
        public static void AddNode(NLongitudinal* p, double pk, double height)
        {
            var node = Heap.New(NodeSize);
            Heap.D(node, 0, pk); Heap.D(node, 8, height);
            Heap.PushBack(p, node, NodeSize);
            Heap.Delete(node);
        }

        public static void void_Longitudinal_Sort_Longitudinal_ptr(NLongitudinal* p) { var s = N(p).OrderBy(Pk).ToList(); N(p).Clear(); N(p).AddRange(s); }
        public static void void_Longitudinal_OffsetPKs_dbl_Longitudinal_ptr(NLongitudinal* p, double offset) { foreach (var n in N(p)) Heap.D((void*)n, 0, Pk(n) + offset); }
        public static void void_Longitudinal_OffsetHeights_dbl_Longitudinal_ptr(NLongitudinal* p, double offset) { foreach (var n in N(p)) Heap.D((void*)n, 8, H(n) + offset); }
        public static double dbl_Longitudinal_MinHeight_void_Longitudinal_ptr(NLongitudinal* p) { return N(p).Count == 0 ? 0 : N(p).Min(H); }
        public static double dbl_Longitudinal_MaxHeight_void_Longitudinal_ptr(NLongitudinal* p) { return N(p).Count == 0 ? 0 : N(p).Max(H); }
        public static double dbl_Longitudinal_Length_void_Longitudinal_ptr(NLongitudinal* p) { return N(p).Count == 0 ? 0 : N(p).Max(Pk) - N(p).Min(Pk); }

        static List<double> Slopes(NLongitudinal* p)
        {
            var n = N(p).OrderBy(Pk).ToList();
            var slopes = new List<double>();
            for (int i = 0; i + 1 < n.Count; i++)
                if (Pk(n[i + 1]) != Pk(n[i])) slopes.Add((H(n[i + 1]) - H(n[i])) / (Pk(n[i + 1]) - Pk(n[i])));
            return slopes;
        }
        public static double dbl_Longitudinal_AvgSlope_void_Longitudinal_ptr(NLongitudinal* p)
        {
            var n = N(p).OrderBy(Pk).ToList();
            return n.Count < 2 || Pk(n[n.Count - 1]) == Pk(n[0]) ? 0 : (H(n[n.Count - 1]) - H(n[0])) / (Pk(n[n.Count - 1]) - Pk(n[0]));
        }
        public static double dbl_Longitudinal_MinSlope_void_Longitudinal_ptr(NLongitudinal* p) { return Slopes(p).DefaultIfEmpty(0).Min(); }
        public static double dbl_Longitudinal_MaxSlope_void_Longitudinal_ptr(NLongitudinal* p) { return Slopes(p).DefaultIfEmpty(0).Max(); }
        public static int int_Longitudinal_ExistsNode_dbl_dbl_Longitudinal_ptr(NLongitudinal* p, double pk, double height) { return N(p).FindIndex(n => Pk(n) == pk && H(n) == height); }
        public static int int_Longitudinal_ExistsPk_dbl_Longitudinal_ptr(NLongitudinal* p, double pk) { return N(p).FindIndex(n => Pk(n) == pk); }

        /// <summary>Height at pk, interpolated between the nodes around it (NaN outside the profile).</summary>
        public static double dbl_Longitudinal_Height_dbl_Longitudinal_ptr(NLongitudinal* p, double pk)
        {
            return Module1.Interpolate(N(p).Select(n => new[] { Pk(n), H(n) }).OrderBy(n => n[0]).ToList(), pk);
        }

        public static void void_Longitudinal_Add_uint_LongProfileNode_ptr_Longitudinal_ptr(NodeList* p, uint i, LongProfileNode* node) { Heap.Insert(p, i, node, NodeSize); }
        public static void void_Longitudinal_Add_LongProfileNode_ptr_Longitudinal_ptr(NodeList* p, LongProfileNode* node) { Heap.PushBack(p, node, NodeSize); }
        public static LongProfileNode* LongProfileNode_ptr_Longitudinal_Get_uint_Longitudinal_ptr(NodeList* p, uint i) { return (LongProfileNode*)Heap.At(p, i); }
        public static void void_Longitudinal_Remove_uint_uint_Longitudinal_ptr(NodeList* p, uint i, uint count) { Heap.Erase(p, i, count); }
    }
}
