/*
 * Wraps a native canvas-settings object that a caller supplies as a raw pointer, along with a flag
 * saying whether this wrapper owns it. The object's first int field is exposed as the
 * TransformationMode enum. Dispose and the finalizer route to release methods by whether disposal
 * is explicit.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public sealed partial class CanvasSettings : IDisposable
    {
        /// <summary>
        /// The numeric values must match the int stored in the native settings, because the
        /// property casts between them directly.
        /// </summary>
        public enum TransformationMode
        {
            Identity = 0,
            Fit = 1,
            FitUniform = 2,
            Scaled = 3,
        }
        private IntPtr _nativePtr;
        /// <summary>
        /// Recorded from the constructor's takeOwnership argument; it tells whether this wrapper
        /// considers itself responsible for the native settings.
        /// </summary>
        private bool _isOwner;
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        /// <summary>
        /// Stores the pointer as given, without checks or copying; a zero pointer makes
        /// Transformation dereference null.
        /// </summary>
        public CanvasSettings(IntPtr ptr, bool takeOwnership)
        {
            _nativePtr = ptr;
            _isOwner = takeOwnership;
        }
        public unsafe TransformationMode Transformation
        {
            get
            {
                // Reads the int at the start of the native settings. A value other than 0 to 3
                // becomes an unnamed TransformationMode.
                return (TransformationMode)(*(int*)_nativePtr.ToPointer());
            }
            set
            {
                *(int*)_nativePtr.ToPointer() = ((int)(value));
            }
        }
        ~CanvasSettings()
        {
            Dispose(false);
        }
        protected void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                CloseHandle();
            }
            else
            {
                CloseHandleManaged();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Prevents a second release by the finalizer once Dispose has run.
            GC.SuppressFinalize(this);
        }
    }
}
