using System;

namespace Wellemex.Cad
{
    /// <summary>
    /// Expone funciones básicas para edición de entidades 
    /// (mover vertices, etc)
    /// </summary>
    public interface ICADEditable
	{
        bool InEdition { get; }
        /// <summary>
        /// Overloads address the part either by handler id or by native handler.
        /// </summary>
        bool EnterEditMode(ICadCanvas canvas, string handlerID, int index, bool oneVertexOnly);
        bool EnterEditMode(ICadCanvas canvas, Int64 handler, int index, bool oneVertexOnly);
    }
}
