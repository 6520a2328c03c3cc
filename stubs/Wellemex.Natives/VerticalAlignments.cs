// Stand-in for the native vertical alignment, continued from Alignments.cs: Module1's entry points
// for it, as the wrapper calls them. Nodes {int symmetry; double pk, z, kv, tangent, kv2, tangent2, arrow,
// slope}; the agreement at node i joins the slopes before and after it with a parabola whose tangent
// length is kv * |slope change| / 2 and whose arrow is tangent^2 / (2 kv).
using System;
using System.Collections.Generic;
using System.Linq;
using Wellemex.Collections;
using NVA = Wellemex.Alignments.VerticalAlignment;
using NNode = Wellemex.Alignments.VerticalAlignNode;

namespace Wellemex.Wrappers.Alignments
{
    public static unsafe partial class Module1
    {
        const int PK = 8, Z = 16, KV = 24, T = 32, KV2 = 40, T2 = 48, ARROW = 56, SLOPE = 64;

        static List<IntPtr> N(void* p) { return Heap.Items(p); }
        static double F(IntPtr n, int field) { return Heap.D((void*)n, field); }
        static void F(IntPtr n, int field, double v) { Heap.D((void*)n, field, v); }

        public static NVA* __ctor(NVA* p) { Heap.Sync(p); return p; }
        public static void __dtor(NVA* p) { Heap.Free(p); }
        public static NNode* at(VerticalAlignNodeVector* v, uint i) { return (NNode*)Heap.At(v, i); }
        public static void push_back(VerticalAlignNodeVector* v, NNode* node) { Heap.PushBack(v, node, NodeSize); }
        public static void erase(VerticalAlignNodeVector* v, uint i, uint count) { Heap.Erase(v, i, count); }

        public static double FirstPk(NVA* p) { var n = N(p); return n.Count == 0 ? 0 : n.Min(x => F(x, PK)); }
        public static double LastPk(NVA* p) { var n = N(p); return n.Count == 0 ? 0 : n.Max(x => F(x, PK)); }
        /// <summary>Index of the last node at or before pk, -1 if none.</summary>
        public static int FindPk(NVA* p, double pk) { return N(p).FindLastIndex(x => F(x, PK) <= pk + 1e-9); }
        public static double MinHeight(NVA* p) { var n = N(p); return n.Count == 0 ? 0 : n.Min(x => F(x, Z)); }
        public static double MaxHeight(NVA* p) { var n = N(p); return n.Count == 0 ? 0 : n.Max(x => F(x, Z)); }
        /// <summary>Agreement type: 0 = none, 1 = convex (crest), 2 = concave (sag), 3 = both kinds.</summary>
        public static int SetAgreement(NVA* p)
        {
            SlopesAll(p);
            var n = N(p);
            int type = 0;
            for (int i = 1; i < n.Count - 1; i++)
            {
                double d = F(n[i], SLOPE) - F(n[i - 1], SLOPE);
                if (d < 0) type |= 1; else if (d > 0) type |= 2;
            }
            return type;
        }
        public static void Sort(NVA* p) { var s = N(p).OrderBy(x => F(x, PK)).ToList(); N(p).Clear(); N(p).AddRange(s); }
        public static bool ExistsNodeWithPk(NVA* p, double pk) { return N(p).Any(x => Math.Abs(F(x, PK) - pk) < 1e-9); }

        /// <summary>Slope change at node i (0 at the ends).</summary>
        static double Theta(void* p, uint i)
        {
            var n = N(p);
            if (i == 0 || i >= n.Count - 1) return 0;
            SlopesAll(p);
            return F(n[(int)i], SLOPE) - F(n[(int)i - 1], SLOPE);
        }

        public static bool AdjustPrevTangent(NVA* p, uint i)
        {
            var n = N(p);
            if (i == 0 || i >= n.Count) return false;
            double room = F(n[(int)i], PK) - F(n[(int)i - 1], PK) - F(n[(int)i - 1], T2);
            if (F(n[(int)i], T) <= room) return true;
            return SetTangent(p, i, Math.Max(0, room));
        }

