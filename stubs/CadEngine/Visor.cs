// Stand-in for the renderer behind the CAD canvas: WraperVisor.WrapVisor (the viewer) and
// WraperCAD.WrapPantallaCAD (the drawing's handle on the viewer's screen). It keeps the view:
// viewport size, camera position and orientation, zoom (world units per pixel) and whether
// coordinate marks show; mouse wheel and drag zoom and pan, a left click
// gives the command in progress a coordinate. It draws nothing; a capture is an image of the
// background colour.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using cad;

namespace WraperVisor
{
    public unsafe class WrapVisor : IDisposable
    {
        public enum vista { SUPERIOR }
        public enum proyeccion { PROYECCION_PARALELA, PARALLEL = PROYECCION_PARALELA }
        public enum nivel_concurrencia { CPU_MAXIMO }

        private PantallaCAD* mPantalla;
        private readonly EstadoPantalla mEstado = new EstadoPantalla();

        public WrapVisor()
        {
            mPantalla = (PantallaCAD*)Marshal.AllocHGlobal(sizeof(PantallaCAD));
            mPantalla->id = Tablas.Nuevo(mEstado);
            mEstado.Nativa = (IntPtr)mPantalla;
        }

        /// <summary>The native screen, handed to WrapPantallaCAD.setPantalla.</summary>
        public IntPtr getObjetoCPP() => (IntPtr)mPantalla;

        // Nothing is drawn: no redraw is ever asked for, and threads, activity and the queue change nothing.
        public void setCallbackRedibujar(Action redibujar) { }
        public void setNivelConcurrencia(nivel_concurrencia nivel) { }
        public void setVisorActivo(bool activo) { }
        public void limpiaColaComandos() { }

        /// <summary>Nothing to draw: every frame is complete.</summary>
        public bool dibuja() => true;

        public void redimensiona(int ancho, int alto)
        {
            mEstado.Ancho = Math.Max(ancho, 1);
            mEstado.Alto = Math.Max(alto, 1);
        }

        public void dimensionesViewPort(ref int ancho, ref int alto)
        {
            ancho = mEstado.Ancho;
            alto = mEstado.Alto;
        }

        /// <summary>World coordinates of a pixel counted from the bottom-left corner.</summary>
        public void coordenadas(int px, int py, ref double x, ref double y, ref double z)
        {
            mEstado.Mundo(px, py, out x, out y);
            z = mEstado.Cz;
        }

        /// <summary>Scales the visible extent by the factor (below 1 zooms in).</summary>
        public void zoom(double factor) => mEstado.Escala *= factor;

        public void desplazaCamara(double dx, double dy)
        {
            mEstado.Cx += dx;
            mEstado.Cy += dy;
        }

        public void setPosicionOrientacion(double x, double y, double z, double a, double b, double c)
        {
            mEstado.Cx = x; mEstado.Cy = y; mEstado.Cz = z;
            mEstado.Orientacion = new[] { a, b, c };
        }

        /// <summary>The top view: an unrotated camera.</summary>
        public void setVista(vista v) => mEstado.Orientacion = new double[3];

        /// <summary>Nothing is drawn, so the projection changes nothing.</summary>
        public void setProyeccion(proyeccion p) { }

        // Mouse, in pixels from the top-left corner: a left press gives a coordinate to a command
        // awaiting one, otherwise a held button pans; the wheel zooms about the cursor.
        public void ratonAbajo(int x, int y, int boton)
        {
            ratonMovido(x, y, boton);
            var ed = Tablas.Busca<EstadoEditor>(mEstado.Editor);
            if (boton == 1 && ed?.Comando?.Espera == 'C')
            {
                mEstado.Mundo(mEstado.CursorX, mEstado.CursorY, out var wx, out var wy);
                Ordenes.Punto(ed, new[] { wx, wy, mEstado.Cz });
                return;
            }
            mEstado.Boton = boton;
        }

        public void ratonArriba(int x, int y, int boton) => mEstado.Boton = 0;

        public void ratonMovido(int x, int y, int boton)
        {
            int px = x, py = mEstado.Alto - y;
            if (mEstado.Boton != 0 && boton != 0)
                desplazaCamara((mEstado.CursorX - px) * mEstado.Escala, (mEstado.CursorY - py) * mEstado.Escala);
            mEstado.CursorX = px;
            mEstado.CursorY = py;
        }

        public void ruedaRaton(int x, int y, int delta)
        {
            ratonMovido(x, y, 0);
            mEstado.Mundo(mEstado.CursorX, mEstado.CursorY, out var wx, out var wy);
            double f = Math.Pow(0.85, delta / 60.0);
            mEstado.Escala *= f;
            mEstado.Cx = wx + (mEstado.Cx - wx) * f;
            mEstado.Cy = wy + (mEstado.Cy - wy) * f;
        }

        // Grid, reference axes and the marks' scale are not drawn.
        public void activaGrid2D(bool activa, bool ejes) { }
        public void coloresGrid2D(int principal, int secundario, int fuente) { }
        public void factorVerticalGrid2D(double factor) { }
        public void verEjesReferencia() { }
        public void ocultarEjesReferencia() { }
        public void activaMarcasCoordenadas2d(bool activa) => mEstado.Marcas2d = activa;
        public bool marcasCoordenadas2dVisibles() => mEstado.Marcas2d;
        public void setEscalaMarcas(float escala) { }

        /// <summary>The largest image side the stand-in captures.</summary>
        public int tamMaximoTextura() => 16384;

        /// <summary>Saves an image of the background colour, the format taken from the extension.</summary>
        public void guardarCaptura(string ruta, int ancho, int alto)
        {
            uint fondo = Configuracion.global().colorElemento(8, 0xFF000000);
            using (var bmp = new Bitmap(Math.Max(ancho, 1), Math.Max(alto, 1)))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.FromArgb((int)(fondo | 0xFF000000)));
                string ext = Path.GetExtension(ruta).ToLowerInvariant();
                bmp.Save(ruta, ext == ".png" ? ImageFormat.Png : ext == ".bmp" ? ImageFormat.Bmp : ext == ".tif" || ext == ".tiff" ? ImageFormat.Tiff : ImageFormat.Jpeg);
            }
        }

        public void Dispose()
        {
            if (mPantalla == null) return;
            Tablas.Quita(mPantalla->id);
            Marshal.FreeHGlobal((IntPtr)mPantalla);
            mPantalla = null;
        }
    }
}

namespace WraperCAD
{
    /// <summary>The drawing's handle on a viewer's native screen.</summary>
    public unsafe class WrapPantallaCAD : IDisposable
    {
        public cad.PantallaCAD* mPantalla;

        public void setPantalla(IntPtr pantalla) => mPantalla = (cad.PantallaCAD*)pantalla;

        public void Dispose() => mPantalla = null;
    }
}
