// Stand-in for the native PDF library behind Wellemex.Wrappers.IO.PDF: only what CanvasLayer's
// release path calls. The layer's drawing is kept by the wrapper itself.
namespace Wellemex.IO.PDF
{
    public struct CanvasLayer { }

    public static unsafe class NativePInvoke
    {
        public static void CanvasLayer_Dtor(CanvasLayer* p) { }
        public static void delete(void* p, uint size) { Heap.Delete(p); }
    }
}
