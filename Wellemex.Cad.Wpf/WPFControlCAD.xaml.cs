using System;
using System.Windows;
using System.Windows.Input;

using System.Windows.Media;
using OpenTkControl;
using OpenTK.Graphics.OpenGL;
using System.Drawing.Imaging;
using System.Drawing;
using WraperCAD;
using WraperVisor;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;

namespace Wellemex.Cad.Wpf;
public partial class WPFControlCAD
{
    private SynchronizationContext mainCtx;
    // CAD y visor
    private WrapDibujoCAD? _mCAD;
    private WraperVisor.WrapVisor? _mVisor;
    // CPP CAD y visor
    WraperCAD.WrapPantallaCAD? mPantalla;
    // El Control
    private static readonly object _RenderersLock = new();
    ThreadOpenTkControl? GLControl;
    // Flag de carga del entorno cad
    volatile bool _cadLoaded = false;
    public bool CadLoaded { get { return _cadLoaded; } }
    public WrapDibujoCAD? mCAD { get { return _cadLoaded ? _mCAD : null; } protected set { _mCAD = value; } }  // si es null, se asume que el CAD no esta cargado (aunque podria ser por otra razon)
    public WraperVisor.WrapVisor? mVisor { get { return _cadLoaded ? _mVisor : null; } protected set { _mVisor = value; } }  // si es null, se asume que el CAD no esta cargado (aunque podria ser por otra razon)
    private int lastDown = 0;
    Mutex mutex = new();
    public event EventHandler? CadRenderStart, CadRenderEnd;
    public event EventHandler? MouseClick;
    public event EventHandler? MouseMove;
    private ConcurrentQueue<TaskCompletionSource<Bitmap>> _ScreenshotsQueue = new ConcurrentQueue<TaskCompletionSource<Bitmap>>();

    private bool mActivarRaton = true;

    public WPFControlCAD()
    {
        InitializeComponent();

        // Inicializar CAD
        // si por alguna razon nos desactivamos y el proceso sigue ejecutandose y nos reactivan (cosa improbable) habria que recargar todo, pero eso iria a lo largo de todos los eventos, etc.
        InitCAD();

        // Captured in the constructor so render events raised on the OpenTK thread can be posted
        // back to the UI thread.
        mainCtx = SynchronizationContext.Current;

        // Start OpenTK in its own thread.
        GLControl = new ThreadOpenTkControl();
        
        GLControlPresenter.Content = GLControl;

        InitRenderer();      // inicializa el control de opentk

        // Set only after InitCAD and InitRenderer, so the public mCAD/mVisor getters and Redibuja
        // stay inert until everything is built.
        _cadLoaded = true;

        var app = Application.Current;
        if (app != null)
        {
            var mainWindow = app.MainWindow;
            if (mainWindow != null)
                mainWindow.Closed += OnMainWindowClosed;
        }
    }

    public void ActivarRaton()
    {
        mActivarRaton = true;
    }
    public void DesactivarRaton()   // por ejemplo para usar el lapiz
    {
        mActivarRaton = false;
    }

    // hacer capturas de pantalla desde fuera de este control
    public Bitmap? CapturarPantalla()
    {
        // Once _cadLoaded is false no render sets the result, so an enqueued request would wait
        // forever.
        if (!_cadLoaded) return null;   // si no estaba cargado o se ha cerrado ya no hacer nada
        TaskCompletionSource<Bitmap> tarea = new();
        _ScreenshotsQueue.Enqueue(tarea);
        Redibuja();   // cola un redibujado
        // Blocks until the render thread drains the queue in TKControl_GlRender; calling this from
        // the render thread itself, or while LockRendering is held, would never return.
        tarea.Task.Wait();
        return tarea.Task.Result;
    }

