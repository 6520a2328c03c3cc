using System;
using System.ComponentModel;

namespace Wellemex.Cad
{
    /// <summary>
    /// Representa un objeto con atributos graficos en el sistema CAD. 
    /// Expone las funciones y propiedades necesarias para computar sus atributos, renderizarlos y vincularse 
    /// con el gestor de comadnos e interacción entre el usuario y las entidades graficas .
    /// </summary>
    public interface ICADRenderable:INotifyPropertyChanged
    {
        event OnRenderCompletedHandler OnRenderCompleted;

        String ID { get; }

        CADLayerReference Layer { get; set; }
        
        /// <summary>
        /// Lets the entity accept or veto removal of one native handler.
        /// </summary>
        bool RemovalRequested(Int64 handler);

        /// <summary>
        /// Returns the handler collection produced by this render.
        /// </summary>
        CADHandlerCollection Render(ICadCanvas Canvas);

        bool CheckHandlers(Int64 handler);
        
        String IdFromhandler(Int64 handler);
        
        /// <summary>
        /// The base class returns -1 for an unknown id.
        /// </summary>
        Int64 ResolveHandlerId(String handlerId);
    }
}
