using System;

namespace Wellemex.Wrappers.IO
{

    /// <summary>
    /// An instance of this class can be used to indicate the progress of
    /// certain types of operations, like loading models, or when generating
    /// a mesh
    /// 
    /// Progress is reported by the native side, so these events are emitted
    /// on a best effort basis only. The operation may complete before reaching "100%".
    /// </summary>
    public class ProgressIndicator : IDisposable
    {

        /// <summary>
        /// Notifies the given callback of the progress of the operation
        /// </summary>
        /// <param name="progress">A number ranging [0, 100], see SetResolution</param>
        public delegate void ProgressNotificationHandlerDelegate(double progress);

        /// <summary>
        /// An event that is fired to notify interested parties of the progress of the operation
        /// </summary>
        public event ProgressNotificationHandlerDelegate ProgressNotificationEvent;

        protected ProgressNotificationHandlerDelegate _ManagedCallback;

        //Native ptr to the native object
        protected IntPtr _NativePtr;

        /// <summary>
        /// Return the pointer to the native object
        /// </summary>
        /// <returns>A pointer</returns>
        public IntPtr GetNativePtr() { return _NativePtr; }

        /// <summary>
        /// Reduce (or increase) the resolution of this progress indicator so that `ProgressNotificationEvent` is
        /// fired more (or less) often.
        /// </summary>
        /// <param name="resolution">The new resolution</param>
        public unsafe void SetResolution(double resolution)
        {
            // Dereferences _NativePtr without a check, so it must point to a live native tracker.
            Wellemex.IO.ProgressIndicator.SetResolution(((Wellemex.IO.ProgressIndicator*)_NativePtr.ToPointer()), resolution);
        }

        /// <summary>
        /// Cancel whatever operation is tracking this ProgressIndicator
        /// </summary>
        public unsafe void Cancel()
        {
            Wellemex.IO.ProgressIndicator.Cancel(((Wellemex.IO.ProgressIndicator*)_NativePtr.ToPointer()));
        }


        /// <summary>
        /// Raises the `ProgressNotificationEvent` assosiated with this instance
        /// </summary>
        protected void HandleProgress(System.Double progress)
        {
            // The delegate is read once into a local, so a handler removed on another thread after
            // the null check cannot leave a null to be invoked. With no subscribers, nothing
            // happens.
            global::Wellemex.Wrappers.IO.ProgressIndicator.ProgressNotificationHandlerDelegate evt = this.ProgressNotificationEvent;
            evt?.Invoke(progress);
        }

        protected virtual void Dispose(System.Boolean disposing)
        {
            // The native tracker is freed only on the explicit Dispose path. A call with false
            // releases nothing.
            if (disposing)
            {
                Dispose_unmanaged();
            }
        }
        private unsafe void Dispose_unmanaged()
        {
            Wellemex.IO.ProgressIndicator* ptr = ((Wellemex.IO.ProgressIndicator*)_NativePtr.ToPointer());
            // A zero pointer means there is no native tracker, so the native dispose is skipped;
            // it is zeroed after the dispose, so a second Dispose releases nothing.
            if ((ptr != null))
            {
                Wellemex.IO.ProgressIndicator.Dispose(ptr, 1);
                _NativePtr = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
this.Dispose(true);
// The native tracker was already released above, so finalization is skipped for this instance.
GC.SuppressFinalize(this);
        }

    }
}
