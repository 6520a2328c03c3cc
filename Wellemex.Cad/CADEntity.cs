using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Wellemex.Cad {
    /// <summary>
    /// Base for drawable entities. It tracks the control handles produced by its last render, their
    /// vertex marks and the selection, and it validates and applies user edits reported by the
    /// canvas.
    /// </summary>
    public abstract class CADEntity : ICADRenderable, INotifyPropertyChanged, ICADEditable, ICADMarkable {
        public event OnRenderCompletedHandler OnRenderCompleted;

        public string ID { get; }
        /// <summary>
        /// Optional layer reference object.
        /// When null, entities are rendered at layer "0" (the root CAD layer) as a default measure.
        /// </summary>
        private CADLayerReference _Layer;
        /// <summary>
        /// Compared by reference, so a new reference with the same name still notifies.
        /// </summary>
        public CADLayerReference Layer {
            get {
                return _Layer;
            }
            set {
                if (_Layer != value) {
                    _Layer = value; Notify("Layer");
                }
            }
        }

        bool _InEdition;
        /// <summary>
        /// Returns true if this entity is currently being edited, false otherwise.
        /// </summary>
        public bool InEdition {
            get {
                return _InEdition;
            }
            protected set {
                if (_InEdition != value) {
                    _InEdition = value;
                    Notify("InEdition");
                }
            }
        }

        string _SelectedHandlerID;
        /// <summary>
        /// The ID of the handler which is being hovered upon.
        /// </summary>
        public string SelectedHandlerID {
            get {
                return _SelectedHandlerID;
            }
            // IsSelected is derived from this ID, so both are notified together.
            set {
                if (_SelectedHandlerID != value) {
                    _SelectedHandlerID = value;
                    Notify("SelectedHandlerID");
                    Notify("IsSelected");
                }
            }
        }

        /// <summary>
        /// Shortcut for "SelectedHandlerID != null".
        /// </summary>
        public bool IsSelected {
            get {
                return _SelectedHandlerID != null;
            }
        }

        /// <summary>
        /// Validates the given entity as being part of the collection this CADEntity rendered.
        /// </summary>
        /// <param name="handler"></param>
        /// <returns></returns>
        public bool CheckHandlers(long handler) {
            // Only handles from the latest Render count, because each Render replaces the set.
            return cadHandlers.Find(handler) != null;
        }

        private MarkedCADHandlersCollection _MarkedCADHandlers = new MarkedCADHandlersCollection();
        /// <summary>
        /// A dictionary which relates a handler ID with a collection of range tuples (see MarkedCadElements).
        /// </summary>
        public MarkedCADHandlersCollection MarkedCADHandlers {
            get {
                return _MarkedCADHandlers;
            }
        }

        protected abstract void InternalRender(ICadCanvas Canvas);
        /// <summary>
        /// see CADCanvas.setPreRenderCallback()
        /// </summary>
        /// <param name="canvas"></param>
        protected virtual void PreRender(ICadCanvas canvas) { }
        /// <summary>
        /// see CADCanvas.setPostRenderCallback()
        /// </summary>
        /// <param name="canvas"></param>
        protected virtual void PostRender(ICadCanvas canvas) { }

        /// <summary>
        /// Captured when the entity is constructed. Notify posts through it; it is null when the
        /// entity is created on a thread without a SynchronizationContext.
        /// </summary>
        private SynchronizationContext _syncCtx = SynchronizationContext.Current;
        private ICadCanvas _subscribeTo;
        /// <summary>
        /// Applies this object's definition to the given canvas.
        /// The difference between this and InternalRender is that this method also takes care of markings, selections and edition subscription.
        /// </summary>
        /// <param name="Canvas"></param>
        /// <returns>
        /// A collection of entities and handlers ID which were actually rendered.
        /// </returns>
        public CADHandlerCollection Render(ICadCanvas Canvas) {
            // The whole rebuild runs under the lock. Marking, handle lookups and
            // IndexClosestToCursor never see cadHandlers half rebuilt.
            lock (RenderLockObj) {
                // Marks are removed from the old handles before those entities are deleted. A marked
                // ID without a handle (cleaned already, as when its layer was hidden) is skipped.
                foreach (var markedKey in MarkedCADHandlers.Keys) {
                    if (cadHandlers.TryGetValue(markedKey, out CADHandler marked)) {
                        Canvas.CADControl.quitaMarcasVerticesEntidad(marked.Handler);
                    }
                }
                // Re-subscribes only when the canvas changes, so repeated renders on one canvas
                // never attach the edit handler twice.
                if (Canvas != _subscribeTo) {
                    if (_subscribeTo != null) {
                        _subscribeTo.CADEntityEditionEvent -= CADEditionHandler;
                    }
                    _subscribeTo = Canvas;
                    Canvas.CADEntityEditionEvent += CADEditionHandler;
                }
                // Order matters. PreRender runs, the old entities are deleted, InternalRender
                // creates new ones and must register them in cadHandlers, then PostRender runs.
                PreRender(Canvas);
                cadHandlers.Clean(Canvas.CADControl);
                InternalRender(Canvas);
                PostRender(Canvas);
                // Reapply markings to the IDs this render produced; the others keep theirs.
                foreach (var markingByHandler in MarkedCADHandlers) {
                    if (!cadHandlers.TryGetValue(markingByHandler.Key, out CADHandler rendered)) {
                        continue;
                    }
                    foreach (Tuple<uint, uint> marking in markingByHandler.Value) {
                        RunIndexMarking(Canvas, rendered, marking.Item1, marking.Item2);
                    }
                }
                // Reapply selection state
                if (_SelectedHandlerID != null) {
                    CADHandler selected = null;
                    cadHandlers.TryGetValue(_SelectedHandlerID, out selected);
                    if (selected != null) {
                        Canvas.CADControl.seleccionaEntidad(selected.Handler);
                    } else {
                        // Nothing to select anymore
                        SelectedHandlerID = null;
                    }
                }
                // Raised while RenderLockObj is still held, so handlers run inside the lock.
                OnRenderCompleted?.Invoke(this, cadHandlers);
            }
            // This is the live collection, not a copy, and the next Render empties it.
            return cadHandlers;
        }

        CADEditionsQueue _PendingEditions = new CADEditionsQueue();
        /// <summary>
        /// Applies pending edit operations, if any.
        /// </summary>
        private void ApplyPendingEditions() {
            // Drains the queue in arrival order until it is empty.
            while (_PendingEditions.Count > 0) {
                ApplyEdition(_PendingEditions.Dequeue());
            }
        }
        /// <summary>
        /// Handler for CADCanvas CADEditionEvent events, validates edition of a CADEntity and applies it if considered valid by the entity itself.
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="editionState"></param>
        /// <param name="index"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="changeIsValid"></param>
        private void CADEditionHandler(long handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z, ref bool changeIsValid) {
            // Determine if this object is being edited or not.
            CADHandler myself = cadHandlers.Find(handler);
            // The previous state decides whether EditionFinished runs. It runs only on the change
            // from editing to not editing, so both Finished and cancellation trigger it.
            bool prevEditionStatus = InEdition;
            // InEdition having a false value doesn't necessarily imply finished...
            InEdition = myself != null && editionState != CAD_EDITION_STATE.Finished && editionState != CAD_EDITION_STATE.Cancelled;
            // ... It could be cancelled.
            if (!InEdition) {
                if (prevEditionStatus) {
                    // Just stopped being edited. Run overridable method.
                    EditionFinished(handler);
                }
                // changeIsValid is left as the caller set it on this path.
                return;
            }
            // Block markers skip the start hook and the index check. Other states need a vertex
            // index of 0 or more.
            if (editionState != CAD_EDITION_STATE.BlockStart && editionState != CAD_EDITION_STATE.BlockEnd) {
                if (editionState == CAD_EDITION_STATE.Started) {
                    EditionStarted(handler);
                }
                // Return if it shouldn't edit this entity.
                if (myself == null || index < 0) {
                    return;
                }
            }
            // Check validity of the change
            changeIsValid = ValidateEdition(myself, editionState, index, x, y, z);
            // Request the new state if it's valid.
            if (changeIsValid) {
                // Only these states are queued and applied. A valid Start is only reported back
                // through changeIsValid.
                switch (editionState) {
                    case CAD_EDITION_STATE.Delete:
                    case CAD_EDITION_STATE.Confirm:
                    case CAD_EDITION_STATE.Add:
                    case CAD_EDITION_STATE.BlockStart:
                    case CAD_EDITION_STATE.BlockEnd:
                        _PendingEditions.Enqueue(new CADEditionData(editionState, myself, index, x, y, z));
                        // Applied right after enqueuing, so the queue is always empty when the
                        // handler returns.
                        ApplyPendingEditions();
                        break;
                }
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string prop) {
            // Posted rather than raised inline, so subscribers run later on the captured context,
            // never inside the setter. Without a context it is raised inline.
            if (_syncCtx != null) {
                _syncCtx.Post(_ => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop)), null);
            } else {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion

        /// <summary>
        /// Validates and applies an edit operation to/with this entity.
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="editionState"></param>
        /// <param name="index"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        protected abstract bool ValidateEdition(CADHandler handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z);
        /// <summary>
        /// Applies an edition change to this entity.
        /// </summary>
        /// <param name="editionData"></param>
        protected abstract void ApplyEdition(CADEditionData editionData);

        /// <summary>
        /// Method to enter edit mode for an element, having the user control the UI interaction. In this kind of entity edition mode, the user can't modify the form/type of the entity, but only its shape or address.
        /// For the other mode, see CADCanvas.comandoEditarEspecial
        /// </summary>
        /// <param name="handlerID"></param>
        /// <param name="index"></param>
        /// <param name="oneVertexOnly"></param>
        /// <returns></returns>
        public bool EnterEditMode(ICadCanvas canvas, string handlerID, int index = -1, bool oneVertexOnly = false) {
            // Unlike the long overload, this one does not refuse while InEdition is true. An
            // unknown ID returns false without calling the control.
            CADHandler handler = null;
            cadHandlers.TryGetValue(handlerID, out handler);
            if (handler == null) {
                return false;
            } else {
                return canvas.CADControl.comandoEditar(handler.Handler, index, oneVertexOnly);
            }
        }

        /// <summary>
        /// Method to enter edit mode for an element, having the user control the UI interaction. In this kind of entity edition mode, the user can't modify the form/type of the entity, but only its shape or address.
        /// For the other mode, see CADCanvas.comandoEditarEspecial
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="index"></param>
        /// <param name="oneVertexOnly"></param>
        /// <returns></returns>
        public bool EnterEditMode(ICadCanvas canvas, long handler, int index = -1, bool oneVertexOnly = false) {
            // Refuses while an edit of this entity is in progress.
            if (InEdition) {
                return false;
            }
            CADHandler myself = cadHandlers.Find(handler);
            if (myself == null) {
                return false;
            } else {
                return canvas.CADControl.comandoEditar(myself.Handler, index, oneVertexOnly);
            }
        }

        /// <summary>
        /// Same as the ID overload; with profileQuickEdit the engine's quick edit of a profile's
        /// vertices (comandoEditarVertsPolPerfil) runs instead.
        /// </summary>
        public bool EnterEditMode(ICadCanvas canvas, string handlerID, int index, bool oneVertexOnly, bool profileQuickEdit) {
            if (!profileQuickEdit) {
                return EnterEditMode(canvas, handlerID, index, oneVertexOnly);
            }
            CADHandler handler = null;
            cadHandlers.TryGetValue(handlerID, out handler);
            return handler != null && canvas.CADControl.comandoEditarVertsPolPerfil(handler.Handler, index);
        }

        /// <summary>
        /// Stores any ID without checking it. The next Render clears it if no handler with that ID
        /// is produced.
        /// </summary>
        public void EnterSelection(string handlerID) {
            SelectedHandlerID = handlerID;
        }

        /// <summary>
        /// Accepts only a handle from the current render. Otherwise it returns false and keeps the
        /// previous selection.
        /// </summary>
        public bool EnterSelection(long h) {
            CADHandler myself = cadHandlers.Find(h);
            if (myself != null) {
                SelectedHandlerID = myself.HandlerID;
                return true;
            }
            return false;
        }

        public void Deselect() {
            SelectedHandlerID = null;
        }

        /// <summary>
        /// Returns -1 when nothing is selected or the selected ID has no current handle. Otherwise
        /// it returns the control's value.
        /// </summary>
        public int IndexClosestToCursor(ICadCanvas canvas) {
            int index = -1;
            lock (RenderLockObj) {
                if (SelectedHandlerID != null && cadHandlers.Any()) {
                    var h = cadHandlers.Values.FirstOrDefault(x => x.HandlerID == SelectedHandlerID);
                    if (h != null) {
                        index = canvas.CADControl.indiceMasCercanoCursor(h.Handler);
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Keyed by handler ID and rebuilt on each Render. Subclasses fill it in InternalRender.
        /// </summary>
        protected CADHandlerCollection cadHandlers = new CADHandlerCollection();
        protected object RenderLockObj = new object();

        public CADEntity() {
            // Hex GUID without dashes, fixed for the entity's lifetime.
            ID = System.Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Marks the given element with the given indexes
        /// </summary>
        /// <param name="handlerID"></param>
        /// <param name="initIdx"></param>
        /// <param name="endIdx"></param>
        public void MarkIndexes(ICadCanvas canvas, string handlerID, uint initIdx, uint endIdx) {
            // Only records the range. The control shows it once the next Render replays
            // MarkedCADHandlers. Unknown IDs are ignored, and marking a range twice stores it
            // twice.
            lock (RenderLockObj) {
                CADHandler handler = null;
                cadHandlers.TryGetValue(handlerID, out handler);
                if (handler != null) {
                    MarkedCadElements marks;
                    if (!MarkedCADHandlers.TryGetValue(handler.HandlerID, out marks)) {
                        marks = new MarkedCadElements();
                        MarkedCADHandlers.Add(handler.HandlerID, marks);
                    }
                    marks.Add(new Tuple<uint, uint>(initIdx, endIdx));
                }
            }
            // Raised outside the lock, even when nothing was recorded.
            Notify("MarkedCADHandlers");
        }

        /// <summary>
        /// Marks the given element with the given indexes
        /// </summary>
        /// <param name="h"></param>
        /// <param name="initIdx"></param>
        /// <param name="endIdx"></param>
        public void MarkIndexes(ICadCanvas canvas, long h, uint initIdx, uint endIdx) {
            // Same as the ID overload, but looks the handle up among the current handles.
            lock (RenderLockObj) {
                CADHandler myself = cadHandlers.Find(h);
                if (myself != null) {
                    MarkedCadElements marks;
                    if (!MarkedCADHandlers.TryGetValue(myself.HandlerID, out marks)) {
                        marks = new MarkedCadElements();
                        MarkedCADHandlers.Add(myself.HandlerID, marks);
                    }
                    marks.Add(new Tuple<uint, uint>(initIdx, endIdx));
                }
            }
            Notify("MarkedCADHandlers");
        }

        private void RunIndexMarking(ICadCanvas canvas, CADHandler handler, uint init, uint end) {
            canvas.CADControl.marcaVerticesEntidad(handler.Handler, init, end);
        }

        /// <summary>
        /// Removes index markings for the given element.
        /// </summary>
        /// <param name="handlerID"></param>
        public void RemoveIndexesMarks(ICadCanvas canvas, string handlerID) {
            // Clears the marks on the control and forgets them, so later renders no longer replay
            // them. Marks of an ID without a current handle are only forgotten.
            lock (RenderLockObj) {
                CADHandler handler = null;
                cadHandlers.TryGetValue(handlerID, out handler);
                if (handler != null) {
                    RunRemoveIndexesMarks(canvas, handler);
                } else {
                    MarkedCADHandlers.Remove(handlerID);
                }
            }
        }

        /// <summary>
        /// Removes index markings for the given element.
        /// </summary>
        /// <param name="h"></param>
        public void RemoveIndexesMarks(ICadCanvas canvas, long h) {
            lock (RenderLockObj) {
                CADHandler handler = cadHandlers.Find(h);
                if (handler != null) {
                    RunRemoveIndexesMarks(canvas, handler);
                }
            }
        }

        public void RemoveAllIndexesMarks(ICadCanvas canvas) {
            lock (RenderLockObj) {
                // Each pass removes the first remaining key.
                while (MarkedCADHandlers.Count > 0) {
                    RemoveIndexesMarks(canvas, MarkedCADHandlers.Keys.First());
                }
            }
        }

        /// <summary>
        /// Does nothing for a handler without marks.
        /// </summary>
        private void RunRemoveIndexesMarks(ICadCanvas canvas, CADHandler handler) {
            if (MarkedCADHandlers.ContainsKey(handler.HandlerID)) {
                canvas.CADControl.quitaMarcasVerticesEntidad(handler.Handler);
                MarkedCADHandlers.Remove(handler.HandlerID);
            }
        }

        /// <summary>
        /// Called when an edit of this entity reports Start.
        /// </summary>
        protected virtual void EditionStarted(long handler) {

        }

        /// <summary>
        /// Called once an edit of this entity finishes or is cancelled.
        /// </summary>
        protected virtual void EditionFinished(long handler) {

        }

        public string IdFromhandler(long handler) {
            string id = null;
            lock (RenderLockObj) {
                // Scans every handle, so with duplicate handles the last match wins. Returns null
                // if nothing matches.
                foreach (var h in cadHandlers.Values) {
                    if (h.Handler == handler) {
                        id = h.HandlerID;
                    }
                }
            }
            return id;
        }

        public long ResolveHandlerId(string handlerId) {
            CADHandler handler = null;
            lock (RenderLockObj) {
                cadHandlers.TryGetValue(handlerId, out handler);
            }
            if (handler != null) {
                return handler.Handler;
            } else {
                // -1 signals an unknown ID.
                return -1;
            }
        }

        /// <summary>
        /// Determines if this entity must be deleted, and should enforce it if it's the case.
        /// </summary>
        public abstract bool RemovalRequested(long handler);
    }
}
