// Stand-in for the native heap and vectors of the wrapper libraries: blocks come from the process heap
// (zeroed), a vector keeps its elements as separate blocks in a side table keyed by the vector's address
// and mirrors its element count in the int at offset 4, where the wrappers read it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Wellemex
{
    internal static unsafe class Heap
    {
        static readonly Dictionary<IntPtr, List<IntPtr>> vectors = new Dictionary<IntPtr, List<IntPtr>>();

        public static void* New(ulong size)
        {
            IntPtr p = Marshal.AllocHGlobal((IntPtr)(long)size);
            byte* b = (byte*)p;
            for (ulong i = 0; i < size; i++) b[i] = 0;
            return (void*)p;
        }

        public static void Delete(void* p)
        {
            if (p == null) return;
            Free(p);
            Marshal.FreeHGlobal((IntPtr)p);
        }

        public static void* Copy(void* src, ulong size)
        {
            byte* dst = (byte*)New(size);
            Buffer.MemoryCopy(src, dst, (long)size, (long)size);
            return dst;
        }

        /// <summary>The elements of the vector at <paramref name="vec"/> (created empty on first use).</summary>
        public static List<IntPtr> Items(void* vec)
        {
            List<IntPtr> items;
            if (!vectors.TryGetValue((IntPtr)vec, out items))
                vectors[(IntPtr)vec] = items = new List<IntPtr>();
            return items;
        }

        /// <summary>Writes the element count where the wrappers read it (offset 4).</summary>
        public static void Sync(void* vec)
        {
            *(int*)((byte*)vec + 4) = Items(vec).Count;
        }

        public static void PushBack(void* vec, void* elem, ulong size)
        {
            Items(vec).Add((IntPtr)Copy(elem, size));
            Sync(vec);
        }

        public static void Insert(void* vec, uint i, void* elem, ulong size)
        {
            Items(vec).Insert((int)i, (IntPtr)Copy(elem, size));
            Sync(vec);
        }

        public static void Erase(void* vec, uint i, uint count)
        {
            var items = Items(vec);
            int n = (int)Math.Min(count, (uint)Math.Max(0, items.Count - (int)i));
            for (int k = 0; k < n; k++) Marshal.FreeHGlobal(items[(int)i + k]);
            items.RemoveRange((int)i, n);
            Sync(vec);
        }

        public static void* At(void* vec, uint i)
        {
            return (void*)Items(vec)[(int)i];
        }

        /// <summary>Frees the elements of a vector that lives at <paramref name="vec"/>, if any.</summary>
        public static void Free(void* vec)
        {
            List<IntPtr> items;
            if (!vectors.TryGetValue((IntPtr)vec, out items)) return;
            foreach (var e in items) Marshal.FreeHGlobal(e);
            vectors.Remove((IntPtr)vec);
        }

        public static double D(void* p, int offset) { return *(double*)((byte*)p + offset); }
        public static void D(void* p, int offset, double v) { *(double*)((byte*)p + offset) = v; }
        public static int I(void* p, int offset) { return *(int*)((byte*)p + offset); }
        public static void I(void* p, int offset, int v) { *(int*)((byte*)p + offset) = v; }

        /// <summary>Writes <paramref name="s"/> as a NUL-terminated UTF-8 string of at most size-1 bytes.</summary>
        public static void Str(void* p, int offset, int size, string s)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s ?? "");
            int n = Math.Min(bytes.Length, size - 1);
            Marshal.Copy(bytes, 0, (IntPtr)((byte*)p + offset), n);
            ((byte*)p)[offset + n] = 0;
        }

        public static string Str(void* p, int offset)
        {
            byte* s = (byte*)p + offset;
            int n = 0;
            while (s[n] != 0) n++;
            return System.Text.Encoding.UTF8.GetString(s, n);
        }
    }
}
