/*
 * Wraps a native serializer held as a raw pointer, forwarding Save to it and freeing it when
 * Dispose is called.
 */
using System;
using System.Runtime.InteropServices;

namespace Wellemex.Wrappers.Formats.LandXml
{
    public partial class LandXmlSerializer : IDisposable
    {
        protected IntPtr _NativePtr;

        public IntPtr GetNativePtr()
        {
            return _NativePtr;
        }

        private unsafe void DeleteNative()
        {
            Wellemex.Formats.LandXml.LandXmlSerializer* ptr = (Wellemex.Formats.LandXml.LandXmlSerializer*) _NativePtr;
            
            // A zero pointer skips both calls.
            if (ptr != null)
            {
                // The native destroy step runs before delete releases the memory.
                Module1.LandXmlSerializer_Destroy(ptr);
                Module1.delete(ptr, 88ul);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Save()
        {
            return Module1.LandXmlSerializer_Save((Wellemex.Formats.LandXml.LandXmlSerializer*) _NativePtr);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Native memory is released only when disposing is true, so a call with false frees
            // nothing.
            if (disposing)
                DeleteNative();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
