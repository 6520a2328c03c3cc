/*
 * Declares the enums and delegates through which a host receives the CAD engine's notifications.
 * It also declares one wrapper class per delegate that the engine calls. Each wrapper holds its
 * host delegate in a readonly field set by the constructor. Its llama method casts the engine's
 * integer codes to these enums and forwards the call, returning the host's bool where the delegate
 * has one.
 */
namespace WraperCAD
{
    /// <summary>
    /// Engine codes map to these members by position: 0 is kControl and 1 is
    /// act_objetos_modificados.
    /// </summary>
    public enum tipoActualizacion
    {
        kControl,
        act_objetos_modificados,
    }

    /// <summary>
    /// The values run from 0 to 7: the four moving phases first, then the four editing phases, each
    /// in the order start, tick, end, cancel.
    /// </summary>
    public enum tipoEdicionEntidades
    {
        EDICION_MOVIENDO_START,
        EDICION_MOVIENDO_TICK,
        EDICION_MOVIENDO_END,
        EDICION_MOVIENDO_CANCEL,
        EDICION_EDITANDO_START,
        EDICION_EDITANDO_TICK,
        EDICION_EDITANDO_END,
        EDICION_EDITANDO_CANCEL,
    }

    public enum tipoInsercionEntidades
    {
        /// <summary>
        /// This enum starts at 1, so a code of 0 casts to an unnamed value; a C# enum cast never
        /// throws.
        /// </summary>
        BORRANDO = 1,
    }

    /// <summary>
    /// The values are 0 for start, 1 for cancel and 2 for end, in that order.
    /// </summary>
    public enum estadoComandoInteractivo
    {
        INTERACTIVECOMMAND_START,
        INTERACTIVECOMMAND_CANCEL,
        INTERACTIVECOMMAND_END,
    }

    /// <summary>
    /// Cast to cad.Dibujo.tipoCursor; nothing sets a cursor.
    /// </summary>
    public enum tipoCursor
    {
    }

    public delegate void ActualizaDelegate(tipoActualizacion tipo);
    public delegate void ProcesoEventosDelegate();
    public delegate void SalidaTextoDelegate(string texto);
    public delegate bool EdicionEntidadesDelegate(long handle, tipoEdicionEntidades tipo, int indice, double x, double y, double z);
    public delegate bool InsercionEntidadesDelegate(long handle, tipoInsercionEntidades tipo);
    public delegate void ComandoInteractivoDelegate(estadoComandoInteractivo estado);
    public delegate void InicioProcesoReferenciaEntidadesDelegate();
    public delegate void FinalizaProcesoReferenciaEntidadesDelegate();
    public delegate void VisorPropiedadesDelegate();

    /// <summary>
    /// Each wrapper turns the engine's callback (plain integer codes) into a call of the host
    /// delegate, and is kept referenced by WrapDibujoCAD for as long as the engine may call it.
    /// </summary>
    public class ActualizaDelegate_Wrapper
    {
        private readonly ActualizaDelegate mDelegado;
        public ActualizaDelegate_Wrapper(ActualizaDelegate delegado) { mDelegado = delegado; }
        /// <summary>
        /// The cast does no range check, so an unknown code reaches the host as an unnamed
        /// tipoActualizacion value.
        /// </summary>
        public void llama(int tipo) { mDelegado((tipoActualizacion)tipo); }
    }

    /// <summary>
    /// The engine has no event-processing callback, so nothing creates this one.
    /// </summary>
    public class ProcesoEventosDelegate_Wrapper
    {
    }

    public class SalidaTextoDelegate_Wrapper
    {
        private readonly SalidaTextoDelegate mDelegado;
        public SalidaTextoDelegate_Wrapper(SalidaTextoDelegate delegado) { mDelegado = delegado; }
        /// <summary>
        /// The text is passed on unchanged, including null.
        /// </summary>
        public void llama(string texto) { mDelegado(texto); }
    }

    public class EdicionEntidadesDelegate_Wrapper
    {
        private readonly EdicionEntidadesDelegate mDelegado;
        public EdicionEntidadesDelegate_Wrapper(EdicionEntidadesDelegate delegado) { mDelegado = delegado; }
        /// <summary>
        /// handle comes in as an int and widens to the delegate's long without loss; for example,
        /// -5 stays -5. The host's bool goes back to the engine.
        /// </summary>
        public bool llama(int handle, int tipo, int indice, double x, double y, double z) { return mDelegado(handle, (tipoEdicionEntidades)tipo, indice, x, y, z); }
    }

    public class InsercionEntidadesDelegate_Wrapper
    {
        private readonly InsercionEntidadesDelegate mDelegado;
        public InsercionEntidadesDelegate_Wrapper(InsercionEntidadesDelegate delegado) { mDelegado = delegado; }
        /// <summary>
        /// As with editing, the int handle widens to long, and the host's answer is returned
        /// unchanged.
        /// </summary>
        public bool llama(int handle, int tipo) { return mDelegado(handle, (tipoInsercionEntidades)tipo); }
    }

    public class ComandoInteractivoDelegate_Wrapper
    {
        private readonly ComandoInteractivoDelegate mDelegado;
        public ComandoInteractivoDelegate_Wrapper(ComandoInteractivoDelegate delegado) { mDelegado = delegado; }
        /// <summary>
        /// estado is cast the same way, with 0 becoming INTERACTIVECOMMAND_START and 2 becoming
        /// INTERACTIVECOMMAND_END.
        /// </summary>
        public void llama(int estado) { mDelegado((estadoComandoInteractivo)estado); }
    }

    public class InicioProcesoReferenciaEntidadesDelegate_Wrapper
    {
        private readonly InicioProcesoReferenciaEntidadesDelegate mDelegado;
        public InicioProcesoReferenciaEntidadesDelegate_Wrapper(InicioProcesoReferenciaEntidadesDelegate delegado) { mDelegado = delegado; }
        /// <summary>
        /// Callbacks without arguments simply call the host delegate.
        /// </summary>
        public void llama() { mDelegado(); }
    }

    public class FinalizaProcesoReferenciaEntidadesDelegate_Wrapper
    {
        private readonly FinalizaProcesoReferenciaEntidadesDelegate mDelegado;
        public FinalizaProcesoReferenciaEntidadesDelegate_Wrapper(FinalizaProcesoReferenciaEntidadesDelegate delegado) { mDelegado = delegado; }
        public void llama() { mDelegado(); }
    }

    public class VisorPropiedadesDelegate_Wrapper
    {
        private readonly VisorPropiedadesDelegate mDelegado;
        public VisorPropiedadesDelegate_Wrapper(VisorPropiedadesDelegate delegado) { mDelegado = delegado; }
        public void llama() { mDelegado(); }
    }
}
