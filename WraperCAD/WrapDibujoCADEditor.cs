using System;
using System.Runtime.InteropServices;

namespace WraperCAD
{
    /// <summary>
    /// The members the managed callers use beyond those of WrapDibujoCAD.cs: layers by name, text
    /// styles, the command line, picking, camera, DXF export, and the engine callbacks.
    /// </summary>
    public partial class WrapDibujoCAD
    {
        // CAPAS

        /// <summary>
        /// The flag is accepted as the callers pass it; the engine keeps one set of layers.
        /// </summary>
        unsafe public bool existeCapa(string nombre, bool interna)
        {
            return mDibujo->existeCapa(nombre);
        }

        unsafe public void nuevaCapa(string nombre, bool interna)
        {
            mDibujo->nuevaCapa(nombre);
        }

        unsafe public void colorCapa(string nombre, byte r, byte g, byte b)
        {
            mDibujo->colorCapa(nombre, 0xFF000000u | (uint)r << 16 | (uint)g << 8 | b);
        }

        unsafe public void getColorCapa(string nombre, ref byte r, ref byte g, ref byte b)
        {
            uint color = mDibujo->colorCapa(nombre);
            r = (byte)(color >> 16);
            g = (byte)(color >> 8);
            b = (byte)color;
        }

        // RGB of the cad color index
        public void getColorIndice(byte indice, out byte r, out byte g, out byte b)
        {
            uint color = cad.Dibujo.colorIndice(indice);
            r = (byte)(color >> 16);
            g = (byte)(color >> 8);
            b = (byte)color;
        }

        unsafe public bool capaVisible(string nombre)
        {
            return mDibujo->capaVisible(nombre);
        }

        unsafe public void visibilidadCapa(string nombre, bool visible)
        {
            mDibujo->visibilidadCapa(nombre, visible);
            mDibujo->marcaDibujoBaseModificado();
        }

        unsafe public double grosorLineaCapa(string nombre)
        {
            return mDibujo->grosorCapa(nombre);
        }

        unsafe public void setGrosorLineaCapa(string nombre, double grosor)
        {
            mDibujo->grosorCapa(nombre, grosor);
        }

        unsafe public ushort patronLineaCapa(string nombre)
        {
            return mDibujo->patronCapa(nombre);
        }

        unsafe public void setPatronLineaCapa(string nombre, modo_linea patron)
        {
            mDibujo->patronCapa(nombre, (ushort)patron);
        }

        // makes the layer current; an unknown name leaves the current layer
        unsafe public void capaActual(string nombre)
        {
            mDibujo->capaActual(nombre);
        }

        unsafe public bool borraCapa(string nombre)
        {
            return mDibujo->borraCapa(nombre);
        }

        // ESTILOS DE TEXTO

        unsafe public bool existeEstiloTexto(string nombre, bool interno)
        {
            return mDibujo->existeEstiloTexto(nombre);
        }

        unsafe public void nuevoEstiloTexto(string nombre, string fuente, int tamano, bool interno)
        {
            mDibujo->fijaEstiloTexto(nombre, fuente, tamano);
        }

        unsafe public void editaEstiloTexto(string nombre, string fuente, int tamano, bool interno)
        {
            if (mDibujo->existeEstiloTexto(nombre))
            {
                mDibujo->fijaEstiloTexto(nombre, fuente, tamano);
            }
        }

        unsafe public void estiloTextoActual(string nombre)
        {
            mDibujo->estiloTextoActual(nombre);
        }

        unsafe public long nuevoTexto(string texto, double x, double y, double z, alineacionTexto alineacion, double altura, double rotacion)
        {
            cad.Texto* e = reserva(new cad.Texto(texto, x, y, z, (int)alineacion, altura, rotacion));
            {
                return insertaEntidadGetHandle((cad.Entidad*)e);
            }
        }

        // ENTIDADES

        unsafe public long nuevaLinea(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            double* coordenadas = stackalloc double[] { x0, y0, z0, x1, y1, z1 };
            return nuevaPolilinea(2, coordenadas);
        }

        /// <summary>
        /// xyz holds three doubles per point and colores one colour per point.
        /// </summary>
        unsafe public long nuevoGrupoPuntos(double[] xyz, int[] colores)
        {
            fixed (double* coordenadas = xyz)
            fixed (int* c = colores)
            {
                cad.GrupoPuntos* e = reserva(new cad.GrupoPuntos(colores.Length, coordenadas, c));
                return insertaEntidadGetHandle((cad.Entidad*)e);
            }
        }

        /// <summary>
        /// Picks the entity under the cursor after showing the prompt. handle is 0 when nothing
        /// was picked.
        /// </summary>
        unsafe public bool seleccionaEntidad(string mensaje, ref long handle)
        {
            handle = mEditor != null ? mEditor->seleccionaEntidadCursor(mensaje) : 0;
            return handle > 0;
        }

        // -1 when the entity is unknown
        unsafe public int indiceMasCercanoCursor(long handle)
        {
            return mEditor->indiceMasCercanoCursor((int)handle);
        }

        /// <summary>
        /// Pixels count from the bottom-left corner. Returns null when nothing is there.
        /// </summary>
        unsafe public long[] getEntidadesBajoPixel(int x, int y)
        {
            int[] handles = mEditor->entidadesBajoPixel(x, y);
            if (handles.Length == 0)
            {
                return null;
            }
            return Array.ConvertAll(handles, h => (long)h);
        }

        // 0 when nothing is there
        unsafe public long getEntidadBajoPixel(int x, int y)
        {
            int[] handles = mEditor->entidadesBajoPixel(x, y);
            return handles.Length > 0 ? handles[0] : 0;
        }

