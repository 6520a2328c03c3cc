// Stand-in for the native CAD engine behind WraperCAD: the plain state it keeps. The native
// structs in Cad.cs carry only an id; what they stand for lives in these side tables, because WraperCAD
// copies the structs bit for bit into unmanaged memory. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace cad
{
    /// <summary>One entity: kind, attributes and vertices (x, y, z each).</summary>
    internal sealed class Ent
    {
        public int Handle;
        public string Tipo;
        public string Capa = "0";
        /// <summary>0xFFRRGGBB, or null for by layer: no colour was set.</summary>
        public uint? Color;
        public double Grosor = 1;
        public ushort Patron = 0xFFFF;
        public List<double[]> Vertices = new List<double[]>();
        public int[] Colores;
        public string Texto, Estilo;
        public int Alineacion;
        public double Altura, Rotacion;

        public Ent Copia()
        {
            var e = (Ent)MemberwiseClone();
            e.Vertices = Vertices.Select(v => (double[])v.Clone()).ToList();
            return e;
        }

        /// <summary>Distance in the XY plane from (x, y) to the entity's points and segments.</summary>
        public double Distancia(double x, double y)
        {
            double d = double.MaxValue;
            bool cerrada = Tipo == "POLYGON" || Tipo == "3DFACE";
            for (int i = 0; i < Vertices.Count; i++)
            {
                d = Math.Min(d, Hypot(Vertices[i][0] - x, Vertices[i][1] - y));
                if (Tipo == "POINTS" || Tipo == "POINT") continue;
                if (i + 1 < Vertices.Count || (cerrada && Vertices.Count > 2))
                    d = Math.Min(d, Segmento(Vertices[i], Vertices[(i + 1) % Vertices.Count], x, y));
            }
            return d;
        }

        public int VerticeMasCercano(double x, double y)
        {
            int mejor = -1;
            double d = double.MaxValue;
            for (int i = 0; i < Vertices.Count; i++)
            {
                double di = Hypot(Vertices[i][0] - x, Vertices[i][1] - y);
                if (di < d) { d = di; mejor = i; }
            }
            return mejor;
        }

        public int SegmentoMasCercano(double x, double y)
        {
            int mejor = -1;
            double d = double.MaxValue;
            for (int i = 0; i + 1 < Vertices.Count; i++)
            {
                double di = Segmento(Vertices[i], Vertices[i + 1], x, y);
                if (di < d) { d = di; mejor = i; }
            }
            return mejor;
        }

        internal static double Hypot(double dx, double dy) => Math.Sqrt(dx * dx + dy * dy);

        private static double Segmento(double[] a, double[] b, double x, double y)
        {
            double dx = b[0] - a[0], dy = b[1] - a[1], l = dx * dx + dy * dy;
            double t = l == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a[0]) * dx + (y - a[1]) * dy) / l));
            return Hypot(a[0] + t * dx - x, a[1] + t * dy - y);
        }
    }

    internal sealed class Capa
    {
        public string Nombre;
        public uint Color = 0xFFFFFFFF;
        public bool Visible = true;
        public double Grosor = 1;
        public ushort Patron = 0xFFFF;
    }

    internal sealed class EstiloTexto
    {
        public string Fuente;
        public int Tamano;
    }

    internal sealed class EstadoDibujo
    {
        public List<Capa> Capas = new List<Capa> { new Capa { Nombre = "0" } };
        public string CapaActual = "0";
        /// <summary>The current colour, null (by layer) until one is set.</summary>
        public uint? Color;
        public double Grosor = 1;
        public ushort Patron = 0xFFFF;
        public SortedDictionary<int, Ent> Entidades = new SortedDictionary<int, Ent>();
        public int Ultima;
        public bool Modificado, BaseModificado;
        public HashSet<int> Seleccion = new HashSet<int>();
        public Dictionary<int, List<uint[]>> Marcas = new Dictionary<int, List<uint[]>>();
        public Dictionary<string, EstiloTexto> EstilosTexto = new Dictionary<string, EstiloTexto>();
        public string EstiloTextoActual;
        public List<double[]> Vistas = new List<double[]>();

        public Capa BuscaCapa(string nombre) => Capas.FirstOrDefault(c => c.Nombre == nombre);

        public int Inserta(Ent e)
        {
            lock (this)
            {
                e.Handle = ++Ultima;
                Entidades[e.Handle] = e;
                Modificado = BaseModificado = true;
                return e.Handle;
            }
        }

        public Ent Entidad(int handle)
        {
            lock (this)
            {
                Entidades.TryGetValue(handle, out var e);
                return e;
            }
        }

        public bool Borra(int handle)
        {
            lock (this)
            {
                Seleccion.Remove(handle);
                Marcas.Remove(handle);
                Modificado = BaseModificado = true;
                return Entidades.Remove(handle);
            }
        }

        /// <summary>Visible entities within the tolerance of (x, y), nearest first.</summary>
        public int[] Bajo(double x, double y, double tolerancia)
        {
            lock (this)
            {
                return Entidades.Values.Where(e => BuscaCapa(e.Capa)?.Visible != false)
                    .Select(e => new { e.Handle, D = e.Distancia(x, y) }).Where(e => e.D <= tolerancia)
                    .OrderBy(e => e.D).Select(e => e.Handle).ToArray();
            }
        }

        /// <summary>Bounds (xmin, ymin, xmax, ymax) of the given entities, or of all when null.</summary>
        public double[] Limites(IEnumerable<int> handles = null)
        {
            lock (this)
            {
                var v = (handles == null ? Entidades.Values : handles.Select(Entidad).Where(e => e != null))
                    .SelectMany(e => e.Vertices).ToList();
                if (v.Count == 0) return null;
                return new[] { v.Min(p => p[0]), v.Min(p => p[1]), v.Max(p => p[0]), v.Max(p => p[1]) };
            }
        }
    }

    /// <summary>An interactive command: the inputs it awaits ('C' coordinate, 'V' value, a trailing
    /// '*' repeats the last one until Enter) and what it does once they are given.</summary>
    internal sealed class Comando
    {
        public string Nombre, Pasos;
        public string[] Opciones = new string[0];
        public List<double[]> Puntos = new List<double[]>();
        public List<double> Valores = new List<double>();
        public Action<Comando> Paso, Fin, Cancela;
        /// <summary>Called last, once the command has ended or been cancelled.</summary>
        public Action Acabado;
        public Action<Comando, string> Opcion;

        private int Requeridos => Pasos.TrimEnd('*').Length;
        public int Dados => Puntos.Count + Valores.Count;
        public bool Completo => Dados >= Requeridos && !Pasos.EndsWith("*");
        public bool Suficiente => Dados >= Requeridos;
        public char Espera => Dados < Requeridos ? Pasos[Dados] : Pasos.EndsWith("*") ? Pasos[Requeridos - 1] : '\0';
    }

    internal sealed unsafe class EstadoEditor
    {
        public int Dibujo, Pantalla;
        public Action<string> SalidaTexto;
        public Action<int> Actualiza, ComandoInteractivo;
        public Func<int, int, int, double, double, double, bool> Edicion;
        public Func<int, int, bool> Insercion;
        public Action VisorPropiedades;
        public Comando Comando;
        public std.ev* Opciones;
        public string Mensajes;
    }

    internal sealed class EstadoPantalla
    {
        public int Ancho = 1, Alto = 1, CursorX, CursorY, Boton, Editor;
        public IntPtr Nativa;
        public double Cx, Cy, Cz, Escala = 1;
        public double[] Orientacion = new double[3];
        public bool Marcas2d;

        /// <summary>World point at a pixel whose origin is the bottom-left corner.</summary>
        public void Mundo(int px, int py, out double x, out double y)
        {
            x = Cx + (px - Ancho / 2.0) * Escala;
            y = Cy + (py - Alto / 2.0) * Escala;
        }

        /// <summary>Centres the view on a box with a margin factor.</summary>
        public void Encuadra(double x0, double y0, double x1, double y1, double factor = 1)
        {
            Cx = (x0 + x1) / 2;
            Cy = (y0 + y1) / 2;
            double w = Math.Abs(x1 - x0), h = Math.Abs(y1 - y0);
            if (w > 0 || h > 0) Escala = Math.Max(w / Math.Max(Ancho, 1), h / Math.Max(Alto, 1)) * factor;
        }
    }

    /// <summary>The side tables, keyed by the id each native struct carries.</summary>
    internal static unsafe class Tablas
    {
        private static int _siguiente;
        private static readonly Dictionary<int, object> _objetos = new Dictionary<int, object>();
        private static readonly Dictionary<string, IntPtr> _cadenas = new Dictionary<string, IntPtr>();

        public static int Nuevo(object estado)
        {
            lock (_objetos)
            {
                _objetos[++_siguiente] = estado;
                return _siguiente;
            }
        }

        public static T Busca<T>(int id) where T : class
        {
            lock (_objetos)
            {
                _objetos.TryGetValue(id, out var o);
                return o as T;
            }
        }

        public static void Quita(int id)
        {
            lock (_objetos) _objetos.Remove(id);
        }

        /// <summary>A native, null-terminated copy of the text, kept for the process's life.</summary>
        public static sbyte* Cadena(string texto)
        {
            lock (_cadenas)
            {
                if (!_cadenas.TryGetValue(texto ?? "", out var p))
                    _cadenas[texto ?? ""] = p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(texto ?? "");
                return (sbyte*)p;
            }
        }

        public static bool Coordenada(string texto, out double[] p)
        {
            var partes = texto.Split(',');
            p = new double[3];
            if (partes.Length < 2 || partes.Length > 3) return false;
            for (int i = 0; i < partes.Length; i++)
                if (!double.TryParse(partes[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out p[i])) return false;
            return true;
        }

        /// <summary>Indexed colour as 0xFFRRGGBB: 1–9 the basic colours, 10–249 a hue wheel in
        /// five shades, 250–255 greys.</summary>
        public static uint ColorIndice(int i)
        {
            uint[] basicos = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
            if (i >= 0 && i < basicos.Length) return 0xFF000000 | basicos[i];
            if (i >= 250) return 0xFF000000 | (uint)(0x33 + (i - 250) * 0x28) * 0x010101u;
            double h = (i - 10) / 10 * 15 / 60.0, v = new[] { 1, 0.65, 0.5, 0.3, 0.15 }[(i % 10) / 2], s = i % 2 == 0 ? 1 : 0.5;
            double f(double n) { double k = (n + h) % 6; return v - v * s * Math.Max(0, Math.Min(Math.Min(k, 4 - k), 1)); }
            return 0xFF000000 | (uint)(f(5) * 255) << 16 | (uint)(f(3) * 255) << 8 | (uint)(f(1) * 255);
        }
    }
}
