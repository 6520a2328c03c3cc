// Stand-in for the native CAD engine's editor (cad.EditorDibujo) that WraperCAD wraps: the
// command line (typed text is echoed; coordinates "x,y[,z]", values and option names feed the
// interactive command in progress; an empty line ends it), left clicks on the screen as
// coordinates, and the callbacks to the wrapper. Commands act on the drawing's plain state; a
// measure (comandoDistancia with its results) waits inside the call for its two points. 3D
// modelling, pan, move/copy, the distance command without results, undo, clipboard, materials
// and the property sheet are not there (they report so and return false). Picks that the engine would wait for use what is under the cursor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace cad
{
    public unsafe struct EditorDibujo
    {
        public enum actualiza_e { actualiza_estado }

        internal int id;
        public float factor_vertical;

        public EditorDibujo(Dibujo* dibujo, PantallaCAD* pantalla)
        {
            var ed = new EstadoEditor { Dibujo = dibujo->id, Pantalla = pantalla == null ? 0 : pantalla->id };
            id = Tablas.Nuevo(ed);
            factor_vertical = 1;
            var p = Geometria.Pantalla(pantalla);
            if (p != null) p.Editor = id;
        }

        private EstadoEditor E => Tablas.Busca<EstadoEditor>(id);
        private EstadoDibujo D => Tablas.Busca<EstadoDibujo>(E.Dibujo);
        private EstadoPantalla P => Tablas.Busca<EstadoPantalla>(E.Pantalla);

        public struct LineaComandos
        {
            internal int editor;
            private EstadoEditor E => Tablas.Busca<EstadoEditor>(editor);

            public bool esperaCoordenada() => E.Comando?.Espera == 'C';
            public bool esperaValor() => E.Comando?.Espera == 'V';
            public void limpiaEntrada() { }

            /// <summary>Names of the options of the command in progress.</summary>
            public std.ev* nombreOpciones()
            {
                var ed = E;
                var opciones = ed.Comando?.Opciones ?? new string[0];
                if (ed.Opciones != null)
                {
                    Marshal.FreeHGlobal((IntPtr)ed.Opciones->data);
                    Marshal.FreeHGlobal((IntPtr)ed.Opciones);
                }
                ed.Opciones = (std.ev*)Marshal.AllocHGlobal(sizeof(std.ev));
                ed.Opciones->Count = opciones.Length;
                ed.Opciones->data = (std.@string*)Marshal.AllocHGlobal(sizeof(std.@string) * Math.Max(1, opciones.Length));
                for (int i = 0; i < opciones.Length; i++) ed.Opciones->data[i] = new std.@string { texto = Tablas.Cadena(opciones[i]) };
                return ed.Opciones;
            }
        }

        public LineaComandos lineaComandos() => new LineaComandos { editor = id };

        // Callbacks
        public void fijaSalidaTexto(Action<string> f) => E.SalidaTexto = f;
        public void fijaActualiza(Action<int> f) => E.Actualiza = f;
        public void fijaReactorEdicion(Func<int, int, int, double, double, double, bool> f) => E.Edicion = f;
        public void fijaReactorInsercion(Func<int, int, bool> f) => E.Insercion = f;
        public void fijaReactorComandoInteractivo(Action<int> f) => E.ComandoInteractivo = f;
        // No entity reference (snap) process runs in the stand-in, so these are never called back.
        public void fijaReactorInicioReferencia(Action f) { }
        public void fijaReactorFinReferencia(Action f) { }
        public void fijaVisorPropiedades(Action f) => E.VisorPropiedades = f;

        // Command line
        public void introPulsado(string texto) => Ordenes.Entrada(E, texto ?? "");
        public void cancelaComando() => Ordenes.Cancela(E);
        public bool dentroComandoInteractivo() => E.Comando != null;

        public void interrumpeComandoInteractivo()
        {
            Ordenes.Cancela(E);
            lock (D) D.Seleccion.Clear();
        }

        /// <summary>Escape cancels, Enter ends the command in progress.</summary>
        public void teclaPulsada(int codigo, bool shift, bool control, bool alt)
        {
            if (codigo == 27) Ordenes.Cancela(E);
            else if (codigo == 13) Ordenes.Entrada(E, "");
        }

        public bool cargarFicheroMensajes(string ruta)
        {
            try
            {
                E.Mensajes = System.IO.File.ReadAllText(ruta);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void destruye()
        {
            Ordenes.Cancela(E);
            Tablas.Quita(id);
        }

        /// <summary>One measure: waits inside the call, as the engine does, for two points (left
        /// clicks or typed coordinates), then fills in both, their distance and the direction from
        /// the first to the second (in the XY plane, as the measure callers draw it; radians
        /// anticlockwise from the X axis) and returns true; Escape or an empty line ends it with false.</summary>
        public bool comandoDistancia(ref double x0, ref double y0, ref double z0, ref double x1, ref double y1, ref double z1, ref double distancia, ref double angulo, bool mostrarXY)
        {
            var ed = E;
            var c = new Comando { Nombre = "Distancia", Pasos = "CC" };
            double Dx() => c.Puntos[1][0] - c.Puntos[0][0];
            double Dy() => c.Puntos[1][1] - c.Puntos[0][1];
            c.Fin = cc => Ordenes.Salida(ed, string.Format(CultureInfo.InvariantCulture,
                mostrarXY ? "Distancia = {0:0.000} (X {1:0.000}, Y {2:0.000})" : "Distancia = {0:0.000}", Ent.Hypot(Dx(), Dy()), Dx(), Dy()));
            Ordenes.Modal(ed, c);
            if (c.Puntos.Count < 2) return false;
            x0 = c.Puntos[0][0]; y0 = c.Puntos[0][1]; z0 = c.Puntos[0][2];
            x1 = c.Puntos[1][0]; y1 = c.Puntos[1][1]; z1 = c.Puntos[1][2];
            distancia = Ent.Hypot(Dx(), Dy());
            angulo = Math.Atan2(Dy(), Dx());
            return true;
        }

        // Cursor, camera and view
        public void cursor(ref double x, ref double y)
        {
            var p = P;
            if (p != null) p.Mundo(p.CursorX, p.CursorY, out x, out y);
        }

        public void posicionCamara(ref double x, ref double y, ref double z)
        {
            var p = P;
            if (p == null) return;
            x = p.Cx; y = p.Cy; z = p.Cz;
        }

        /// <summary>The view direction: (0, 0, 1) for an unrotated top view.</summary>
        public void direccionCamara(ref double x, ref double y, ref double z)
        {
            var p = P;
            if (p == null) return;
            double a = p.Orientacion[0], b = p.Orientacion[1];
            x = Math.Sin(b) * Math.Cos(a); y = -Math.Sin(a); z = Math.Cos(a) * Math.Cos(b);
        }

        public void guardaVistaActual() => Dibujo.De(E.Dibujo).guardaVista(Pantalla);
        private PantallaCAD* Pantalla => (PantallaCAD*)(Tablas.Busca<EstadoPantalla>(E.Pantalla)?.Nativa ?? IntPtr.Zero);

        public void zoomEscala(double escala)
        {
            if (P != null) P.Escala = escala;
        }

        public void zoomVentana(double x0, double x1, double y0, double y1, double z0, double z1) => P?.Encuadra(x0, y0, x1, y1);

        public void zoomVentana(int x, int y, int ancho, int alto)
        {
            var p = P;
            if (p == null) return;
            p.Mundo(x, y, out var x0, out var y0);
            p.Mundo(x + ancho, y + alto, out var x1, out var y1);
            p.Encuadra(x0, y0, x1, y1);
        }

        // Picking
        public int[] entidadesBajoPixel(int px, int py)
        {
            var p = P;
            if (p == null) return new int[0];
            p.Mundo(px, py, out var x, out var y);
            return D.Bajo(x, y, Ordenes.Tolerancia(p));
        }

        public int seleccionaEntidadCursor(string mensaje)
        {
            Ordenes.Salida(E, mensaje);
            int h = Ordenes.BajoCursor(E);
            if (h > 0) lock (D) D.Seleccion.Add(h);
            return h;
        }

        public int indiceMasCercanoCursor(int handle)
        {
            var p = P;
            if (p == null) return -1;
            p.Mundo(p.CursorX, p.CursorY, out var x, out var y);
            return D.Entidad(handle)?.VerticeMasCercano(x, y) ?? -1;
        }

        public void marcaVerticesEntidad(int handle, uint inicial, uint final)
        {
            var d = D;
            lock (d)
            {
                if (!d.Marcas.TryGetValue(handle, out var m)) d.Marcas[handle] = m = new List<uint[]>();
                m.Add(new[] { inicial, final });
            }
        }

        public void quitaMarcasVerticesEntidad(int handle)
        {
            lock (D) D.Marcas.Remove(handle);
        }

        // Drawing
        public bool insertaEntidad(Entidad* e)
        {
            bool ok = Dibujo.De(E.Dibujo).insertaEntidad(e);
            if (ok) E.Actualiza?.Invoke(1);
            return ok;
        }

        public bool estableceColorIndice(int indice) => Dibujo.De(E.Dibujo).estilo().estableceColorIndice(indice);
        public bool estableceColorRGB(uint color) => Dibujo.De(E.Dibujo).estableceColorRGB(color);
        public void actualizaEntorno(actualiza_e que, bool forzar) => E.Actualiza?.Invoke(0);
        public void limpiaSistemasCoordenadas() { }
        public void compruebaSistemasLocales(PantallaCAD* pantalla, bool tecnica) { }
        public void quitaSistemaLocal() { }

        // No undo history, clipboard or property sheet in the stand-in.
        public bool puedeDeshacer() => false;
        public bool puedeRehacer() => false;
        public void deshacer() { }
        public void rehacer() { }
        public void cortar() { }
        public void copiar() { }
        public void pegar() { }
        public int numeroCategorias(long handle) => 0;
        public sbyte* nombreCategoria(long handle, int categoria) => Tablas.Cadena("");
        public int numeroPropiedadesCategoria(long handle, int categoria) => 0;
        public int numeroValoresEnumerados(long handle, int categoria, int propiedad) => 0;
        public sbyte* valorEnumerado(long handle, int categoria, int propiedad, int indice) => Tablas.Cadena("");
        public void escribeEnumerado(long handle, int categoria, int propiedad, int indice) { }
        public int numeroElementosLista(long handle, int categoria, int propiedad) => 0;

        public bool comandoPropiedades()
        {
            E.VisorPropiedades?.Invoke();
            return true;
        }

        // Interactive commands
        public int comandoPunto() => Ordenes.Crea(E, "Punto", "C", false, "POINT") ? 1 : 0;
        public int comandoLinea() => Ordenes.Crea(E, "Linea", "CC", false, "POLYLINE") ? 1 : 0;
        public int comandoPolilinea(bool una, bool cerrar) => Ordenes.Crea(E, "Polilinea", "CC*", cerrar, "POLYLINE") ? 1 : 0;
        public bool comandoZoomVentana() => Ordenes.ZoomVentana(E);
        public bool comandoRotacion() => Ordenes.Rotacion(E);
        public int comandoBorrar() => Ordenes.Borrar(E) ? 1 : 0;
        public bool comandoEditarEntidad(int handle, int indice, bool soloUnaVez, bool interactivo) => Ordenes.Edita(E, handle, indice, soloUnaVez);
        public bool comandoEditPol(int handle) => Ordenes.Edita(E, handle, -1, false);
        public bool comandoEditPol() => Ordenes.Edita(E, 0, -1, false);
        public bool comandoEditarVertsPolPerfil(int handle, int indice) => Ordenes.Edita(E, handle, indice, false);
        public bool comandoInsertaVertsPol(int handle, int indice) => Ordenes.Vertices(E, "Insertar vertices", handle, indice, "C*");
        public bool comandoInsertaVertsPolPerfil(int handle) => Ordenes.Vertices(E, "Insertar vertices", handle, -1, "C*");
        public bool comandoBorrarVertsPol(int handle) => Ordenes.Vertices(E, "Borrar vertices", handle, -1, "C*");
        public bool comandoBorrarRangoVertsPol(int handle) => Ordenes.Vertices(E, "Borrar rango de vertices", handle, -1, "CC");
        public bool comandoBorrarVentanaVertsPol(int handle) => Ordenes.Vertices(E, "Borrar vertices en ventana", handle, -1, "CC");
        public bool comandoFusionPolilineas(int pol, int polFusion, bool borrar) => Ordenes.Fusion(E, pol, polFusion, borrar, false);
        public bool comandoFusionPolilineasNueva(int pol, bool borrar) => Ordenes.Fusion(E, pol, 0, borrar, true);

        public bool comandoZoomExtension(int handle)
        {
            var l = D.Limites(new[] { handle });
            if (l == null || P == null) return false;
            P.Encuadra(l[0], l[1], l[2], l[3], 1.1);
            return true;
        }

        public void comandoZoomExtension() => Dibujo.De(E.Dibujo).zoomExtensiones(1.1, Pantalla);

        // Not in the stand-in
        private int No(string orden) => Ordenes.NoDisponible(E, orden) ? 1 : 0;
        public bool comandoEncuadre() => No("Encuadre") != 0;
        public int comandoDistancia() => No("Distancia");
        public int comandoMover() => No("Mover");
        public int comandoCopiar() => No("Copiar");
        public int comandoMoverXYZ(double x, double y, double z) => No("Mover");
        public int comandoCara3D3() => No("Cara3D");
        public int comandoCara3D4() => No("Cara3D");
        public int comandoCara() => No("Cara");
        public int comandoPlano() => No("Plano");
        public int comandoCubo() => No("Cubo");
        public int comandoModeloCubo() => No("Cubo");
        public int comandoModeloCilindro() => No("Cilindro");
        public int comandoModeloEsfera() => No("Esfera");
        public int comandoConvierteObjeto3D() => No("Objeto3D");
        public int comandoArea() => No("Area");
        public void comandoDistanciaPolilinea() => No("Distancia polilinea");
        public void comandoAngulo() => No("Angulo");
        public bool comandoPosicionCamara() => No("Posicion camara") != 0;
        public bool comandoParalelaPlano() => No("Paralela") != 0;
        public bool comandoPerpendicularPlano() => No("Perpendicular") != 0;
        public bool comandoContornoPlano() => No("Contorno") != 0;
        public bool comandoExtrusionEntidad() => No("Extrusion") != 0;
        public bool comandoExtrusion(bool fuera) => No("Extrusion") != 0;
        public bool comandoParteArista(int n) => No("Parte arista") != 0;
        public bool comandoParteCara() => No("Parte cara") != 0;
        public bool comandoUneVertices() => No("Une vertices") != 0;
        public bool comandoRecortaCara() => No("Recorta cara") != 0;
        public bool comandoRellenaHueco() => No("Rellena hueco") != 0;
        public bool comandoInvierteNormales() => No("Invierte normales") != 0;
        public bool comandoBorraVerticeModelo() => No("Borra vertice") != 0;
        public bool comandoBorraAristaModelo() => No("Borra arista") != 0;
        public bool comandoBorraCaraModelo() => No("Borra cara") != 0;
        public bool comandoHueco() => No("Hueco") != 0;
        public bool comandoHuecoPolilinea() => No("Hueco") != 0;
        public bool comandoIsolineas() => No("Isolineas") != 0;
        public bool comandoPlanoReferencia() => No("Plano referencia") != 0;
        public bool comandoCentroRotacion() => No("Centro rotacion") != 0;
        public void extiendePlanos() => No("Extiende planos");
        public void unePlanos() => No("Une planos");
        public void interseccionPlanos() => No("Interseccion planos");
    }
}
