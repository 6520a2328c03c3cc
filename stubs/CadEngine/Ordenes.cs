// Stand-in for the native CAD engine's interactive commands behind WraperCAD (see Editor.cs).
// Reactor codes as the wrapper's enums number them: command 0 start, 1 cancel, 2 end; update
// 1 = objects modified; edition 4..7 = editing start, tick, end, cancel; insertion 1 = deleting.
// A command's output ends with an empty line when it ends or is cancelled, as the engine's does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace cad
{
    internal static class Ordenes
    {
        public static EstadoDibujo D(EstadoEditor ed) => Tablas.Busca<EstadoDibujo>(ed.Dibujo);
        public static EstadoPantalla P(EstadoEditor ed) => Tablas.Busca<EstadoPantalla>(ed.Pantalla);

        public static void Salida(EstadoEditor ed, string texto) => ed.SalidaTexto?.Invoke(texto);

        /// <summary>The pick box in world units: the configured reference window in pixels.</summary>
        public static double Tolerancia(EstadoPantalla p) => Configuracion.global().getValorElemento(Configuracion.valor_elemento.ventana_referencia) * p.Escala;

        public static int BajoCursor(EstadoEditor ed)
        {
            var p = P(ed);
            if (p == null) return 0;
            p.Mundo(p.CursorX, p.CursorY, out var x, out var y);
            return D(ed).Bajo(x, y, Tolerancia(p)).FirstOrDefault();
        }

        public static int BajoPunto(EstadoEditor ed, double[] punto)
        {
            var p = P(ed);
            return D(ed).Bajo(punto[0], punto[1], p == null ? 0 : Tolerancia(p)).FirstOrDefault();
        }

        public static bool NoDisponible(EstadoEditor ed, string orden)
        {
            Salida(ed, orden + ": orden no disponible");
            return false;
        }

        public static bool Inicia(EstadoEditor ed, Comando c)
        {
            Cancela(ed);
            ed.Comando = c;
            ed.ComandoInteractivo?.Invoke(0);
            Pregunta(ed);
            return true;
        }

        private static void Pregunta(EstadoEditor ed)
        {
            var c = ed.Comando;
            if (c == null) return;
            string opciones = c.Opciones.Length > 0 ? " [" + string.Join("/", c.Opciones) + "]" : "";
            Salida(ed, c.Nombre + (c.Espera == 'V' ? ": indique valor" : ": indique punto") + opciones + ":");
        }

        /// <summary>Text from the command line: echoed, then taken by the command in progress.</summary>
        public static void Entrada(EstadoEditor ed, string texto)
        {
            Salida(ed, texto);
            var c = ed.Comando;
            texto = texto.Trim();
            if (c == null)
            {
                if (texto.Length > 0) Salida(ed, "Orden desconocida: " + texto);
                return;
            }
            if (texto.Length == 0)
            {
                if (c.Suficiente) Termina(ed);
                else Cancela(ed);
                return;
            }
            var opcion = c.Opciones.FirstOrDefault(o => o.StartsWith(texto, StringComparison.OrdinalIgnoreCase));
            if (opcion != null)
            {
                c.Opcion?.Invoke(c, opcion);
                if (ed.Comando == c) Pregunta(ed);
            }
            else if (c.Espera == 'C' && Tablas.Coordenada(texto, out var p))
                Punto(ed, p);
            else if (c.Espera == 'V' && double.TryParse(texto, NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
            {
                c.Valores.Add(v);
                Avanza(ed);
            }
            else
                Salida(ed, "Entrada no valida");
        }

        /// <summary>A coordinate, typed or clicked, for the command in progress.</summary>
        public static void Punto(EstadoEditor ed, double[] p)
        {
            var c = ed.Comando;
            if (c == null || c.Espera != 'C') return;
            c.Puntos.Add(p);
            c.Paso?.Invoke(c);
            Avanza(ed);
        }

        private static void Avanza(EstadoEditor ed)
        {
            if (ed.Comando != null && ed.Comando.Completo) Termina(ed);
            else Pregunta(ed);
        }

        public static void Termina(EstadoEditor ed)
        {
            var c = ed.Comando;
            if (c == null) return;
            ed.Comando = null;
            c.Fin?.Invoke(c);
            Salida(ed, "");
            ed.ComandoInteractivo?.Invoke(2);
            ed.Actualiza?.Invoke(1);
            c.Acabado?.Invoke();
        }

        public static void Cancela(EstadoEditor ed)
        {
            var c = ed.Comando;
            if (c == null) return;
            ed.Comando = null;
            c.Cancela?.Invoke(c);
            Salida(ed, "*Cancelado*");
            Salida(ed, "");
            ed.ComandoInteractivo?.Invoke(1);
            ed.Actualiza?.Invoke(1);
            c.Acabado?.Invoke();
        }

        /// <summary>Starts the command and waits inside the call, as a modal dialog does, until it
        /// ends or is cancelled: on a thread with a dispatcher (the UI thread) a nested frame keeps
        /// clicks and keys coming in; on another thread the call blocks until the UI thread ends it.</summary>
        public static void Modal(EstadoEditor ed, Comando c)
        {
            var marco = Dispatcher.FromThread(Thread.CurrentThread) == null ? null : new DispatcherFrame();
            var hecho = new ManualResetEventSlim();
            c.Acabado = () =>
            {
                hecho.Set();
                if (marco != null) marco.Continue = false;
            };
            Inicia(ed, c);
            if (marco != null) Dispatcher.PushFrame(marco);
            else hecho.Wait();
        }

        private static Ent Nueva(EstadoDibujo d, string tipo, IEnumerable<double[]> vertices)
        {
            var e = new Ent { Tipo = tipo, Capa = d.CapaActual, Color = d.Color, Grosor = d.Grosor, Patron = d.Patron };
            e.Vertices.AddRange(vertices);
            d.Inserta(e);
            return e;
        }

        public static bool Crea(EstadoEditor ed, string nombre, string pasos, bool cerrar, string tipo)
        {
            var c = new Comando { Nombre = nombre, Pasos = pasos };
            if (pasos.EndsWith("*"))
            {
                c.Opciones = new[] { "Cerrar", "Deshacer" };
                c.Opcion = (cc, o) =>
                {
                    if (o == "Deshacer" && cc.Puntos.Count > 0) cc.Puntos.RemoveAt(cc.Puntos.Count - 1);
                    if (o == "Cerrar" && cc.Suficiente)
                    {
                        cerrar = true;
                        Termina(ed);
                    }
                };
            }
            c.Fin = cc => Nueva(D(ed), cerrar ? "POLYGON" : tipo, cc.Puntos);
            return Inicia(ed, c);
        }

        public static bool ZoomVentana(EstadoEditor ed) => Inicia(ed, new Comando
        {
            Nombre = "Zoom ventana", Pasos = "CC",
            Fin = c => P(ed)?.Encuadra(c.Puntos[0][0], c.Puntos[0][1], c.Puntos[1][0], c.Puntos[1][1])
        });

        /// <summary>Turns the view about its axis by the given degrees.</summary>
        public static bool Rotacion(EstadoEditor ed) => Inicia(ed, new Comando
        {
            Nombre = "Rotacion", Pasos = "V",
            Fin = c => { if (P(ed) != null) P(ed).Orientacion[2] += c.Valores[0] * Math.PI / 180; }
        });

        /// <summary>Each picked entity is deleted unless the insertion reactor keeps it.</summary>
        public static bool Borrar(EstadoEditor ed) => Inicia(ed, new Comando
        {
            Nombre = "Borrar", Pasos = "C*",
            Paso = c =>
            {
                int h = BajoPunto(ed, c.Puntos.Last());
                if (h > 0 && (ed.Insercion?.Invoke(h, 1) ?? true)) D(ed).Borra(h);
            }
        });

        /// <summary>The given entity, else the selected one, else the one under the cursor.</summary>
        private static Ent Objetivo(EstadoEditor ed, int handle)
        {
            var d = D(ed);
            if (handle == 0) lock (d) handle = d.Seleccion.FirstOrDefault();
            if (handle == 0) handle = BajoCursor(ed);
            var e = d.Entidad(handle);
            if (e == null) Salida(ed, "No hay entidad que designar");
            return e;
        }

        /// <summary>Moves one vertex (the given index, else the one nearest the cursor) to each
        /// coordinate, asking the edition reactor first; Enter confirms, cancelling restores.</summary>
        public static bool Edita(EstadoEditor ed, int handle, int indice, bool soloUnaVez)
        {
            var e = Objetivo(ed, handle);
            if (e == null) return false;
            var original = e.Copia().Vertices;
            var p = P(ed);
            double cx = 0, cy = 0;
            p?.Mundo(p.CursorX, p.CursorY, out cx, out cy);
            if (indice < 0 || indice >= e.Vertices.Count) indice = e.VerticeMasCercano(cx, cy);
            if (indice < 0) return false;
            bool Reactor(int tipo, double[] v) => ed.Edicion?.Invoke(e.Handle, tipo, indice, v[0], v[1], v[2]) ?? true;
            var c = new Comando
            {
                Nombre = "Editar", Pasos = soloUnaVez ? "C" : "C*",
                Paso = cc =>
                {
                    if (Reactor(5, cc.Puntos.Last())) e.Vertices[indice] = (double[])cc.Puntos.Last().Clone();
                    D(ed).BaseModificado = D(ed).Modificado = true;
                },
                Fin = cc => Reactor(6, e.Vertices[indice]),
                Cancela = cc =>
                {
                    e.Vertices = original;
                    Reactor(7, e.Vertices[indice]);
                }
            };
            Reactor(4, e.Vertices[indice]);
            return Inicia(ed, c);
        }

        /// <summary>Vertex insertion and removal on a polyline: "C*" inserts (after the given index,
        /// else on the nearest segment) or removes the nearest vertex per coordinate; "CC" removes
        /// the range between two picked vertices, or the vertices inside a window.</summary>
        public static bool Vertices(EstadoEditor ed, string nombre, int handle, int indice, string pasos)
        {
            var e = Objetivo(ed, handle);
            if (e == null) return false;
            bool inserta = nombre.StartsWith("Insertar"), ventana = nombre.EndsWith("ventana");
            void Quita(Func<int, bool> quitar)
            {
                var quedan = e.Vertices.Where((v, i) => !quitar(i)).ToList();
                if (quedan.Count >= 2) e.Vertices = quedan;
                else Salida(ed, "Una polilinea necesita dos vertices");
            }
            var c = new Comando { Nombre = nombre, Pasos = pasos };
            c.Paso = cc =>
            {
                var p = cc.Puntos.Last();
                if (inserta)
                    e.Vertices.Insert(indice >= 0 ? Math.Min(++indice, e.Vertices.Count) : e.SegmentoMasCercano(p[0], p[1]) + 1, (double[])p.Clone());
                else if (pasos == "C*")
                {
                    int i = e.VerticeMasCercano(p[0], p[1]);
                    Quita(j => j == i);
                }
                D(ed).BaseModificado = D(ed).Modificado = true;
            };
            if (pasos == "CC")
            {
                c.Paso = null;
                c.Fin = cc =>
                {
                    double[] a = cc.Puntos[0], b = cc.Puntos[1];
                    int i0 = e.VerticeMasCercano(a[0], a[1]), i1 = e.VerticeMasCercano(b[0], b[1]);
                    if (ventana)
                        Quita(i => e.Vertices[i][0] >= Math.Min(a[0], b[0]) && e.Vertices[i][0] <= Math.Max(a[0], b[0])
                                && e.Vertices[i][1] >= Math.Min(a[1], b[1]) && e.Vertices[i][1] <= Math.Max(a[1], b[1]));
                    else
                        Quita(i => i >= Math.Min(i0, i1) && i <= Math.Max(i0, i1));
                    D(ed).BaseModificado = D(ed).Modificado = true;
                };
            }
            return Inicia(ed, c);
        }

        /// <summary>Joins a second polyline (given, else picked) to the end of the first, turning it
        /// so that the nearer ends meet.</summary>
        public static bool Fusion(EstadoEditor ed, int pol, int polFusion, bool borrar, bool nueva)
        {
            var a = Objetivo(ed, pol);
            if (a == null) return false;
            void Une(int h)
            {
                var d = D(ed);
                var b = d.Entidad(h);
                if (b == null || b == a)
                {
                    Salida(ed, "No hay polilinea que unir");
                    return;
                }
                var fin = a.Vertices.Last();
                var otra = b.Copia().Vertices;
                if (Ent.Hypot(otra.Last()[0] - fin[0], otra.Last()[1] - fin[1]) < Ent.Hypot(otra[0][0] - fin[0], otra[0][1] - fin[1])) otra.Reverse();
                var destino = nueva ? Nueva(d, a.Tipo, a.Copia().Vertices) : a;
                destino.Vertices.AddRange(otra);
                if (borrar)
                {
                    d.Borra(h);
                    if (nueva) d.Borra(a.Handle);
                }
                d.Modificado = d.BaseModificado = true;
            }
            if (polFusion > 0)
            {
                Une(polFusion);
                ed.Actualiza?.Invoke(1);
                return true;
            }
            return Inicia(ed, new Comando { Nombre = "Fusion de polilineas", Pasos = "C", Fin = c => Une(BajoPunto(ed, c.Puntos[0])) });
        }
    }
}