        public static bool AdjustNextTangent(NVA* p, uint i)
        {
            var n = N(p);
            if (i + 1 >= n.Count) return false;
            double room = F(n[(int)i + 1], PK) - F(n[(int)i], PK) - F(n[(int)i + 1], T);
            if (F(n[(int)i], T2) <= room) return true;
            return SetTangent2(p, i, Math.Max(0, room));
        }

        public static void OffsetPk(NVA* p, double offset) { foreach (var x in N(p)) F(x, PK, F(x, PK) + offset); }
        public static void OffsetHeight(NVA* p, double offset) { foreach (var x in N(p)) F(x, Z, F(x, Z) + offset); }

        /// <summary>Slope of the grade leaving node i.</summary>
        public static void SetSlopes(NVA* p, uint i)
        {
            var n = N(p);
            if (i + 1 >= n.Count) { if (i < n.Count && i > 0) F(n[(int)i], SLOPE, F(n[(int)i - 1], SLOPE)); return; }
            double dx = F(n[(int)i + 1], PK) - F(n[(int)i], PK);
            F(n[(int)i], SLOPE, dx == 0 ? 0 : (F(n[(int)i + 1], Z) - F(n[(int)i], Z)) / dx);
        }
        public static void SetSlopes(NVA* p) { for (uint i = 0; i < N(p).Count; i++) SetSlopes(p, i); }
        static void SlopesAll(void* p) { SetSlopes((NVA*)p); }

        public static void RecalculateByKv(NVA* p, uint i)
        {
            var n = N(p);
            if (i >= n.Count) return;
            double th = Math.Abs(Theta(p, i));
            F(n[(int)i], T, F(n[(int)i], KV) * th / 2);
            F(n[(int)i], T2, (F(n[(int)i], KV2) != 0 ? F(n[(int)i], KV2) : F(n[(int)i], KV)) * th / 2);
            F(n[(int)i], ARROW, F(n[(int)i], KV) == 0 ? 0 : F(n[(int)i], T) * F(n[(int)i], T) / (2 * F(n[(int)i], KV)));
        }
        public static void RecalculateByKv(NVA* p) { for (uint i = 0; i < N(p).Count; i++) RecalculateByKv(p, i); }

        public static void RecalculateByTangent(NVA* p, uint i)
        {
            var n = N(p);
            if (i >= n.Count) return;
            double th = Math.Abs(Theta(p, i));
            F(n[(int)i], KV, th == 0 ? 0 : 2 * F(n[(int)i], T) / th);
            F(n[(int)i], KV2, th == 0 ? 0 : 2 * F(n[(int)i], T2) / th);
            F(n[(int)i], ARROW, th * F(n[(int)i], T) / 4);
        }
        public static void RecalculateByTangent(NVA* p) { for (uint i = 0; i < N(p).Count; i++) RecalculateByTangent(p, i); }

        static bool Inner(void* p, uint i) { return i > 0 && i + 1 < N(p).Count; }
        public static bool SetKv(NVA* p, uint i, double kv) { if (!Inner(p, i)) return false; F(N(p)[(int)i], KV, kv); F(N(p)[(int)i], KV2, kv); RecalculateByKv(p, i); return true; }
        public static bool SetTangent(NVA* p, uint i, double t) { if (!Inner(p, i)) return false; F(N(p)[(int)i], T, t); F(N(p)[(int)i], T2, t); RecalculateByTangent(p, i); return true; }
        public static bool SetArrow(NVA* p, uint i, double arrow) { double th = Math.Abs(Theta(p, i)); return th != 0 && SetTangent(p, i, 4 * arrow / th); }
        public static bool SetTangent2(NVA* p, uint i, double t) { if (!Inner(p, i)) return false; F(N(p)[(int)i], T2, t); Heap.I((void*)N(p)[(int)i], 0, 1); RecalculateByTangent(p, i); return true; }
        public static bool SetKv2(NVA* p, uint i, double kv) { if (!Inner(p, i)) return false; F(N(p)[(int)i], KV2, kv); Heap.I((void*)N(p)[(int)i], 0, 1); RecalculateByKv(p, i); return true; }

