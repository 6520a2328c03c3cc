/*
 * Contract for marking index ranges on an entity's handlers and clearing those marks. A handler
 * can be addressed either by string id or by native Int64 handler.
 */
using System;

namespace Wellemex.Cad
{
    /// <summary>
    /// Expone funciones para administración de índices marcados 
    /// </summary>
    public interface ICADMarkable
    {
        MarkedCADHandlersCollection MarkedCADHandlers { get; }

        /// <summary>
        /// Index bounds are uint, so negative values cannot be passed.
        /// </summary>
        void MarkIndexes(ICadCanvas canvas, string handlerID, uint initIdx, uint endIdx);
        void MarkIndexes(ICadCanvas canvas, Int64 handler, uint initIdx, uint endIdx);
        void RemoveIndexesMarks(ICadCanvas canvas, string handlerID);
        void RemoveIndexesMarks(ICadCanvas canvas, Int64 handler);
        void RemoveAllIndexesMarks(ICadCanvas canvas);
    }
}
