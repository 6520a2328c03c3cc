// Stand-in for the OpenTkControl package's ThreadOpenTkControl (not served): a WPF element that
// renders with OpenGL on a thread of its own. A hidden OpenTK window on that thread holds the GL
// context; GlRender is raised there with the element's size after each RequestRepaint (or
// continuously), and GlCleanup once the element is unloaded. The frames are not shown on screen.
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace OpenTkControl
{
    public abstract class OpenTkControlBase : FrameworkElement
    {
        public class GlRenderEventArgs : EventArgs
        {
            public int Width { get; }
            public int Height { get; }

            public GlRenderEventArgs(int width, int height)
            {
                Width = width;
                Height = height;
            }
        }

        /// <summary>Renders without waiting for RequestRepaint.</summary>
        public bool Continuous { get; set; }

        public event EventHandler<UnhandledExceptionEventArgs> ExceptionOccurred;
        public event EventHandler<GlRenderEventArgs> GlRender;
        public event EventHandler<GlRenderEventArgs> GlCleanup;

        public abstract void RequestRepaint();

        protected void OnGlRender(GlRenderEventArgs e) => GlRender?.Invoke(this, e);
        protected void OnGlCleanup(GlRenderEventArgs e) => GlCleanup?.Invoke(this, e);
        protected void OnExceptionOccurred(Exception e) => ExceptionOccurred?.Invoke(this, new UnhandledExceptionEventArgs(e, false));

        /// <summary>A transparent fill makes the whole element hit-testable for mouse events.</summary>
        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
        }
    }

    public class ThreadOpenTkControl : OpenTkControlBase
    {
        private readonly AutoResetEvent _repaint = new AutoResetEvent(false);
        private Thread _thread;
        private volatile bool _stop;
        private volatile int _width, _height;

        public ThreadOpenTkControl()
        {
            Loaded += (s, e) => Start();
            Unloaded += (s, e) => Stop();
        }

        public override void RequestRepaint() => _repaint.Set();

        protected override void OnRenderSizeChanged(SizeChangedInfo info)
        {
            base.OnRenderSizeChanged(info);
            _width = (int)info.NewSize.Width;
            _height = (int)info.NewSize.Height;
            RequestRepaint();
        }

        private void Start()
        {
            if (_thread != null) return;
            _stop = false;
            _thread = new Thread(RenderLoop) { IsBackground = true, Name = "OpenTK render" };
            _thread.Start();
        }

        private void Stop()
        {
            _stop = true;
            _repaint.Set();
            _thread = null;
        }

        private void RenderLoop()
        {
            try
            {
                using (var window = new GameWindow(Math.Max(_width, 1), Math.Max(_height, 1)))
                {
                    window.MakeCurrent();
                    while (!_stop)
                    {
                        _repaint.WaitOne(Continuous ? 16 : Timeout.Infinite);
                        int w = _width, h = _height;
                        if (_stop || w <= 0 || h <= 0) continue;
                        if (window.Width != w || window.Height != h) window.ClientSize = new System.Drawing.Size(w, h);
                        GL.Viewport(0, 0, w, h);
                        GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                        OnGlRender(new GlRenderEventArgs(w, h));
                        window.SwapBuffers();
                    }
                    OnGlCleanup(new GlRenderEventArgs(_width, _height));
                }
            }
            catch (Exception e)
            {
                OnExceptionOccurred(e);
            }
        }
    }
}
