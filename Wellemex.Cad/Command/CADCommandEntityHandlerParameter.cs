/*
 * Command parameter naming an entity and one of its handlers by string id. NativeHandler
 * re-resolves the id through the entity on every read, so it reflects the entity's current handler
 * table.
 */
using System;

namespace Wellemex.Cad.Command
{
    public class CADCommandEntityHandlerParameter:  ICADCommandParameters{
        public ICADRenderable Entity { get; private set; }
        public string HandlerId { get; private set; }
        public Int64 NativeHandler {
            get {
                return Entity.ResolveHandlerId(HandlerId);
            }
        }
        public CADCommandEntityHandlerParameter(ICADRenderable entity, string handlerId)
        {
            this.Entity = entity;
            this.HandlerId = handlerId;
        }
        public CADCommandEntityHandlerParameter(ICADRenderable entity, Int64 nativeHandler)
        {
            this.Entity = entity;
            // With CADRenderable, an unknown native handler yields a null id here.
            this.HandlerId = entity.IdFromhandler(nativeHandler);
        }

    }
}
