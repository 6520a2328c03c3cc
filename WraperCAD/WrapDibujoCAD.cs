/*
 * Wraps a native CAD drawing, editor and screen, held as raw unmanaged pointers, so that managed
 * UI code can drive drawing, editing, zooming and property browsing. The constructor allocates a
 * drawing and a screenless editor over it. setPantalla later frees that editor and builds a new
 * one bound to a screen. Most public methods forward to the editor, returning false or 0 when it
 * is null, and narrow long handles to int on the way down. Managed callbacks for updates, text
 * output, reactors and the property viewer are stored in fields and called through private
 * ejecuta... forwarders, which skip delegates that are not set. Dispose(true) releases native
 * state through destructorExplicito.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WraperCAD
{
    public partial class WrapDibujoCAD : IDisposable
    {
        /// <summary>
        /// Drawing allocated once in the constructor; every editor this class creates, including
        /// the ones setPantalla rebuilds, is constructed over this same pointer, so document state
        /// outlives editor swaps.
        /// </summary>
        unsafe private cad.Dibujo* mDibujo;
        /// <summary>
        /// Editor over mDibujo, allocated with reserva and replaced by setPantalla, which frees the
        /// previous block first; most command methods test it for null before use, while some
        /// dereference it directly.
        /// </summary>
        unsafe private cad.EditorDibujo* mEditor;
        /// <summary>
        /// Native screen taken from the WrapPantallaCAD given to setPantalla; it is null until
        /// then. It is passed to 2D-mode, zoom-extents and regen calls.
        /// </summary>
        unsafe private cad.PantallaCAD* mPantalla;
        /// <summary>
        /// Each managed delegate is kept beside a _Wrapper field of matching name; the set...
        /// methods below store the delegate in the first field of each pair and, for a non-null
        /// value, call the matching crea... method.
        /// </summary>
        private ActualizaDelegate mActualiza;
        private ActualizaDelegate_Wrapper mActualizaDelegateWrapper;
        private ProcesoEventosDelegate mProcesoEventos;
        private ProcesoEventosDelegate_Wrapper mProcesoEventosDelegateWrapper;
        private SalidaTextoDelegate mSalidaTexto;
        private SalidaTextoDelegate_Wrapper mSalidaTextoDelegateWrapper;
        private EdicionEntidadesDelegate mReactorEdicion;
        private EdicionEntidadesDelegate_Wrapper mReactorEdicionDelegateWrapper;
        private InsercionEntidadesDelegate mReactorInsercion;
        private InsercionEntidadesDelegate_Wrapper mReactorInsercionDelegateWrapper;
        private ComandoInteractivoDelegate mReactorComandoInteractivo;
        private ComandoInteractivoDelegate_Wrapper mReactorComandoInteractivoDelegateWrapper;
        private InicioProcesoReferenciaEntidadesDelegate mReactorInicioProcesoReferenciaEntidades;
        private InicioProcesoReferenciaEntidadesDelegate_Wrapper mInicioProcesoReferenciaEntidadesDelegateWrapper;
        private FinalizaProcesoReferenciaEntidadesDelegate mReactorFinalizaProcesoReferenciaEntidades;
        private FinalizaProcesoReferenciaEntidadesDelegate_Wrapper mFinalizaProcesoReferenciaEntidadesDelegateWrapper;
        private VisorPropiedadesDelegate mVisorPropiedades;
        private VisorPropiedadesDelegate_Wrapper mVisorPropiedadesWrapper;

        /// <summary>
        /// Builds the drawing first and then an editor over it with no screen, so commands can run
        /// before any setPantalla call. Both delegates are only stored here: no crea... method is
        /// called, so the update wrapper is created later by setActualiza or setPantalla.
        /// </summary>
        unsafe public WrapDibujoCAD(ProcesoEventosDelegate procesoEventos,
            ActualizaDelegate delegadoActualiza)
        {
            mDibujo = reserva(new cad.Dibujo());
            mEditor = null;
            mPantalla = null;
            mProcesoEventos = procesoEventos;
            mActualiza = delegadoActualiza;
            mEditor = reserva(new cad.EditorDibujo(mDibujo, null));
        }

        /// <summary>
        /// Only a non-null delegate leads to creaWrapperActualizacion; passing null just clears
        /// mActualiza, and from then on actualiza and the zoom-extents notifications do nothing.
        /// </summary>
        public void setActualiza(ActualizaDelegate delegadoActualiza)
        {
            mActualiza = delegadoActualiza;
            if (delegadoActualiza != null)
            {
                creaWrapperActualizacion();
            }
        }

        /// <summary>
        /// Same pattern as setActualiza: null clears the delegate, so salidaTexto then returns
        /// false and ejecutaSalidaTextos skips the call.
        /// </summary>
        public void setSalidaTexto(SalidaTextoDelegate delegadoSalida)
        {
            mSalidaTexto = delegadoSalida;
            if (delegadoSalida != null)
            {
                creaWrapperSalidaTexto();
            }
        }

        /// <summary>
        /// Copies the command line's option names into managed strings in the native order; with no
        /// editor the result is an empty list, never null.
        /// </summary>
        unsafe public List<string> listaOpciones()
        {
            List<string> result = new List<string>();
            if (mEditor != null)
            {
                std.ev* lista_opciones = mEditor->lineaComandos().nombreOpciones();
                for (int i = 0; i < lista_opciones->Count; i++)
                {
                    // Each c_str() is read as a null-terminated byte string and copied by the
                    // string constructor, so the list stays valid after the native vector changes.
                    result.Add(new string(lista_opciones->data[i].c_str()));
                }
            }
            return result;
        }

        /// <summary>
        /// This and the next two command-line helpers dereference mEditor with no null check, so
        /// they need an editor to exist.
        /// </summary>
        unsafe public bool lineaComandosEsperaCoordenada()
        {
            return mEditor->lineaComandos().esperaCoordenada();
        }

        unsafe public bool lineaComandosEsperaValor()
        {
            return mEditor->lineaComandos().esperaValor();
        }

        unsafe public void lineaComandosLimpiaEntrada()
        {
            mEditor->lineaComandos().limpiaEntrada();
        }

        /// <summary>
        /// Unlike the other setters, this calls creaWrapperVisorPropiedades even when visor is
        /// null.
        /// </summary>
        public void setVisorPropiedades(VisorPropiedadesDelegate visor)
        {
            mVisorPropiedades = visor;
            creaWrapperVisorPropiedades();
        }

        /// <summary>
        /// Swaps the editor for one bound to the given screen (or to no screen). The drawing is
        /// kept, so document content survives the swap, but anything held only by the old editor
        /// goes with it.
        /// </summary>
        unsafe public void setPantalla(WrapPantallaCAD pantalla)
        {
            if (mEditor != null)
            {
                // Coordinate systems are cleared while the old editor is still valid, before its
                // memory block is released.
                mEditor->limpiaSistemasCoordenadas();
                // The editor was allocated by reserva with AllocHGlobal, so FreeHGlobal is the
                // matching release; any pointer from getEditorDibujoCPP now refers to freed
                // memory.
                Marshal.FreeHGlobal((IntPtr)mEditor);
                mEditor = null;
            }

            // With a screen, the new editor draws there and mPantalla mirrors it; with null, both
            // are screenless, which matches the state the constructor leaves.
            if (pantalla != null)
            {
                mPantalla = pantalla.mPantalla;
                mEditor = reserva(new cad.EditorDibujo(mDibujo, pantalla.mPantalla));
            }
            else
            {
                mPantalla = null;
                mEditor = reserva(new cad.EditorDibujo(mDibujo, null));
            }

            // Only the update and text-output wrappers are re-created for the new editor; the
            // edit, insertion, interactive-command, snap and property-viewer wrappers are not
            // touched here.
            if (mActualiza != null)
            {
                creaWrapperActualizacion();
            }

            if (mSalidaTexto != null)
            {
                creaWrapperSalidaTexto();
            }
        }

        /// <summary>
        /// All reactor setters follow one rule: null clears the stored delegate without calling the
        /// crea... method, and the ejecuta... forwarder then returns its default (true for edit and
        /// insertion, nothing for the others).
        /// </summary>
        public void setReactorEdicion(EdicionEntidadesDelegate reactor)
        {
            mReactorEdicion = reactor;
            if (reactor != null)
            {
                creaWrapperReactorEdicion();
            }
        }

        public void setReactorInsercion(InsercionEntidadesDelegate reactor)
        {
            mReactorInsercion = reactor;
            if (reactor != null)
            {
                creaWrapperReactorInsercion();
            }
        }

        public void setReactorComandoInteractivo(ComandoInteractivoDelegate reactor)
        {
            mReactorComandoInteractivo = reactor;
            if (reactor != null)
            {
                creaWrapperReactorComandoInteractivo();
            }
        }

        public void setReactorInicioReferenciaEntidades(InicioProcesoReferenciaEntidadesDelegate del)
        {
            mReactorInicioProcesoReferenciaEntidades = del;
            if (del != null)
            {
                creaWrapperReactorInicioProcesoReferenciaEntidades();
            }
        }

        public void setReactorFinReferenciaEntidades(FinalizaProcesoReferenciaEntidadesDelegate del)
        {
            mReactorFinalizaProcesoReferenciaEntidades = del;
            if (del != null)
            {
                creaWrapperReactorFinalizaProcesoReferenciaEntidades();
            }
        }

        /// <summary>
        /// The managed tipoCursor is cast by numeric value to the native enum, so both must keep
        /// the same numbering.
        /// </summary>
        unsafe public void setCursor(tipoCursor cursor)
        {
            mDibujo->establecePuntero((cad.Dibujo.tipoCursor)cursor);
        }

        /// <summary>
        /// Returns the raw editor pointer, which setPantalla frees and replaces, so callers must
        /// fetch it again after every setPantalla.
        /// </summary>
        unsafe public IntPtr getEditorDibujoCPP()
        {
            return (IntPtr)mEditor;
        }

        /// <summary>
        /// Reads 0.0f when no editor exists; setFactorVertical silently ignores writes in that
        /// case, so a value set before an editor exists is lost.
        /// </summary>
        unsafe public float getFactorVertical()
        {
            if (mEditor != null)
            {
                return mEditor->factor_vertical;
            }
            else
            {
                return 0.0f;
            }
        }

        unsafe public void setFactorVertical(float factor)
        {
            if (mEditor != null)
            {
                mEditor->factor_vertical = factor;
            }
        }

        /// <summary>
        /// Switches 2D/3D display using the current mPantalla, which is null before setPantalla has
        /// been given a screen.
        /// </summary>
        unsafe public void setModo2D(bool m2D)
        {
            if (mDibujo != null)
            {
                mDibujo->estableceVisualizacionEspacio(m2D, mPantalla);
            }
        }

        /// <summary>
        /// Merges otro's prototypes into this drawing. Nothing happens if either native drawing is
        /// null, but a null otro reference throws when its field is read.
        /// </summary>
        unsafe public void une(WrapDibujoCAD otro)
        {
            if (mDibujo != null)
            {
                cad.Dibujo* dibujoOtro = otro.mDibujo;
                if (dibujoOtro != null)
                {
                    mDibujo->unePrototipos(dibujoOtro);
                }
            }
        }

        /// <summary>
        /// Acts on the drawing, not the editor, so it behaves the same with or without a screen.
        /// </summary>
        unsafe public void nuevoDocumento()
        {
            if (mDibujo != null)
            {
                mDibujo->nuevoDocumento();
            }
        }

        unsafe public void destruyeDocumento()
        {
            if (mDibujo != null)
            {
                mDibujo->destruyeDocumento();
            }
        }

        /// <summary>
        /// puedeDeshacer and puedeRehacer dereference mEditor directly, while deshacer and rehacer
        /// below skip the call when it is null.
        /// </summary>
        unsafe public bool puedeDeshacer()
        {
            return mEditor->puedeDeshacer();
        }

        unsafe public bool puedeRehacer()
        {
            return mEditor->puedeRehacer();
        }

        unsafe public void deshacer()
        {
            if (mEditor != null)
            {
                mEditor->deshacer();
            }
        }

        unsafe public void rehacer()
        {
            if (mEditor != null)
            {
                mEditor->rehacer();
            }
        }

        unsafe public void cortar()
        {
            if (mEditor != null)
            {
                mEditor->cortar();
            }
        }

        unsafe public void copiar()
        {
            if (mEditor != null)
            {
                mEditor->copiar();
            }
        }

        unsafe public void pegar()
        {
            if (mEditor != null)
            {
                mEditor->pegar();
            }
        }

        /// <summary>
        /// The key and its modifier flags go to the editor first. The Escape test that follows
        /// reads dentroComandoInteractivo only after the editor has processed the key.
        /// </summary>
        unsafe public void teclaPulsada(int codigo, bool shift, bool control, bool alt)
        {
            if (mEditor != null)
            {
                mEditor->teclaPulsada(codigo, shift, control, alt);
                if (codigo == (int)Keys.Escape && mEditor->dentroComandoInteractivo() == false)
                {
                    mEditor->interrumpeComandoInteractivo();
                }
            }
        }

        unsafe public bool dentroComandoInteractivo()
        {
            if (mEditor != null)
            {
                return mEditor->dentroComandoInteractivo();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when a text-output delegate received the text; false means it was
        /// dropped because none is set.
        /// </summary>
        public bool salidaTexto(string texto)
        {
            if (mSalidaTexto != null)
            {
                mSalidaTexto(texto);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// hayCambios and borraMarcaCambios read and reset the drawing's modification flag
        /// directly, regardless of editor.
        /// </summary>
        unsafe public bool hayCambios()
        {
            return mDibujo->hayModificaciones();
        }

        unsafe public void borraMarcaCambios()
        {
            mDibujo->borraMarcaModificaciones();
        }

        /// <summary>
        /// Only calls marcaDibujoBaseModificado; comandoRegen and the public dibuja are the methods
        /// here that actually drive drawing.
        /// </summary>
        unsafe public void redibuja()
        {
            mDibujo->marcaDibujoBaseModificado();
        }

        /// <summary>
        /// Only activation has an effect: with an editor it refreshes state with actualiza_estado
        /// and false; passing false does nothing.
        /// </summary>
        unsafe public void dibujoActivo(bool activo)
        {
            if (mEditor != null && activo == true)
            {
                mEditor->actualizaEntorno(cad.EditorDibujo.actualiza_e.actualiza_estado, false);
            }
        }

        /// <summary>
        /// Goes through cad.Configuracion.global(), not through this drawing, so the value is the
        /// same for every WrapDibujoCAD; valorElemento is cast by numeric value to the native enum.
        /// </summary>
        unsafe public int getValorConfiguracion(valorElemento elemento)
        {
            return cad.Configuracion.global().getValorElemento((cad.Configuracion.valor_elemento)elemento);
        }

        /// <summary>
        /// After the global value is written, only this instance's drawing is marked modified;
        /// other instances that read the same setting are not marked here.
        /// </summary>
        unsafe public void setValorConfiguracion(valorElemento elemento, int valor)
        {
            cad.Configuracion.global().fijaValorElemento((cad.Configuracion.valor_elemento)elemento, valor);
            if (mDibujo != null)
            {
                mDibujo->marcaDibujoBaseModificado();
            }
        }

        unsafe public bool comandoPosicionCamara()
        {
            if (mEditor != null)
            {
                return mEditor->comandoPosicionCamara();
            }
            else
            {
                return false;
            }
        }

        // numero de capas
        unsafe public int numeroCapas()
        {
            return mDibujo->numeroCapas();
        }

        // nombre de la capa de índice i
        unsafe public string capa(int indice)
        {
            // Copies the native null-terminated layer name; the index is passed on unchecked, so
            // its valid range is whatever mDibujo->capa accepts.
            return new string(mDibujo->capa(indice));
        }

        unsafe public string capaActual()
        {
            // The current layer is the layer name held in the drawing's active style, copied
            // through c_str().
            return new string(mDibujo->estilo().capa.c_str());
        }

        // fija grosor de línea en lineas siguientes
        unsafe public void setGrosorLineaCapaActual(double grosor)
        {
            mDibujo->estilo().linea().grosor(grosor);
        }

        // fija patrón de línea en lineas siguientes
        unsafe public void setPatronLineaCapaActual(modo_linea patron)
        {
            // The pattern is narrowed to ushort; every modo_linea value fits in 16 bits, so
            // nothing is lost.
            mDibujo->estilo().linea().patron((ushort)patron);
        }

        // referencia entidades globalmente o individual para snap
        unsafe public void setReferenciaEntidades(bool refGlobal, int mascara)
        {
            mDibujo->referenciaEntidadesGlobalmente(refGlobal, mascara);
        }

        // select current color by cad color index, returns true if valid
        unsafe public bool setColorActualIndice(int indice)
        {
            // The editor path is preferred; without an editor the color index is set directly on
            // the drawing's style.
            if (mEditor != null)
            {
                return mEditor->estableceColorIndice(indice);
            }
            else
            {
                return mDibujo->estilo().estableceColorIndice(indice);
            }
        }

        // select current color, sets color RGB, returns true if valid
        unsafe public bool setColorActualRGB(byte r, byte g, byte b)
        {
            if (mEditor != null)
            {
                // Packs the bytes as 0xFF, r, g, b from high to low. For r=0x12, g=0x34, b=0x56:
                // 0xFFFFFF12 shifted becomes 0xFFFF1200, or g gives 0xFFFF1234, shifting gives
                // 0xFF123400, and or b gives 0xFF123456.
                return mEditor->estableceColorRGB(((r | 0xFFFFFF00u) << 8 | g) << 8 | b);
            }
            else
            {
                return mDibujo->estableceColorRGB(((r | 0xFFFFFF00u) << 8 | g) << 8 | b);
            }
        }

        // get current color RBG
        unsafe public void getColorActualRGB(ref byte r, ref byte g, ref byte b)
        {
            // Takes the low byte as r, bits 8-15 as g and bits 16-23 as b; for example, 0x00563412
            // gives r=0x12, g=0x34, b=0x56. Bits 24-31 are ignored.
            uint color = mDibujo->color();
            r = (byte)color;
            g = (byte)(color >> 8);
            b = (byte)(color >> 16);
        }

        // number of materials
        unsafe public int numeroMateriales() 
        {
            if (mDibujo != null)
            {
                return mDibujo->numeroMateriales();
            }
            else
            {
                return 0;
            }
        }

        // material internal id at index
        unsafe public Int16 idMaterial(int indice) 
        {
            // material(indice) is looked up twice. 0 is returned both with no drawing and when the
            // slot is empty, so 0 can't be told apart from a real id of 0.
            if (mDibujo != null && mDibujo->material(indice) != null)
            {
                return mDibujo->material(indice)->idInterno();
            }
            else
            {
                return 0;
            }
        }

        // material external id from internal id
        unsafe public bool getIdExternoMaterial(Int16 idInterno, ref int idExterno)
        {
            // Uses the same material() accessor, here keyed by the internal id; idExterno is left
            // as it was when false is returned.
            if (mDibujo != null && mDibujo->material(idInterno) != null)
            {
                idExterno = mDibujo->material(idInterno)->idExterno();
                return true;
            }
            else
            {
                return false;
            }
        }

        // delete material with internal id
        unsafe public void borraMaterial(Int16 id)
        {
            if (mDibujo != null)
            {
                mDibujo->borraMaterial(id);
            }
        }


        /// <summary>
        /// The entity is built in unmanaged memory by reserva and handed to
        /// insertaEntidadGetHandle, which gives the new handle or 0 if insertion failed.
        /// </summary>
        unsafe public long nuevoPunto(double x, double y, double z, int color)
        {
            cad.Punto* e = reserva(new cad.Punto(x, y, z, color));
            {
                return insertaEntidadGetHandle((cad.Entidad*)e);
            }
        }


        /// <summary>
        /// coordenadas goes straight to the native constructor without checks; the caller must keep
        /// it valid and large enough for numeroVertices vertices during the call.
        /// </summary>
        unsafe public long nuevaCara3D(int numeroVertices, double* coordenadas)
        {
            cad.Cara3D* e = reserva(new cad.Cara3D(numeroVertices, coordenadas));
            {
                return insertaEntidadGetHandle((cad.Entidad*)e);
            }
        }

        /// <summary>
        /// Same allocate-then-insert path as nuevaCara3D, returning the handle or 0.
        /// </summary>
        unsafe public long nuevaPolilinea(int numeroVertices, double* coordenadas)
        {
            cad.Polilinea* e = reserva(new cad.Polilinea(numeroVertices, coordenadas));
            {
                return insertaEntidadGetHandle((cad.Entidad*)e);
            }
        }

        unsafe public long nuevoPoligono(int numeroVertices, double* coordenadas)
        {
            cad.Poligono* e = reserva(new cad.Poligono(numeroVertices, coordenadas));
            {
                return insertaEntidadGetHandle((cad.Entidad*)e);
            }
        }

        /// <summary>
        /// Reports the drawing's last entity handle, the same value insertaEntidadGetHandle returns
        /// after a successful insert.
        /// </summary>
        unsafe public long ultimaEntidadCreada()
        {
            return mDibujo->ultimaEntidad();
        }


        // EDICION

        // comandos interactivos
        unsafe public bool comandoEncuadre()
        {
            if (mEditor != null)
            {
                return mEditor->comandoEncuadre();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoRotacion()
        {
            if (mEditor != null)
            {
                return mEditor->comandoRotacion();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoPunto()
        {
            if (mEditor != null)
            {
                // The native command returns a number; any non-zero value maps to true.
                return mEditor->comandoPunto() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoLinea()
        {
            if (mEditor != null)
            {
                return mEditor->comandoLinea() != 0;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// una and cerrar pass through unchanged; the overload without arguments uses false for
        /// both.
        /// </summary>
        unsafe public bool comandoPolilinea(bool una, bool cerrar)
        {
            if (mEditor != null)
            {
                return mEditor->comandoPolilinea(una, cerrar) != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoPolilinea()
        {
            if (mEditor != null)
            {
                return mEditor->comandoPolilinea(false, false) != 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// pol is narrowed to int in the default unchecked context, so handles beyond int range
        /// lose their upper bits. The shorter overloads pass borrarTrasFusion true, then pol 0.
        /// </summary>
        unsafe public bool comandoFusionPolilineasNueva(long pol, bool borrarTrasFusion)
        {
            if (mEditor != null)
            {
                return mEditor->comandoFusionPolilineasNueva((int)pol, borrarTrasFusion);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoFusionPolilineasNueva(long pol)
        {
            if (mEditor != null)
            {
                return mEditor->comandoFusionPolilineasNueva((int)pol, true);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoFusionPolilineasNueva()
        {
            if (mEditor != null)
            {
                return mEditor->comandoFusionPolilineasNueva(0, true);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The shorter overloads below fill in, in turn, borrarTrasFusion true, polFusion 0 and pol
        /// 0; every handle is narrowed to int.
        /// </summary>
        unsafe public bool comandoFusionPolilineas(long pol, long polFusion, bool borrarTrasFusion)
        {
            if (mEditor != null)
            {
                return mEditor->comandoFusionPolilineas((int)pol, (int)polFusion, borrarTrasFusion);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoFusionPolilineas(long pol, long polFusion)
        {
            if (mEditor != null)
            {
                return mEditor->comandoFusionPolilineas((int)pol, (int)polFusion, true);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoFusionPolilineas(long pol)
        {
            if (mEditor != null)
            {
                return mEditor->comandoFusionPolilineas((int)pol, 0, true);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoFusionPolilineas()
        {
            if (mEditor != null)
            {
                return mEditor->comandoFusionPolilineas(0, 0, true);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoCara3D3()
        {
            if (mEditor != null)
            {
                return mEditor->comandoCara3D3() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoCara3D4()
        {
            if (mEditor != null)
            {
                return mEditor->comandoCara3D4() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoCara()
        {
            if (mEditor != null)
            {
                return mEditor->comandoCara() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoPlano()
        {
            if (mEditor != null)
            {
                return mEditor->comandoPlano() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoCubo()
        {
            if (mEditor != null)
            {
                return mEditor->comandoCubo() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoModeloCubo()
        {
            if (mEditor != null)
            {
                return mEditor->comandoModeloCubo() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoModeloCilindro()
        {
            if (mEditor != null)
            {
                return mEditor->comandoModeloCilindro() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoModeloEsfera()
        {
            if (mEditor != null)
            {
                return mEditor->comandoModeloEsfera() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoConvierteObjeto3D()
        {
            if (mEditor != null)
            {
                return mEditor->comandoConvierteObjeto3D() != 0;
            }
            else
            {
                return false;
            }
        }
        // planos
        unsafe public bool comandoParalelaPlano()
        {
            if (mEditor != null)
            {
                return mEditor->comandoParalelaPlano();
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoPerpendicularPlano()
        {
            if (mEditor != null)
            {
                return mEditor->comandoPerpendicularPlano();
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoContornoPlano()
        {
            if (mEditor != null)
            {
                return mEditor->comandoContornoPlano();
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoDistancia()
        {
            if (mEditor != null)
            {
                return mEditor->comandoDistancia() != 0;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true whenever an editor exists, because comandoDistanciaPolilinea's own result
        /// isn't used; comandoAngulo below does the same.
        /// </summary>
        unsafe public bool comandoDistanciaPolilinea()
        {
            if (mEditor != null)
            {
                mEditor->comandoDistanciaPolilinea();
                return true;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoArea()
        {
            if (mEditor != null)
            {
                return mEditor->comandoArea() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoAngulo()
        {
            if (mEditor != null)
            {
                mEditor->comandoAngulo();
                return true;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoPropiedades()
        {
            if (mEditor != null)
            {
                return mEditor->comandoPropiedades();
            }
            else
            {
                return false;
            }
        }
        // comandos edición
        unsafe public bool comandoBorrar()
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorrar() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoMover()
        {
            if (mEditor != null)
            {
                return mEditor->comandoMover() != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoMoverXYZ(double x, double y, double z)
        {
            if (mEditor != null)
            {
                return mEditor->comandoMoverXYZ(x, y, z) != 0;
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoCopiar()
        {
            if (mEditor != null)
            {
                return mEditor->comandoCopiar() != 0;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The last native argument is always true from these overloads. The shorter ones supply,
        /// in turn, soloUnaVez false, indice -1 and handle 0.
        /// </summary>
        unsafe public bool comandoEditar(long handle, int indice, bool soloUnaVez)
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditarEntidad((int)handle, indice, soloUnaVez, true);

            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoEditar(long handle, int indice)
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditarEntidad((int)handle, indice, false, true);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoEditar(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditarEntidad((int)handle, -1, false, true);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoEditar()
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditarEntidad(0, -1, false, true);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoEditPol(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditPol((int)handle);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoEditPol()
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditPol();
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The shorter overloads supply indEdicion -1 and then handle 0.
        /// </summary>
        unsafe public bool comandoEditarVertsPolPerfil(long handle, int indEdicion)
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditarVertsPolPerfil((int)handle, indEdicion);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoEditarVertsPolPerfil(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditarVertsPolPerfil((int)handle, -1);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoEditarVertsPolPerfil()
        {
            if (mEditor != null)
            {
                return mEditor->comandoEditarVertsPolPerfil(0, -1);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Without a handle, 0 is passed; the same default is used by the vertex insertion and
        /// deletion commands that follow.
        /// </summary>
        unsafe public bool comandoInsertaVertsPolPerfil(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoInsertaVertsPolPerfil((int)handle);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoInsertaVertsPolPerfil()
        {
            if (mEditor != null)
            {
                return mEditor->comandoInsertaVertsPolPerfil(0);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// indInsercion defaults to -1, then handle to 0, mirroring comandoEditarVertsPolPerfil.
        /// </summary>
        unsafe public bool comandoInsertaVertsPol(long handle, int indInsercion)
        {
            if (mEditor != null)
            {
                return mEditor->comandoInsertaVertsPol((int)handle, indInsercion);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoInsertaVertsPol(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoInsertaVertsPol((int)handle, -1);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoInsertaVertsPol()
        {
            if (mEditor != null)
            {
                return mEditor->comandoInsertaVertsPol(0, -1);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoBorrarVertsPol(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorrarVertsPol((int)handle);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoBorrarVertsPol()
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorrarVertsPol(0);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoBorrarRangoVertsPol(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorrarRangoVertsPol((int)handle);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoBorrarRangoVertsPol()
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorrarRangoVertsPol(0);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoBorrarVentanaVertsPol(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorrarVentanaVertsPol((int)handle);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoBorrarVentanaVertsPol()
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorrarVentanaVertsPol(0);
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoExtrusionEntidad()
        {
            if (mEditor != null)
            {
                return mEditor->comandoExtrusionEntidad();
            }
            else
            {
                return false;
            }
        }
        unsafe public bool comandoExtrusion(bool fuera)
        {
            if (mEditor != null)
            {
                return mEditor->comandoExtrusion(fuera);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoParteArista(int n)
        {
            if (mEditor != null)
            {
                return mEditor->comandoParteArista(n);
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoParteCara()
        {
            if (mEditor != null)
            {
                return mEditor->comandoParteCara();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoUneVertices()
        {
            if (mEditor != null)
            {
                return mEditor->comandoUneVertices();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoRecortaCara()
        {
            if (mEditor != null)
            {
                return mEditor->comandoRecortaCara();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoRellenaHueco()
        {
            if (mEditor != null)
            {
                return mEditor->comandoRellenaHueco();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoInvierteNormales()
        {
            if (mEditor != null)
            {
                return mEditor->comandoInvierteNormales();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoBorraVerticeModelo()
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorraVerticeModelo();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoBorraAristaModelo()
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorraAristaModelo();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoBorraCaraModelo()
        {
            if (mEditor != null)
            {
                return mEditor->comandoBorraCaraModelo();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoHueco()
        {
            if (mEditor != null)
            {
                return mEditor->comandoHueco();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoHuecoPolilinea()
        {
            if (mEditor != null)
            {
                return mEditor->comandoHuecoPolilinea();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoIsolineas()
        {
            if (mEditor != null)
            {
                return mEditor->comandoIsolineas();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// extiendePlanos and unePlanos return nothing, so callers get no success flag; without an
        /// editor they do nothing.
        /// </summary>
        unsafe public void extiendePlanos()
        {
            if (mEditor != null)
            {
                mEditor->extiendePlanos();
            }
        }

        unsafe public void unePlanos()
        {
            if (mEditor != null)
            {
                mEditor->unePlanos();
            }
        }

        /// <summary>
        /// Despite the comando prefix, this calls the editor's interseccionPlanos and returns
        /// nothing.
        /// </summary>
        unsafe public void comandoInterseccionPlanos()
        {
            if (mEditor != null)
            {
                mEditor->interseccionPlanos();
            }
        }

        /// <summary>
        /// Redraws on mPantalla through the private pointer overload, which passes the screen on
        /// with no null test, unlike the public overload.
        /// </summary>
        unsafe public void comandoRegen()
        {
            dibuja(mPantalla);
        }

        // reencajado
        unsafe public bool comandoZoomExtension(long handle)
        {
            // mEditor is dereferenced without a null check. After zooming, the update delegate, if
            // set, receives kControl before the native result is returned.
            bool result = mEditor->comandoZoomExtension((int)handle);
            if (mActualiza != null)
            {
                mActualiza(tipoActualizacion.kControl);
            }
            return result;
        }

        /// <summary>
        /// The kControl update is sent even when there is no editor and nothing was zoomed.
        /// </summary>
        unsafe public bool comandoZoomExtension()
        {
            if (mEditor != null)
            {
                mEditor->comandoZoomExtension();
            }
            if (mActualiza != null)
            {
                mActualiza(tipoActualizacion.kControl);
            }
            return false;
        }

        unsafe public bool comandoZoomVentana()
        {
            if (mEditor != null)
            {
                return mEditor->comandoZoomVentana();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Zoom-to-extents runs on the drawing rather than the editor, with separate width and
        /// height factors and the current mPantalla; the single-factor overload below uses one
        /// factor.
        /// </summary>
        unsafe public void zoomExtension(double factorAncho, double factorAlto)
        {
            mDibujo->zoomExtensiones(factorAncho, factorAlto, mPantalla);
        }

        unsafe public void zoomExtension(double factor)
        {
            mDibujo->zoomExtensiones(factor, mPantalla);
        }

        /// <summary>
        /// zoomEscala and both zoomVentana overloads dereference mEditor without a null check.
        /// </summary>
        unsafe public void zoomEscala(double escala)
        {
            mEditor->zoomEscala(escala);
        }

        unsafe public void zoomVentana(double x0, double x1, double y0, double y1, double z0, double z1)
        {
            mEditor->zoomVentana(x0, x1, y0, y1, z0, z1);
        }

        /// <summary>
        /// The int overload takes x, y plus width and height; the double overload above takes
        /// x0..x1, y0..y1, z0..z1 ranges.
        /// </summary>
        unsafe public void zoomVentana(int x, int y, int ancho, int alto)
        {
            mEditor->zoomVentana(x, y, ancho, alto);
        }

        unsafe public bool comandoPlanoReferencia()
        {
            if (mEditor != null)
            {
                return mEditor->comandoPlanoReferencia();
            }
            else
            {
                return false;
            }
        }

        unsafe public bool comandoCentroRotacion()
        {
            if (mEditor != null)
            {
                return mEditor->comandoCentroRotacion();
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Deselects one entity on the drawing directly, bypassing the editor; the handle is
        /// narrowed to int.
        /// </summary>
        unsafe public void deselecciona(long handle)
        {
            mDibujo->deselecciona((int)handle);
        }

        /// <summary>
        /// With an editor, deselecting everything goes through interrumpeComandoInteractivo; only
        /// without one is deseleccionaTodas called on the drawing.
        /// </summary>
        unsafe public void deselecciona()
        {
            if (mEditor != null)
            {
                mEditor->interrumpeComandoInteractivo();
            }
            else if (mDibujo != null)
            {
                mDibujo->deseleccionaTodas();
            }
        }

        /// <summary>
        /// Returns true whenever a drawing exists; seleccionaEntidad's own outcome isn't reported.
        /// </summary>
        unsafe public bool seleccionaEntidad(long handle)
        {
            if (mDibujo != null)
            {
                mDibujo->seleccionaEntidad((int)handle);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Marks the vertices from indiceInicial to indiceFinal on the entity; mEditor is used
        /// without a null check, as in quitaMarcasVerticesEntidad.
        /// </summary>
        unsafe public void marcaVerticesEntidad(long handle, uint indiceInicial, uint indiceFinal)
        {
            mEditor->marcaVerticesEntidad((int)handle, indiceInicial, indiceFinal);
        }

        unsafe public void quitaMarcasVerticesEntidad(long handle)
        {
            mEditor->quitaMarcasVerticesEntidad((int)handle);
        }

        /// <summary>
        /// Passes true as the native second argument and returns the drawing's result, or false
        /// with no drawing.
        /// </summary>
        unsafe public bool borraEntidad(long handle)
        {
            if (mDibujo != null)
            {
                return mDibujo->borraEntidad((int)handle, true);
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Runs a fixed sequence on one screen: schemas are prepared, technique and styles are
        /// propagated, the editor checks local systems with the technique flag, and only then does
        /// the drawing draw.
        /// </summary>
        unsafe private void dibuja(cad.PantallaCAD* pantalla)
        {
            mDibujo->preparaEspecificaSchemas(pantalla);
            bool tecnica = false;
            if (mDibujo != null)
            {
                // tecnica is true only when propagaTecnica returns true. It stays false when the
                // drawing is null.
                tecnica = (mDibujo->propagaTecnica(pantalla) == true);
                mDibujo->propagaEstilos(pantalla);
            }
            if (mEditor != null)
            {
                mEditor->compruebaSistemasLocales(pantalla, tecnica);
            }
            mDibujo->dibuja(pantalla);
        }

        /// <summary>
        /// Draws only when the wrapper holds a native screen; a null native screen is skipped, but
        /// a null pantalla argument throws when its field is read.
        /// </summary>
        unsafe public void dibuja(WrapPantallaCAD pantalla)
        {
            cad.PantallaCAD* pantallaNativa = pantalla.mPantalla;
            if (pantallaNativa != null)
            {
                dibuja(pantallaNativa);
            }
        }

        /// <summary>
        /// Property browsing is nested: categories per handle, then properties per category, then
        /// enumerated values or list elements per property. Unlike most methods here, the handle
        /// stays long on these calls.
        /// </summary>
        unsafe public int numeroCategorias(long handle)
        {
            if (mEditor != null)
            {
                return mEditor->numeroCategorias(handle);
            }
            else
            {
                return 0;
            }
        }

        unsafe public bool nombreCategoria(long handle, int categoria, ref string nombre)
        {
            if (mEditor != null)
            {
                // The native string is copied into nombre; a null native pointer yields an empty
                // string rather than an exception.
                sbyte* nombreNativo = mEditor->nombreCategoria(handle, categoria);
                nombre = new string(nombreNativo);
                return true;
            }
            else
            {
                return false;
            }
        }

        unsafe public int numeroPropiedadesCategoria(long handle, int categoria)
        {
            if (mEditor != null)
            {
                return mEditor->numeroPropiedadesCategoria(handle, categoria);
            }
            else
            {
                return 0;
            }
        }

        unsafe public int numeroValoresEnumerados(long handle, int categoria, int propiedad)
        {
            if (mEditor != null)
            {
                return mEditor->numeroValoresEnumerados(handle, categoria, propiedad);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same copy rule as nombreCategoria; true only means an editor existed, not that indice
        /// was in range.
        /// </summary>
        unsafe public bool valorEnumerado(long handle, int categoria, int propiedad, int indice, ref string valor)
        {
            if (mEditor != null)
            {
                sbyte* valorNativo = mEditor->valorEnumerado(handle, categoria, propiedad, indice);
                valor = new string(valorNativo);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the enumerated choice by index; the true result only says an editor existed.
        /// </summary>
        unsafe public bool setEnumerado(long handle, int categoria, int propiedad, int indice)
        {
            if (mEditor != null)
            {
                mEditor->escribeEnumerado(handle, categoria, propiedad, indice);
                return true;
            }
            else
            {
                return false;
            }
        }

        unsafe public int numeroElementosLista(long handle, int categoria, int propiedad)
        {
            if (mEditor != null)
            {
                return mEditor->numeroElementosLista(handle, categoria, propiedad);
            }
            else
            {
                return 0;
            }
        }

        public void muestraMenuContexto(Control control, int x, int y)
        {
            ContextMenu cm = new ContextMenu();
            cm.MenuItems.Add(new MenuItem("1"));
            cm.MenuItems.Add(new MenuItem("2"));
            cm.MenuItems.Add(new MenuItem("3"));
            Point p = new Point(x, y);
            cm.Show(control, p);
        }

        public bool liberaRecursosEntidad(long handle)
        {
            return true;
        }

        unsafe public int numeroVistas()
        {
            return mDibujo->numeroVistas();
        }

        unsafe public int numeroSistemasLocales()
        {
            return mDibujo->numeroSistemasLocales();
        }

        /// <summary>
        /// mEditor is dereferenced without a null check, unlike the counters above, which go
        /// through mDibujo.
        /// </summary>
        unsafe public void quitaSistemaLocal()
        {
            mEditor->quitaSistemaLocal();
        }


        #region Instance Delegate Wrappers

        /// <summary>
        /// Each forwarder reads its field at call time, so a delegate replaced through a set...
        /// method takes effect on the next call, and a null one is skipped.
        /// </summary>
        private void actualiza(tipoActualizacion tipo)
        {
            if (mActualiza != null)
            {
                mActualiza(tipo);
            }
        }

        private void ejecutaProcesoEventos()
        {
            if (mProcesoEventos != null)
            {
                mProcesoEventos();
            }
        }

        private void ejecutaSalidaTextos(string texto)
        {
            if (mSalidaTexto != null)
            {
                mSalidaTexto(texto);
            }
        }

        /// <summary>
        /// With no edit reactor this returns true; otherwise the reactor's own bool is returned
        /// unchanged.
        /// </summary>
        private bool ejecutaReactorEdicion(long handle, tipoEdicionEntidades tipo, int indiceCoordenada, double x, double y, double z)
        {
            if (mReactorEdicion != null)
            {
                return mReactorEdicion(handle, tipo, indiceCoordenada, x, y, z);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same default as the edit reactor: true when no insertion reactor is set.
        /// </summary>
        private bool ejecutaReactorInsercion(long handle, tipoInsercionEntidades tipo)
        {
            if (mReactorInsercion != null)
            {
                return mReactorInsercion(handle, tipo);
            }
            else
            {
                return true;
            }
        }

        private void ejecutaReactorComandoInteractivo(estadoComandoInteractivo estado)
        {
            if (mReactorComandoInteractivo != null)
            {
                mReactorComandoInteractivo(estado);
            }
        }

        private void ejecutaReactorInicioProcesoReferenciaEntidades()
        {
            if (mReactorInicioProcesoReferenciaEntidades != null)
            {
                mReactorInicioProcesoReferenciaEntidades();
            }
        }

        private void ejecutaReactorFinalizaProcesoReferenciaEntidades()
        {
            if (mReactorFinalizaProcesoReferenciaEntidades != null)
            {
                mReactorFinalizaProcesoReferenciaEntidades();
            }
        }

        private void ejecutaVisorPropiedades()
        {
            if (mVisorPropiedades != null)
            {
                mVisorPropiedades();
            }
        }

        #endregion


        #region private methods

        /// <summary>
        /// Copies valor into a fresh AllocHGlobal block of sizeof(T) bytes; AllocHGlobal throws
        /// OutOfMemoryException instead of returning null. The block must be released with
        /// FreeHGlobal, as setPantalla does for the editor.
        /// </summary>
        unsafe private static T* reserva<T>(T valor) where T : unmanaged
        {
            T* puntero = (T*)Marshal.AllocHGlobal(sizeof(T));
            *puntero = valor;
            return puntero;
        }

        unsafe private bool insertaEntidad(cad.Entidad* e)
        {
            if (mEditor != null)
            {
                return mEditor->insertaEntidad(e);
            }
            else
            {
                return mDibujo->insertaEntidad(e);
            }
        }

        /// <summary>
        /// Inserts through the editor when one exists, else straight into the drawing. On success
        /// the handle is read back from ultimaEntidad; on failure the result is 0.
        /// </summary>
        unsafe private long insertaEntidadGetHandle(cad.Entidad* e)
        {
            bool inserta;
            if (mEditor != null)
            {
                inserta = mEditor->insertaEntidad(e);
            }
            else
            {
                inserta = mDibujo->insertaEntidad(e);
            }

            if (inserta)
            {
                return mDibujo->ultimaEntidad();
            }
            else
            {
                return 0;
            }

        }

        #endregion

        #region enum declarations

        /// <summary>
        /// TAMANO_PICK aliases kVentanaReferencia, so both are 0, and kNumeroPuntosVisibles is 1;
        /// these numbers are cast straight to the native enum.
        /// </summary>
        public enum valorElemento
        {
            kVentanaReferencia,
            kNumeroPuntosVisibles,
            TAMANO_PICK = kVentanaReferencia,
        }

        /// <summary>
        /// Vertical alignment uses bits 2-3 and horizontal uses bits 0-1, with bottom and left both
        /// 0. So kAlineacionInfIzq is 0, kAlineacionMedDer is 4|2 = 6 and kAlineacionSupCen is 8|1
        /// = 9.
        /// </summary>
        public enum alineacionTexto
        {
            kAlineacionVerticalSup = 1 << 3,
            kAlineacionVerticalMed = 1 << 2,
            kAlineacionVerticalInf = 0 << 2,
            kAlineacionHorizontalIzq = 0 << 0,
            kAlineacionHorizontalCen = 1 << 0,
            kAlineacionHorizontalDer = 1 << 1,
            kAlineacionSupIzq = kAlineacionVerticalSup | kAlineacionHorizontalIzq,
            kAlineacionSupCen = kAlineacionVerticalSup | kAlineacionHorizontalCen,
            kAlineacionSupDer = kAlineacionVerticalSup | kAlineacionHorizontalDer,
            kAlineacionMedIzq = kAlineacionVerticalMed | kAlineacionHorizontalIzq,
            kAlineacionMedCen = kAlineacionVerticalMed | kAlineacionHorizontalCen,
            kAlineacionMedDer = kAlineacionVerticalMed | kAlineacionHorizontalDer,
            kAlineacionInfIzq = kAlineacionVerticalInf | kAlineacionHorizontalIzq,
            kAlineacionInfCen = kAlineacionVerticalInf | kAlineacionHorizontalCen,
            kAlineacionInfDer = kAlineacionVerticalInf | kAlineacionHorizontalDer,
        }

        /// <summary>
        /// The main members run from 0 (kPuntosCalientes) to 10 (nodoPersonal). The trailing names
        /// are aliases sharing values; for example, CONFIGURACION_COLOR_FONDO equals kFondo (8) and
        /// filo equals kLineaElastica (7).
        /// </summary>
        public enum colorElemento
        {
            kPuntosCalientes,
            kAristasCalientes,
            kCarasCalientes,
            kVectoresCalientes,
            kAzimutsCalientes,
            kSeleccionado,
            kCursor,
            kLineaElastica,
            kFondo,
            kSeleccionNube,
            nodoPersonal,
            CONFIGURACION_COLOR_FONDO = kFondo,
            filo = kLineaElastica,
            filoCursor = kCursor,
            filoSel = kSeleccionado,
            hotSpot = kPuntosCalientes,
        }

        public enum tipoSeleccion
        {
            kVentana,
            kPolilinea,
            kEsfera,
        }

        public enum representacion_modelos
        {
            kAlambrica,
            kConceptual,
            kOculto,
            kRealista,
            kRayosX,
            kTexturas,
        }

        public enum representacion_nubes
        {
            kMonoColor,
            kIntensidad,
            kColor,
            kCategorias,
            kNormales,
            kCota,
        }

        public enum tipoSimbologiaMallas
        {
            tsmEntidad,
            tsmCota,
            tsmPendiente,
            tsmOrientacionPendiente,
            tsmSombreado,
            tsmMovimientoTierras,
            tsmOrtofoto,
        }

        /// <summary>
        /// The LINEA_ names alias the k names, and all values fit the ushort that
        /// setPatronLineaCapaActual casts to.
        /// </summary>
        public enum modo_linea
        {
            kLineaContinua = 0xFFFF,
            kLineaPuntos = 0xAAAA,
            kLineaDiscontinua = 0xF0F0,
            LINEA_CONTINUA = kLineaContinua,
            LINEA_PUNTEADA = kLineaPuntos,
            LINEA_DISCONTINUA = kLineaDiscontinua,
        }

        /// <summary>
        /// Implicit numbering runs from Booleano 0 to Leyenda 13, so inserting a member shifts
        /// every later value.
        /// </summary>
        public enum tipoPropiedad
        {
            Booleano,
            Entero,
            Doble,
            DoblePositivo,
            Cadena,
            Color,
            ColorCad,
            Material,
            Enumerado,
            Coordenada,
            Vector,
            Orientacion,
            ListaCoordenadas,
            Leyenda,
        }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Only the disposing path releases native state, through destructorExplicito; a call with
        /// false does nothing, and the class declares no finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                destructorExplicito();  // explicit destructor wrapper
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
