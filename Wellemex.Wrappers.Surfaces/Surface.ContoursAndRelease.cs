using System;
using Wellemex.Wrappers.IO;

namespace Wellemex.Wrappers.Surfaces
{
    /// <summary>
    /// Members of Surface that its other overloads and Dispose call, over the native methods.
    /// </summary>
    public partial class Surface
    {
        /// <summary>
        /// Removes the triangles inside the contour, given as x, y pairs.
        /// </summary>
        public unsafe bool RemoveContourInterior(double[] contourXY, ProgressIndicator progressIndicator)
        {
            return NativeMethods.SurfaceRemoveContour((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), contourXY, true, Progress(progressIndicator));
        }

        /// <summary>
        /// Removes the triangles outside the contour, given as x, y pairs.
        /// </summary>
        public unsafe bool RemoveContourExterior(double[] contourXY, ProgressIndicator progressIndicator)
        {
            return NativeMethods.SurfaceRemoveContour((Wellemex.Surfaces.Surface*)(nativePtr.ToPointer()), contourXY, false, Progress(progressIndicator));
        }

        static unsafe Wellemex.IO.ProgressIndicator* Progress(ProgressIndicator progressIndicator)
        {
            return progressIndicator == null ? null : (Wellemex.IO.ProgressIndicator*)(progressIndicator.GetNativePtr().ToPointer());
        }

        unsafe private void DeleteNative()
        {
            if (nativePtr != IntPtr.Zero)
                NativeMethods.OperatorDelete(nativePtr.ToPointer(), 272ul);
            nativePtr = IntPtr.Zero;
        }
    }
}
