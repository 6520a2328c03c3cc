/*
 * Gives one managed base type for several native block kinds: canvas, grid, image, multi, stack
 * and text. Each protected constructor takes a pointer of one kind and calls the matching
 * Initialize method. That method stores the pointer and sets five delegates to that kind's delete,
 * style getter, style setter, size and pointer-wrapping routines. The public members and Dispose
 * call only these delegates, so behaviour is fixed once at construction. Each Free method releases
 * the native block only when this wrapper owns it. It then zeroes the pointer, so later calls do
 * nothing.
 */
using Wellemex.IO.PDF;
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Wellemex.Wrappers.IO.PDF
{
    public abstract partial class PdfBlock : IDisposable
    {
        /// <summary>
        /// One field holds any block kind; its real type is known only through the delegates set
        /// with it.
        /// </summary>
        protected IntPtr _nativePtr;
        /// <summary>
        /// False means the block belongs to someone else: the Free methods then leave both the
        /// native block and this pointer untouched.
        /// </summary>
        protected bool _isOwner;
        /// <summary>
        /// Set by each Initialize method to that kind's Free method; DeleteBlock calls it without a
        /// null check.
        /// </summary>
        protected Action _deletePtr;
        protected Func<Style> _getStyle;
        protected Action<Style> _setStyle;
        /// <summary>
        /// Receives the space available to the block and returns the block's size, using the
        /// kind-specific routine chosen at initialization.
        /// </summary>
        protected delegate Wellemex.Wrappers.Drawing.Size BlockSizeGetter(Wellemex.Wrappers.Drawing.Size availableSize);
        protected BlockSizeGetter _getBlockSize;
        protected Func<NativePdfBlockPtr> _toNativePdfBlock;
        private void DeleteBlock()
        {
            _deletePtr();
        }
        /// <summary>
        /// Empty, so explicit disposal differs from finalization only in that it also suppresses
        /// the finalizer.
        /// </summary>
        private void ReleaseManaged()
        {
        }
        public IntPtr GetNativePtr()
        {
            return _nativePtr;
        }
        /// <summary>
        /// Both accessors forward to the kind-specific style routines bound at construction.
        /// </summary>
        public Style BlockStyle
        {
            get { return _getStyle(); }
            set { _setStyle(value); }
        }
        public Wellemex.Wrappers.Drawing.Size BlockSize(Wellemex.Wrappers.Drawing.Size availableSize)
        {
            return _getBlockSize(availableSize);
        }
        /// <summary>
        /// Each call creates a new NativePdfBlockPtr around the current pointer.
        /// </summary>
        public NativePdfBlockPtr ToNativePdfBlock()
        {
            return _toNativePdfBlock();
        }
        /// <summary>
        /// Initialize runs first and does not read _isOwner, so it is safe to set ownership
        /// afterwards.
        /// </summary>
        protected unsafe PdfBlock(Wellemex.IO.PDF.CanvasBlock* nativeBlock, bool takeOwnership)
        {
            InitializeCanvasBlock(nativeBlock);
            _isOwner = takeOwnership;
        }
        protected unsafe void InitializeCanvasBlock(Wellemex.IO.PDF.CanvasBlock* block)
        {
            _nativePtr = new IntPtr(block);
            _deletePtr = FreeCanvasBlock;
            _getStyle = GetCanvasBlockStyle;
            _setStyle = SetCanvasBlockStyle;
            _getBlockSize = GetCanvasBlockSize;
            _toNativePdfBlock = CreateCanvasBlockPtr;
        }
        protected unsafe void FreeCanvasBlock()
        {
            // Both conditions must hold. A non-owned block is skipped, and an already-freed
            // pointer of zero is skipped too, which makes repeated disposal harmless.
            if (_isOwner && _nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.CanvasBlock* p = (Wellemex.IO.PDF.CanvasBlock*)_nativePtr.ToPointer();
                if (p != null)
                {
                    // The destructor runs on the still-allocated block, then delete frees it.
                    NativePInvoke.CanvasBlock_Dtor(p);
                    NativePInvoke.delete(p, 312u);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        protected unsafe NativePdfBlockPtr CreateCanvasBlockPtr()
        {
            // The cast to the concrete pointer type makes the compiler pick the NativePdfBlockPtr
            // constructor overload for canvas blocks.
            return new NativePdfBlockPtr((Wellemex.IO.PDF.CanvasBlock*)_nativePtr.ToPointer());
        }
        ~PdfBlock()
        {
            Dispose(false);
        }
        /// <summary>
        /// Virtual so subclasses can add their own cleanup. Both branches end in the same
        /// kind-specific delete.
        /// </summary>
        protected virtual void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                ReleaseManaged();
                // Finalization is suppressed after this, so an explicit Dispose frees the block too.
                DeleteBlock();
            }
            else
            {
                // From the finalizer the same delete runs, so an owned block that is never
                // disposed is still released when collected.
                DeleteBlock();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected unsafe PdfBlock(Wellemex.IO.PDF.BlockGrid* nativeBlock, bool takeOwnership)
        {
            InitializeBlockGrid(nativeBlock);
            _isOwner = takeOwnership;
        }
        protected unsafe void InitializeBlockGrid(Wellemex.IO.PDF.BlockGrid* block)
        {
            _nativePtr = new IntPtr(block);
            _deletePtr = FreeBlockGrid;
            _getStyle = GetBlockGridStyle;
            _setStyle = SetBlockGridStyle;
            _getBlockSize = GetBlockGridSize;
            _toNativePdfBlock = CreateBlockGridPtr;
        }
        protected unsafe void FreeBlockGrid()
        {
            if (_isOwner && _nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.BlockGrid* p = (Wellemex.IO.PDF.BlockGrid*)_nativePtr.ToPointer();
                if (p != null)
                {
                    // Grid, multi, stack and text blocks are released by one native call each.
                    // Canvas and image blocks instead get a destructor call followed by delete.
                    NativePInvoke.BlockGrid_DtorO(p, 1);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        protected unsafe NativePdfBlockPtr CreateBlockGridPtr()
        {
            // Casting to BlockGrid selects the grid overload of the NativePdfBlockPtr constructor.
            return new NativePdfBlockPtr((Wellemex.IO.PDF.BlockGrid*)_nativePtr.ToPointer());
        }
        protected unsafe PdfBlock(Wellemex.IO.PDF.ImageBlock* nativeBlock, bool takeOwnership)
        {
            InitializeImageBlock(nativeBlock);
            _isOwner = takeOwnership;
        }
        protected unsafe void InitializeImageBlock(Wellemex.IO.PDF.ImageBlock* block)
        {
            _nativePtr = new IntPtr(block);
            _deletePtr = FreeImageBlock;
            _getStyle = GetImageBlockStyle;
            _setStyle = SetImageBlockStyle;
            _getBlockSize = GetImageBlockSize;
            _toNativePdfBlock = CreateImageBlockPtr;
        }
        /// <summary>
        /// Follows the same rule as the canvas path: release only when owned and non-zero, then
        /// zero the pointer.
        /// </summary>
        protected unsafe void FreeImageBlock()
        {
            if (_isOwner && _nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.ImageBlock* p = (Wellemex.IO.PDF.ImageBlock*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.ImageBlock_Dtor(p);
                    NativePInvoke.delete(p, 368u);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        protected unsafe NativePdfBlockPtr CreateImageBlockPtr()
        {
            // The ImageBlock cast steers overload resolution to the image constructor.
            return new NativePdfBlockPtr((Wellemex.IO.PDF.ImageBlock*)_nativePtr.ToPointer());
        }
        protected unsafe PdfBlock(Wellemex.IO.PDF.MultiBlock* nativeBlock, bool takeOwnership)
        {
            InitializeMultiBlock(nativeBlock);
            _isOwner = takeOwnership;
        }
        protected unsafe void InitializeMultiBlock(Wellemex.IO.PDF.MultiBlock* block)
        {
            _nativePtr = new IntPtr(block);
            _deletePtr = FreeMultiBlock;
            _getStyle = GetMultiBlockStyle;
            _setStyle = SetMultiBlockStyle;
            _getBlockSize = GetMultiBlockSize;
            _toNativePdfBlock = CreateMultiBlockPtr;
        }
        /// <summary>
        /// The same ownership and zero checks apply; the multi-block release is a single native
        /// call.
        /// </summary>
        protected unsafe void FreeMultiBlock()
        {
            if (_isOwner && _nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.MultiBlock* p = (Wellemex.IO.PDF.MultiBlock*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.MultiBlock_DtorO(p, 1);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        protected unsafe NativePdfBlockPtr CreateMultiBlockPtr()
        {
            return new NativePdfBlockPtr((Wellemex.IO.PDF.MultiBlock*)_nativePtr.ToPointer());
        }
        protected unsafe PdfBlock(Wellemex.IO.PDF.BlockStack* nativeBlock, bool takeOwnership)
        {
            InitializeBlockStack(nativeBlock);
            _isOwner = takeOwnership;
        }
        protected unsafe void InitializeBlockStack(Wellemex.IO.PDF.BlockStack* block)
        {
            _nativePtr = new IntPtr(block);
            _deletePtr = FreeBlockStack;
            _getStyle = GetBlockStackStyle;
            _setStyle = SetBlockStackStyle;
            _getBlockSize = GetBlockStackSize;
            _toNativePdfBlock = CreateBlockStackPtr;
        }
        /// <summary>
        /// Stack blocks follow the same owned, non-zero release pattern.
        /// </summary>
        protected unsafe void FreeBlockStack()
        {
            if (_isOwner && _nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.BlockStack* p = (Wellemex.IO.PDF.BlockStack*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.BlockStack_DtorO(p, 1);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        protected unsafe NativePdfBlockPtr CreateBlockStackPtr()
        {
            return new NativePdfBlockPtr((Wellemex.IO.PDF.BlockStack*)_nativePtr.ToPointer());
        }
        protected unsafe PdfBlock(Wellemex.IO.PDF.TextBlock* nativeBlock, bool takeOwnership)
        {
            InitializeTextBlock(nativeBlock);
            _isOwner = takeOwnership;
        }
        protected unsafe void InitializeTextBlock(Wellemex.IO.PDF.TextBlock* block)
        {
            _nativePtr = new IntPtr(block);
            _deletePtr = FreeTextBlock;
            _getStyle = GetTextBlockStyle;
            _setStyle = SetTextBlockStyle;
            _getBlockSize = GetTextBlockSize;
            _toNativePdfBlock = CreateTextBlockPtr;
        }
        /// <summary>
        /// Text blocks are released the same way; afterwards the pointer is zero and further calls
        /// do nothing.
        /// </summary>
        protected unsafe void FreeTextBlock()
        {
            if (_isOwner && _nativePtr != System.IntPtr.Zero)
            {
                Wellemex.IO.PDF.TextBlock* p = (Wellemex.IO.PDF.TextBlock*)_nativePtr.ToPointer();
                if (p != null)
                {
                    NativePInvoke.TextBlock_DtorO(p, 1);
                }
                _nativePtr = System.IntPtr.Zero;
            }
        }
        protected unsafe NativePdfBlockPtr CreateTextBlockPtr()
        {
            // The TextBlock cast picks the text overload when wrapping the same address.
            return new NativePdfBlockPtr((Wellemex.IO.PDF.TextBlock*)_nativePtr.ToPointer());
        }
    }
}