    public void Redibuja()
    {
        if (!_cadLoaded) return;

        GLControl!.RequestRepaint();
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////////////
    // cargar todo
    private void InitCAD()
    {
        _mCAD = new WrapDibujoCAD(null, ActualizaControl);    // de momento no tenemos procesoEventos
        InitCADVisor();
        // abrir un documento cualquiera inicial (luego pondremos otro)
        _mCAD.nuevoDocumento();
    }
    private void InitCADVisor()
    {
        mPantalla = new WrapPantallaCAD();
        _mVisor = new WraperVisor.WrapVisor();
        // The screen wraps the visor's native object, so the visor must exist first and outlive
        // mPantalla.
        mPantalla.setPantalla(_mVisor.getObjetoCPP());
        _mCAD.setPantalla(mPantalla);
        // Lets the visor request repaints by itself, e.g. while it still has objects being drawn.
        _mVisor.setCallbackRedibujar(Redibuja);
        _mVisor.setNivelConcurrencia(WraperVisor.WrapVisor.nivel_concurrencia.CPU_MAXIMO);
    }

    private void UnloadCad()
    {
        // Returns before clearing _cadLoaded or disposing, so a command waiting for input leaves
        // the CAD and visor loaded.
        if (_mCAD.dentroComandoInteractivo())
        {
            // no podemos terminar, porque hay un comando esperando input y no hay forma de salir con comportamiento determinista, dejaremos que se ejecute el destructor de esta clase
            return;
        }
        // Make sure the CAD code doesn't run while we dispose it
        _cadLoaded = false;


        // The single bar evaluates both sides; _mCAD was already dereferenced above, so only a
        // null visor is caught in practice.
        if (_mCAD is null | _mVisor is null) return;
        // The visor is deactivated and its command queue emptied under the render lock so no frame
        // is mid-draw while the CAD is disposed.
        lock (_RenderersLock)
        {
            _mVisor.setVisorActivo(false);
            _mVisor.limpiaColaComandos();
        }
        _mCAD.Dispose();
        _mCAD = null;
        // The screen and visor are disposed together under the lock because the visor's native
        // object was handed to mPantalla in InitCADVisor.
        lock (_RenderersLock)
        {
            mPantalla.Dispose();
            mPantalla = null;
            _mVisor.Dispose();
            _mVisor = null;
        }
    }
    private void InitRenderer()
    {
        GLControl.Continuous = false;

        this.Unloaded += WPFControlCAD_Unloaded;

        GLControl.ExceptionOccurred += GLControl_ExceptionOccurred;

        GLControl.SizeChanged += TKControl_SizeChanged;

        GLControl.GlRender += TKControl_GlRender;

        GLControl.GlCleanup += TKControl_GlCleanup;

        GLControl.MouseMove += TKControl_MouseMove;
        this.MouseDown += TKControl_MouseDown;
        this.MouseUp += TKControl_MouseUp;
        this.MouseWheel += TKControl_MouseWheel;
    }
    private void UnloadRenderer()
    { 

        GLControl.ExceptionOccurred -= GLControl_ExceptionOccurred;

        GLControl.SizeChanged -= TKControl_SizeChanged;

        GLControl.GlRender -= TKControl_GlRender;

        GLControl.MouseMove -= TKControl_MouseMove;
        this.MouseDown -= TKControl_MouseDown;
        this.MouseUp -= TKControl_MouseUp;
        this.MouseWheel -= TKControl_MouseWheel;
    }
    private void TKControl_GlCleanup(object sender, OpenTkControlBase.GlRenderEventArgs e)
    {
        // GlCleanup is the only path that disposes the CAD; the Unloaded handler detaches input
        // and render events but leaves this one attached so cleanup still runs.
        GLControl.GlCleanup -= TKControl_GlCleanup;
        UnloadCad();
           
    }
    private void WPFControlCAD_Unloaded(object sender, RoutedEventArgs e)
    {
        this.Unloaded -= WPFControlCAD_Unloaded;
        UnloadRenderer();
    }
    private void OnCadRenderStart()
    {
        RunOnMain(() => {
            CadRenderStart?.Invoke(this, new EventArgs());
        });
    }
    private void OnCadRenderEnd()
    {
        RunOnMain(() => {
            CadRenderEnd?.Invoke(this, new EventArgs());
        }); 
    }
    /// <summary>
    /// The mutex is owned by a thread, so UnlockRendering must be called from the same thread that
    /// locked.
    /// </summary>
    public void LockRendering() // esto lo utiliza el usuario para ejecutar comandos en el cad desde otro thread que no es el del renderizado, SOLO desde otro thread, porque se utiliza OnCadRenderStart/End que <- bloquea y desbloquea this.mutex;
    {
        mutex.WaitOne();
    }
    public void UnlockRendering()
    {
        mutex.ReleaseMutex();
    }

    public void GetCursorPixel(ref int px, ref int py)
    {
        // obtiene las coordenadas del pixel, origen esquina inferior izquierda
        var pos = Mouse.GetPosition(GLControl);
        px = (int)pos.X;
        // Flips Y so the origin is bottom-left, e.g. a cursor at Y=10 in a 600-high control gives
        // py=590.
        py = (int)(GLControl.ActualHeight - pos.Y);
    }

    private void GLControl_ExceptionOccurred(object? sender, UnhandledExceptionEventArgs e)
    {
    }

    private void TKControl_MouseWheel(object? sender, MouseWheelEventArgs e)
    {
        if (mActivarRaton)
        {
            var pos = Mouse.GetPosition(GLControl);
            // Halves the WPF delta, so one standard notch of 120 reaches the visor as 60.
            mVisor.ruedaRaton((int)(pos.X), (int)(pos.Y), e.Delta / 2);  // el delta original de .net es de 120
            Redibuja();
        }
    }

    private void TKControl_MouseUp(object? sender, MouseButtonEventArgs e)
    {
        if (mActivarRaton)
        {
            // dos opciones, llamar a saltaevento, o mutar directamente la clase (es la buena practica correcta de poo, pero no estoy seguro de que en este entorno grafico concreto, sea mejor la opcion de mutar directamente)
            var pos = Mouse.GetPosition(GLControl);
            mVisor.ratonArriba((int)pos.X, (int)pos.Y, lastDown);
            // Reset so later moves are reported with no button held.
            lastDown = 0;
            Redibuja();
        }
    }
    private void TKControl_MouseDown(object? sender, MouseButtonEventArgs e)
    {
        if (mActivarRaton)
        {
            var pos = Mouse.GetPosition(GLControl);
            lastDown = TraduceBoton(e, MouseButtonState.Pressed);

            mVisor.ratonAbajo((int)pos.X, (int)pos.Y, lastDown);
            Redibuja();
            // Only a left press (code 1) raises MouseClick.
            if (lastDown == 1)
                MouseClick?.Invoke(this, new EventArgs());
        }
    }

    private void TKControl_MouseMove(object? sender, EventArgs e)
    {
        if (mActivarRaton)
        {
            var pos = Mouse.GetPosition(GLControl);
            mVisor.ratonMovido((int)pos.X, (int)pos.Y, lastDown);
            Redibuja();
            MouseMove?.Invoke(this, e);
        }
    }

    private void TKControl_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // OpenGL resize event
        // Render size is for OpenGL control, regardless of native vs non-client
        mVisor.redimensiona((int)GLControl.RenderSize.Width, (int)GLControl.RenderSize.Height);
        Redibuja();
    }