        /// <summary>Node whose agreement holds pk, -1 if pk is on a grade.</summary>
        public static int PkInAgreement(NVA* p, double pk)
        {
            var n = N(p);
            return n.FindIndex(x => F(x, PK) - F(x, T) <= pk && pk <= F(x, PK) + F(x, T2) && F(x, T) + F(x, T2) > 0);
        }
        static double At(NVA* p, double pk, int field) { int i = PkInAgreement(p, pk); return i < 0 ? 0 : F(N(p)[i], field); }
        public static double GetKv(NVA* p, double pk) { return At(p, pk, KV); }
        public static double GetTangent(NVA* p, double pk) { return At(p, pk, T); }
        public static double GetKv2(NVA* p, double pk) { return At(p, pk, KV2); }
        public static double GetTangent2(NVA* p, double pk) { return At(p, pk, T2); }
        public static int GetSymmetry(NVA* p, double pk) { int i = PkInAgreement(p, pk); return i < 0 ? 0 : Heap.I((void*)N(p)[i], 0); }
        public static double GetArrow(NVA* p, double pk) { return At(p, pk, ARROW); }

        public static bool SetHeight(NVA* p, double pk, double z)
        {
            var x = N(p).FirstOrDefault(n => Math.Abs(F(n, PK) - pk) < 1e-9);
            if (x == IntPtr.Zero) return false;
            F(x, Z, z);
            return true;
        }
        public static int PreviousNode(NVA* p, double pk) { return N(p).FindLastIndex(x => F(x, PK) < pk - 1e-9); }
        public static int NextNode(NVA* p, double pk) { return N(p).FindIndex(x => F(x, PK) > pk + 1e-9); }

        public static bool AddNode(NVA* p, double pk, double z)
        {
            if (ExistsNodeWithPk(p, pk)) return false;
            var node = Heap.New(NodeSize);
            Heap.D(node, PK, pk); Heap.D(node, Z, z);
            int i = NextNode(p, pk);
            Heap.Insert(p, i < 0 ? (uint)N(p).Count : (uint)i, node, NodeSize);
            Heap.Delete(node);
            return true;
        }

        public static void AddVerticalAlignment(NVA* p, NVA* other) { foreach (var x in N(other)) Heap.PushBack(p, (void*)x, NodeSize); }

        public static bool RemoveVerticesBetween(NVA* p, double pk1, double pk2)
        {
            int removed = N(p).RemoveAll(x => { bool r = F(x, PK) > pk1 && F(x, PK) < pk2; if (r) System.Runtime.InteropServices.Marshal.FreeHGlobal(x); return r; });
            Heap.Sync(p);
            return removed > 0;
        }

        public static void Reverse(NVA* p)
        {
            var n = N(p);
            double first = FirstPk(p), last = LastPk(p);
            foreach (var x in n)
            {
                F(x, PK, first + last - F(x, PK));
                double t = F(x, T), kv = F(x, KV);
                F(x, T, F(x, T2)); F(x, T2, t); F(x, KV, F(x, KV2)); F(x, KV2, kv);
            }
            n.Reverse();
            SlopesAll(p);
        }

        /// <summary>(pk, z) pairs along the alignment every step, parabolic within agreements.</summary>
        public static List<double> ToPolyline(NVA* p, double step)
        {
            var result = new List<double>();
            var n = N(p);
            if (n.Count == 0 || step <= 0) return result;
            SlopesAll(p);
            for (double pk = FirstPk(p); ; pk = Math.Min(pk + step, LastPk(p)))
            {
                result.Add(pk); result.Add(Height(p, pk));
                if (pk >= LastPk(p)) break;
            }
            return result;
        }

        static double Height(NVA* p, double pk)
        {
            var n = N(p);
            int i = Math.Max(0, FindPk(p, pk));
            double z = F(n[i], Z) + F(n[i], SLOPE) * (pk - F(n[i], PK));
            int a = PkInAgreement(p, pk);
            if (a > 0 && a < n.Count - 1)
            {
                double t1 = F(n[a], T), t2 = F(n[a], T2), start = F(n[a], PK) - t1;
                double g1 = F(n[a - 1], SLOPE), g2 = F(n[a], SLOPE);
                double zStart = F(n[a], Z) - g1 * t1, s = pk - start;
                z = zStart + g1 * s + (g2 - g1) * s * s / (2 * (t1 + t2));
            }
            return z;
        }
    }
}
