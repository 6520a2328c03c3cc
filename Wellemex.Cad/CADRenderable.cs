/*
 * Base class for drawable entities. Each instance gets its own GUID string as ID and keeps a
 * private table of handler records keyed by string id, which it uses to map between native Int64
 * handlers and those ids. Subclasses supply Render. Setting Layer raises PropertyChanged only when
 * the value actually changes.
 */
using System;
using System.Linq;

namespace Wellemex.Cad
{
	public abstract class CADRenderable : ICADRenderable
	{
        private CADLayerReference _Layer;
        /// <summary>
        /// A fresh GUID for each instance, fixed for its lifetime because ID has no setter.
        /// </summary>
        private string _ID = Guid.NewGuid().ToString();

        private CADHandlerCollection cadHandlers = new CADHandlerCollection();

        public abstract CADHandlerCollection Render(ICadCanvas Canvas);
        public string ID
        {
            get { return _ID; }
        }
        public CADLayerReference Layer {
            get
            {
                return _Layer;
            }
            set
            {
                if (_Layer != value)
                {
                    _Layer = value;
                    Notify("Layer");
                }
            }
        }
        public event OnRenderCompletedHandler OnRenderCompleted;

        /// <summary>
        /// By default the removal of any handler goes ahead; subclasses may override this to
        /// refuse.
        /// </summary>
        public virtual bool RemovalRequested(Int64 handler) { return true; }

        public bool CheckHandlers(Int64 handler)
        {
            return cadHandlers.Values.Any(x => x.Handler == handler);
        }
        /// <summary>
        /// Linear scan that returns the first matching record's HandlerID, or null when no record
        /// holds the handler.
        /// </summary>
        public string IdFromhandler(Int64 handler)
        {
            foreach (var h in cadHandlers.Values){
                if (h.Handler == handler) return h.HandlerID;
            }
            return null;
        }
        public Int64 ResolveHandlerId(string handlerId)
        {
            // Returns -1 when no record is stored under handlerId; this is the inverse of
            // IdFromhandler.
            CADHandler handler;
            cadHandlers.TryGetValue(handlerId, out handler);
            if (handler != null)
            {
                return handler.Handler;
            }
            return -1;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void Notify(string prop)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }
    }
}
