namespace Wellemex.App.Editor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Undo/redo of one model. Each recorded change is one step, unless it falls inside a change
    /// block: blocks nest, and everything recorded until the outermost block ends is one step.
    /// Steps are replayed through the model's own Add/Modify/RemoveNode without recording.
    /// </summary>
    public class ModelHistory : IDisposable
    {
        private class Change
        {
            public List<IndexedNode> Nodes;
            public ChangeAction Action;
        }

        private readonly NativeModel _model;
        private readonly Stack<List<Change>> _undo = new Stack<List<Change>>();
        private readonly Stack<List<Change>> _redo = new Stack<List<Change>>();
        private List<Change> _block;
        private int _blockDepth;

        public string ID { get; }

        public bool CanGoBack => _undo.Count > 0;

        public bool CanGoForward => _redo.Count > 0;

        public ModelHistory(NativeModel model) : this(model, model.ID)
        {
        }

        public ModelHistory(NativeModel model, string id)
        {
            _model = model;
            ID = id;
        }

        public void StartChangeBlock()
        {
            if (_blockDepth++ == 0)
            {
                _block = new List<Change>();
            }
        }

        public void EndChangeBlock()
        {
            if (_blockDepth == 0 || --_blockDepth > 0)
            {
                return;
            }

            if (_block.Any())
            {
                Record(_block);
            }
            _block = null;
        }

        public void AddChange(IEnumerable<IndexedNode> nodes, ChangeAction change)
        {
            var entry = new Change { Nodes = nodes.ToList(), Action = change };

            if (_blockDepth > 0)
            {
                _block.Add(entry);
            }
            else
            {
                Record(new List<Change> { entry });
            }
        }

        public void UnDo()
        {
            if (CanGoBack)
            {
                _redo.Push(Replay(_undo.Pop(), true));
                _model.NotifyHistoryChange();
            }
        }

        public void ReDo()
        {
            if (CanGoForward)
            {
                _undo.Push(Replay(_redo.Pop(), false));
                _model.NotifyHistoryChange();
            }
        }

        public void Dispose()
        {
            _undo.Clear();
            _redo.Clear();
            _block = null;
        }

        private void Record(List<Change> step)
        {
            _undo.Push(step);
            _redo.Clear();
        }

        /// <summary>
        /// Undo walks the step backwards, redo forwards; the result is the step that reverts the
        /// replay, in forward order.
        /// </summary>
        private List<Change> Replay(List<Change> step, bool undo)
        {
            var reverted = new List<Change>();

            foreach (var change in undo ? Enumerable.Reverse(step) : step)
            {
                var nodes = (undo ? Enumerable.Reverse(change.Nodes) : change.Nodes)
                    .Select(node => Replay(node, change.Action, undo))
                    .ToList();

                if (undo)
                {
                    nodes.Reverse();
                }
                reverted.Add(new Change { Nodes = nodes, Action = change.Action });
            }

            if (undo)
            {
                reverted.Reverse();
            }
            return reverted;
        }

        /// <summary>
        /// Undoing an addition removes the node, undoing a deletion inserts it again, redo does the
        /// opposite; a modification swaps the stored node with the recorded one.
        /// </summary>
        private IndexedNode Replay(IndexedNode node, ChangeAction action, bool undo)
        {
            if (action == ChangeAction.Modified)
            {
                var current = _model.GetNode(node.Index).Clone();
                _model.ModifyNode(node.Node, node.Index, true, true);
                return new IndexedNode(current, node.Index);
            }

            if ((action == ChangeAction.Added) != undo)
            {
                _model.AddNode(node.Node, node.Index, true, true);
                return node;
            }

            var removed = _model.GetNode(node.Index).Clone();
            _model.RemoveNode(node.Index, true, true);
            return new IndexedNode(removed, node.Index);
        }
    }
}