        unsafe public void getCursor(ref double x, ref double y, ref int z)
        {
            mEditor->cursor(ref x, ref y);
            z = 0;
        }

        // LINEA DE COMANDOS

        unsafe public void introPulsado(string texto)
        {
            if (mEditor != null)
            {
                mEditor->introPulsado(texto);
            }
        }

        unsafe public void cancelaComando()
        {
            if (mEditor != null)
            {
                mEditor->cancelaComando();
            }
        }

        unsafe public bool cargarFicheroMensajes(string ruta)
        {
            return mEditor != null && mEditor->cargarFicheroMensajes(ruta);
        }

        // MEDICION

        unsafe public bool comandoDistancia(ref double x0, ref double y0, ref double z0, ref double x1, ref double y1, ref double z1, ref double distancia, ref double angulo, bool mostrarXY)
        {
            if (mEditor != null)
            {
                return mEditor->comandoDistancia(ref x0, ref y0, ref z0, ref x1, ref y1, ref z1, ref distancia, ref angulo, mostrarXY);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same measure, snapping to the entities by the current reference mode.
        /// </summary>
        public bool comandoDistanciaConSnap(ref double x0, ref double y0, ref double z0, ref double x1, ref double y1, ref double z1, ref double distancia, ref double angulo)
        {
            return comandoDistancia(ref x0, ref y0, ref z0, ref x1, ref y1, ref z1, ref distancia, ref angulo, false);
        }

        // VISTA

        unsafe public void guardaVistaActual()
        {
            mEditor->guardaVistaActual();
        }

        unsafe public void getPosicionCamara(ref double x, ref double y, ref double z)
        {
            mEditor->posicionCamara(ref x, ref y, ref z);
        }

        unsafe public void getDireccionCamara(ref double x, ref double y, ref double z)
        {
            mEditor->direccionCamara(ref x, ref y, ref z);
        }

        /// <summary>
        /// Process-wide, like setValorConfiguracion.
        /// </summary>
        unsafe public void setColorConfiguracion(colorElemento elemento, byte r, byte g, byte b)
        {
            cad.Configuracion.global().fijaColorElemento((int)elemento, 0xFF000000u | (uint)r << 16 | (uint)g << 8 | b);
            if (mDibujo != null)
            {
                mDibujo->marcaDibujoBaseModificado();
            }
        }

        unsafe public bool exportaDXF(string ruta)
        {
            return mDibujo->exportaDXF(ruta);
        }

        #region private methods

        /// <summary>
        /// Each wrapper targets the instance method that checks the host delegate, and is handed to
        /// the current editor.
        /// </summary>
        unsafe private void creaWrapperActualizacion()
        {
            mActualizaDelegateWrapper = new ActualizaDelegate_Wrapper(actualiza);
            mEditor->fijaActualiza(mActualizaDelegateWrapper.llama);
        }

        unsafe private void creaWrapperSalidaTexto()
        {
            mSalidaTextoDelegateWrapper = new SalidaTextoDelegate_Wrapper(ejecutaSalidaTextos);
            mEditor->fijaSalidaTexto(mSalidaTextoDelegateWrapper.llama);
        }

        unsafe private void creaWrapperVisorPropiedades()
        {
            mVisorPropiedadesWrapper = new VisorPropiedadesDelegate_Wrapper(ejecutaVisorPropiedades);
            mEditor->fijaVisorPropiedades(mVisorPropiedadesWrapper.llama);
        }

        unsafe private void creaWrapperReactorEdicion()
        {
            mReactorEdicionDelegateWrapper = new EdicionEntidadesDelegate_Wrapper(ejecutaReactorEdicion);
            mEditor->fijaReactorEdicion(mReactorEdicionDelegateWrapper.llama);
        }

        unsafe private void creaWrapperReactorInsercion()
        {
            mReactorInsercionDelegateWrapper = new InsercionEntidadesDelegate_Wrapper(ejecutaReactorInsercion);
            mEditor->fijaReactorInsercion(mReactorInsercionDelegateWrapper.llama);
        }

        unsafe private void creaWrapperReactorComandoInteractivo()
        {
            mReactorComandoInteractivoDelegateWrapper = new ComandoInteractivoDelegate_Wrapper(ejecutaReactorComandoInteractivo);
            mEditor->fijaReactorComandoInteractivo(mReactorComandoInteractivoDelegateWrapper.llama);
        }

        unsafe private void creaWrapperReactorInicioProcesoReferenciaEntidades()
        {
            mInicioProcesoReferenciaEntidadesDelegateWrapper = new InicioProcesoReferenciaEntidadesDelegate_Wrapper(ejecutaReactorInicioProcesoReferenciaEntidades);
            mEditor->fijaReactorInicioReferencia(mInicioProcesoReferenciaEntidadesDelegateWrapper.llama);
        }

        unsafe private void creaWrapperReactorFinalizaProcesoReferenciaEntidades()
        {
            mFinalizaProcesoReferenciaEntidadesDelegateWrapper = new FinalizaProcesoReferenciaEntidadesDelegate_Wrapper(ejecutaReactorFinalizaProcesoReferenciaEntidades);
            mEditor->fijaReactorFinReferencia(mFinalizaProcesoReferenciaEntidadesDelegateWrapper.llama);
        }

        /// <summary>
        /// Releases the editor and the drawing; the screen belongs to the visor.
        /// </summary>
        unsafe private void destructorExplicito()
        {
            if (mEditor != null)
            {
                mEditor->destruye();
                Marshal.FreeHGlobal((IntPtr)mEditor);
                mEditor = null;
            }
            if (mDibujo != null)
            {
                mDibujo->destruye();
                Marshal.FreeHGlobal((IntPtr)mDibujo);
                mDibujo = null;
            }
            mPantalla = null;
        }

        #endregion
    }
}