    private void TKControl_GlRender(object? sender, OpenTkControlBase.GlRenderEventArgs e)
    {
        if (!_cadLoaded) return;   // si no estaba cargado o se ha cerrado ya no hacer nada

        lock (_RenderersLock)
        {
            // Checked again inside the lock because OnMainWindowClosed or UnloadCad may clear the
            // flag between the first check and taking the lock.
            if (!_cadLoaded) return;   // si no estaba cargado o se ha cerrado ya no hacer nada

            OnCadRenderStart();
            // The mutex is what lets LockRendering callers on other threads hold off a render;
            // taking it after OnCadRenderStart means the start event is only posted, never awaited
            // here.
            LockRendering();     // por si acaso, pero de momento solo se llama a esta funcion desde aqui
            Renderizar();

            while (_ScreenshotsQueue.TryDequeue(out var tarea))
            {
                // lazamos cola de renderizado
                tarea.SetResult(EscribirFramebufferEnBmp(e.Width, e.Height));
            }

            UnlockRendering();
            OnCadRenderEnd();
        }
    }

    private void Renderizar()
    {
        // Check if it should render:
        if (_mCAD is not null)
        {
            // lo primero es pedirle a CAD que nos rellene el visor con lo que hay que dibujar
            _mCAD.dibuja(mPantalla);  // puede ser que cad no necesite redibujar nada
            // A false result means drawing is unfinished, so another repaint is queued; otherwise
            // nothing redraws until explicitly asked.
            if (!_mVisor!.dibuja())  // llamamos a dibuja, que hara lo que toque con el visor (aunque el cad no tenga nada, el visor puede tener un gradiente de fondo, etc.)
               Redibuja();   // si sigue habiendo objetos en proceso de dibujarse, lanzamos otro redibujado, si no, lo dejamos todo quieto y el visor, etc. se quedan ociosos y no consumen nada, hasta que se pida algo explicitamente
        }
    
    }

    private Bitmap EscribirFramebufferEnBmp(int ancho, int alto)
    {
        // convertir la salida en un bitmap y mandarla al resultado con SetResult
        Bitmap screenshot = new Bitmap(ancho, alto, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        var bitmapData = screenshot.LockBits(new Rectangle(0, 0, ancho, alto), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

        // Reads the front buffer, so the image is the last presented frame.
        GL.ReadBuffer(ReadBufferMode.Front);
        GL.ReadPixels(0, 0, ancho, alto, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, bitmapData.Scan0);

        screenshot.UnlockBits(bitmapData);
        // Flip before returning the image
        screenshot.RotateFlip(RotateFlipType.Rotate180FlipX);
        return screenshot;
    }

    /// <summary>
    /// Checked in order left, right, middle, X1, X2; the first button in the target state wins, and
    /// 0 means none.
    /// </summary>
    private int TraduceBoton(MouseEventArgs mb, MouseButtonState targetState = MouseButtonState.Pressed)
    {
        if (mb.LeftButton == targetState)
            return 1;
        if (mb.RightButton == targetState)
            return 2;
        if (mb.MiddleButton == targetState)
            return 3;
        if (mb.XButton1 == targetState)
            return 4;
        if (mb.XButton2 == targetState)
            return 5;
        // Debería ser solo el MouseWheel y no debería ejecutar
        return 0;
    }

    private void ActualizaControl(WraperCAD.tipoActualizacion tipo)
    {
        if (tipo == WraperCAD.tipoActualizacion.act_objetos_modificados) this.Redibuja();
    }

    private void OnMainWindowClosed(object sender, EventArgs e)
    {
        // Cancelar acciones
        _mCAD?.cancelaComando();

        // Make sure the CAD code doesn't run while we dispose it
        LockRendering();
        _cadLoaded = false;
        UnlockRendering();
    }

    private void RunOnMain(Action action, bool sync = false)
    {
        if (sync)
            mainCtx.Send(_ => action(), null);
        else
            mainCtx.Post(_ => action(), null);
    }
}
