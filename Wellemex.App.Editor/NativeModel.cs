/*
 * Base class for an editable list of nodes. It records each insert, update and delete in a
 * per-model undo history keyed by ID, and publishes new node lists through the Nodes subject.
 * Subclasses supply storage through the abstract Native* methods and Load/Save. AddNode,
 * ModifyNode, RemoveNode and RemoveNodes wrap that storage with a mutex, history entries and
 * optional UI events, while Mutate and TryMutation let a subclass change nodes freely and then
 * diff the result against the prior list. StartChangeBlock and EndChangeBlock group edits into one
 * history block and hold back Nodes pushes until the block closes. Pushes from editable models go
 * on to Interops and the static ModelUpdated subject, and read-only models reload when Interops
 * asks.
 */
using Wellemex.Cad;
using Wellemex.Cad.CadHelper;
using Wellemex.Cad.Wpf.Controls;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using System.Text.RegularExpressions;
using System.Threading;

namespace Wellemex.App.Editor
{
    public abstract class NativeModel : ExecuteBase, IDisposable
    {
        /// <summary>
        /// StartChangeBlock and EndChangeBlock toggle this flag rather than set it, so those calls
        /// must alternate. While it is true, single edits do not push to Nodes.
        /// </summary>
        protected volatile bool _isInChangeBlock;
        public Subject<int> CadPointSelectedSubject;

        /// <summary>
        /// This subscription forwards every Nodes push to NotifyEdition and is disposed in the
        /// finalizer.
        /// </summary>
        private IDisposable UpdateNotificationDisposable;

        /// <summary>
        /// The delegate is kept so the finalizer can remove the same one from the static event.
        /// </summary>
        private EventHandler ReloadReadOnlyModelsHandler;

        public string GID => _GID;

        public event EventHandler<int> CadPointSelected;
        public event EventHandler<Tuple<int, int>> ViewPointsSelected;
        public event EventHandler EditionBlockStart;
        public event EventHandler EditionBlockEnd;
        public event EventHandler<Tuple<INativeNode, int>> NodeAdded;
        public event EventHandler<NodeEventArg> NodeModified;
        public event EventHandler<int> NodeRemoved;
        public event EventHandler<NodesRemoveEventArg> NodesRemoved;


        public string FilePath { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Undo and redo availability come from the shared HistoryManager, looked up by this
        /// model's ID.
        /// </summary>
        public bool CanGoBack => HistoryManager.CanGoBack(ID);

        public bool CanGoForward => HistoryManager.CanGoForward(ID);

        /// <summary>
        /// By default a model needs saving whenever it has something to undo, so undoing back to
        /// the start counts as unmodified.
        /// </summary>
        public virtual bool NeedSave() => CanGoBack;

        public Subject<IEnumerable<INativeNode>> Nodes { get; }

        public System.Reactive.Subjects.Subject<Unit> HistoryChanged { get; }

        public bool InMutation { get; private set; }

        public bool IsReadOnly { get; set; }

        public IEnumerable<string> BindedFiles => _BindedFiles;

        /// <summary>
        /// Each instance gets a fresh identifier.
        /// </summary>
        protected string _GID = Guid.NewGuid().ToString();

        /// <summary>
        /// Duplicates are allowed, and RemoveBindedFile removes only the first matching entry.
        /// </summary>
        private List<string> _BindedFiles = new List<string>();

        /// <summary>
        /// Serializes edits and history updates across threads. A Mutex must be released on the
        /// thread that acquired it, and each method here waits and releases within the same block.
        /// </summary>
        private Mutex mutex = new Mutex();

        public NativeModel()
        {
            Nodes = new Subject<IEnumerable<INativeNode>>();
            HistoryChanged = new Subject<Unit>();
            CadPointSelectedSubject = new Subject<int>();
            // A Subject keeps no value and nothing is subscribed yet, so this initial empty list
            // reaches no observer.
            Nodes.OnNext(new List<INativeNode>());
            _isInChangeBlock = false;
            // From here on, every Nodes push goes to NotifyEdition, including those from change
            // blocks and ModifyNodes.
            UpdateNotificationDisposable = Nodes.Subscribe(NotifyEdition);


            // The static event holds the model only weakly, so a closed model can be collected.
            var weakModel = new WeakReference<NativeModel>(this);
            ReloadReadOnlyModelsHandler = (sender, e) => { if (weakModel.TryGetTarget(out var model)) model.OnReloadReadOnlyModelsRequest(sender, e); };
            Interops.ReloadReadOnlyModelsRequest += ReloadReadOnlyModelsHandler;
        }

        private void OnReloadReadOnlyModelsRequest(object sender, EventArgs e)
        {
            if (IsReadOnly)
            {
                Reload();
            }
        }

        /// <summary>
        /// Read-only models stay silent, so viewers hear only about edits to editable models.
        /// </summary>
        private void NotifyEdition(IEnumerable<INativeNode> nodes)
        {
            if (!IsReadOnly)
            {
                Interops.OnModelUpdated(this);
                ModelUpdated.OnNext(this);
            }
        }

        // subject to notify all viewers all models have been updated
        public static Subject<NativeModel> ModelUpdated { get; } = new Subject<NativeModel>();

        public virtual void SetFilePath(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// Temporary names are replaced with one built from the entity type for the extension. For
        /// example, "$$$.ext" becomes "&lt;type&gt; MDT.ext" and "$$$_2.ext" becomes "&lt;type&gt;
        /// MDT (2).ext"; any other name is kept as given.
        /// </summary>
        public virtual void SetFileName(string fileName)
        {
            FileName = fileName;

            if (FileName != null)
            {
                var name = Path.GetFileNameWithoutExtension(FileName);

                // Only temporary names ($$$, $$$_2, ...) are renamed.
                if (name.StartsWith("$$$") && Regex.Match(name.Substring(3), @"^_?[0-9]*$").Success)
                {
                    var extension = Path.GetExtension(fileName);
                    var type = EntityFormatAssociations.GetEntityTypeName(extension);

                    FileName = type + " MDT";

                    int index;
                    if (name.Length > 3 && int.TryParse(name.Substring(4), out index))
                    {
                        FileName += $" ({index})";
                    }

                    FileName += extension;
                }
            }
        }

        public void AddBindedFile(string filename)
        {
            _BindedFiles.Add(filename);
        }

        public void RemoveBindedFile(string filename)
        {
            _BindedFiles.Remove(filename);
        }

        public void ClearBindedFiles()
        {
            _BindedFiles.Clear();
        }

        /// <summary>
        /// Base models have no bound files to look for and report false.
        /// </summary>
        public virtual bool LookForBindedFiles()
        {
            return false;
        }

        /// <summary>
        /// Unsubscription from the static event happens only here; that event holds the model only
        /// weakly, so the finalizer runs once nothing else holds it.
        /// </summary>
        ~NativeModel()
        {
            UpdateNotificationDisposable?.Dispose();
            UpdateNotificationDisposable = null;

            Interops.ReloadReadOnlyModelsRequest -= ReloadReadOnlyModelsHandler;
        }

        /// <summary>
        /// Succeeds only when a path is set, the file exists and Load accepts it; it then calls
        /// ResetHistory before returning true.
        /// </summary>
        public virtual bool Reload()
        {
            if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath) && Load(FilePath))
            {
                ResetHistory();
                return true;
            }
            else
                return false;
        }
        public abstract bool Load(string filename);
        public abstract bool Save(string filename);
        public abstract IEnumerable<INativeNode> GetNodes();
        public abstract INativeNode GetNode(int i);
        public abstract int GetIndex(INativeNode node);
        public abstract int Count { get; }
        /// <summary>
        /// The index is passed by reference, so an implementation may change where the node lands.
        /// AddNode records the adjusted index in history and events.
        /// </summary>
        protected abstract void NativeInsertNode(ref int index, INativeNode node);
        protected abstract void NativeUpdateNode(int index, INativeNode node);
        protected abstract void NativeRemoveNode(int index);

        /// <summary>
        /// Snapshots the nodes and runs the mutation with InMutation set. ModifyNodes then compares
        /// the snapshot with the new list by position and records the differences.
        /// </summary>
        protected void Mutate(Action mutation)
        {
            InMutation = true;
            var previousNodes = GetNodes();

            mutation();

            ModifyNodes(previousNodes);
            InMutation = false;
        }

        /// <summary>
        /// Works like Mutate, except that when the mutation returns false nothing is diffed or
        /// recorded and false is returned.
        /// </summary>
        protected bool TryMutation(Func<bool> mutation)
        {
            InMutation = true;
            var previousNodes = GetNodes();

            if (mutation())
            {
                ModifyNodes(previousNodes);
                InMutation = false;
                return true;
            }

            InMutation = false;
            return false;
        }

        /// <summary>
        /// Notifies there has been a change in this model's history (undo/redo). 
        /// </summary>
        public void NotifyHistoryChange()
        {
            HistoryChanged.OnNext(Unit.Default);
        }

        public void StartChangeBlock(bool ignoreHistory = false)
        {
            // A Start while no block is open turns the flag on; the Nodes push below happens only
            // if the toggle turns it off.
            _isInChangeBlock = !_isInChangeBlock;

            if (!ignoreHistory)
            {
                // With ignoreHistory the flag still flips but no history block opens, so the
                // matching EndChangeBlock must pass the same value.
                mutex.WaitOne();
                HistoryManager.StartChangeBlock(ID);
                mutex.ReleaseMutex();
            }

            if (!_isInChangeBlock)
            {
                Nodes.OnNext(GetNodes());
            }

            EditionBlockStart?.Invoke(this, EventArgs.Empty);
        }

        public void EndChangeBlock(bool ignoreHistory = false)
        {
            if (!ignoreHistory)
            {
                mutex.WaitOne();
                HistoryManager.EndChangeBlock(ID);
                mutex.ReleaseMutex();
            }

            // Closing the block flips the flag back off and pushes the current list once, in place
            // of the pushes held back during the block.
            _isInChangeBlock = !_isInChangeBlock;

            if (!_isInChangeBlock)
            {
                Nodes.OnNext(GetNodes());
            }

            EditionBlockEnd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs synchronously: insert, push, record and notify all happen before it returns an
        /// observable that just yields the node.
        /// </summary>
        public virtual IObservable<INativeNode> AddNode(INativeNode node, int index, bool informToUi = false, bool ignoreHistory = false)
        {
            mutex.WaitOne();

            NativeInsertNode(ref index, node);

            if (!_isInChangeBlock)
            {
                Nodes.OnNext(GetNodes());
            }

            if (!ignoreHistory)
            {
                // The change is recorded with the index as NativeInsertNode left it.
                HistoryManager.AddChange(
                    ID,
                    new List<IndexedNode>
                    {
                        new IndexedNode(node,index)
                    },
                    ChangeAction.Added);
            }

            if (informToUi)
            {
                OnNodeAdded(new Tuple<INativeNode, int>(node.Clone(), index));
            }

            mutex.ReleaseMutex();
            NotifyHistoryChange();

            return Observable.Return(node);
        }

        public virtual IObservable<INativeNode> ModifyNode(INativeNode node, int index, bool informToUi = false, bool ignoreHistory = false)
        {
            mutex.WaitOne();

            // The previous node is read before the update, and history stores it so undo can put
            // it back.
            var oldNode = GetNode(index);
            NativeUpdateNode(index, node);

            if (!_isInChangeBlock)
            {
                Nodes.OnNext(GetNodes());
            }

            if (!ignoreHistory)
            {

                HistoryManager.AddChange(
                    ID,
                    new List<IndexedNode>
                    {
                        new IndexedNode(oldNode,index)
                    },
                    ChangeAction.Modified);
            }

            if (informToUi)
            {
                OnNodeModified(new NodeEventArg(node.Clone(), index));
            }

            mutex.ReleaseMutex();
            NotifyHistoryChange();

            return Observable.Return(node);
        }

        /// <summary>
        /// Diffs by position against nodes, the list as it was before a change, and records the
        /// whole diff as one history block. With 3 old and 5 new nodes, positions 0 to 2 are
        /// Modified, each holding the old node, and 3 and 4 are Added. With 5 old and 3 new,
        /// positions 0 to 2 are Modified and 4 then 3 are Deleted. Positions present in both lists
        /// count as Modified even when unchanged, and UI events are always raised.
        /// </summary>
        public virtual IObservable<Unit> ModifyNodes(IEnumerable<INativeNode> nodes)
        {
            return Execute(() =>
            {
                mutex.WaitOne();


                // Old nodes are cloned together with their positions for the Modified entries.
                var indexedNodes = new List<IndexedNode>();
                for (var i = 0; i < nodes.Count(); i++)
                {
                    indexedNodes.Add(new IndexedNode(nodes.ElementAt(i).Clone(), i));
                }

                var newNodes = GetNodes();
                // This push happens whether or not a change block is open.
                Nodes.OnNext(newNodes);


                HistoryManager.StartChangeBlock(ID);
                for (var i = 0; i < newNodes.Count(); i++)
                {
                    var node = newNodes.ElementAt(i);
                    if (i < nodes.Count())
                    {
                        HistoryManager.AddChange(ID, new List<IndexedNode>() { indexedNodes[i] }, ChangeAction.Modified);
                        OnNodeModified(new NodeEventArg(node.Clone(), i));
                    }
                    else
                    {
                        HistoryManager.AddChange(ID, new List<IndexedNode>() { new IndexedNode(node, i) }, ChangeAction.Added);
                        OnNodeAdded(new Tuple<INativeNode, int>(node.Clone(), i));
                    }
                }

                var countOri = nodes.Count();
                var countNew = newNodes.Count();
                if (countOri > countNew)
                {
                    // Removed positions are recorded from the highest index down.
                    for (var i = countOri - 1; i >= countNew; i--)
                    {
                        var node = nodes.ElementAt(i);
                        HistoryManager.AddChange(ID, new List<IndexedNode>() { new IndexedNode(node, i) }, ChangeAction.Deleted);
                        OnNodeRemoved(i);
                    }
                }



                HistoryManager.EndChangeBlock(ID);
                mutex.ReleaseMutex();
                NotifyHistoryChange();
            }
           );
           
        }


        /// <summary>
        /// Unlike AddNode and ModifyNode, the work runs inside Execute and is returned as an
        /// IObservable&lt;Unit&gt;.
        /// </summary>
        public virtual IObservable<Unit> RemoveNode(int index, bool informToUi = false, bool ignoreHistory = false)
        {
            return Execute(() =>
            {
                mutex.WaitOne();

                // The node is read before removal so history can restore it.
                var node = GetNode(index);
                NativeRemoveNode(index);

                if (!_isInChangeBlock)
                {
                    Nodes.OnNext(GetNodes());
                }

                if (!ignoreHistory)
                {

                    HistoryManager.AddChange(
                        ID,
                        new List<IndexedNode>
                        {
                        new IndexedNode(node,index)
                        },
                        ChangeAction.Deleted);
                }

                if (informToUi)
                {
                    OnNodeRemoved(index);
                }

                mutex.ReleaseMutex();
                NotifyHistoryChange();
            });
           
        }


        public virtual IObservable<Unit> RemoveNodes(int first, int count, bool informToUi, bool ignoreHistory = false)
        {
            return Execute(() =>
            {
                mutex.WaitOne();

                var nodes = new List<IndexedNode>();
                // Each removal shifts the following nodes down, so removing at first count times
                // takes a contiguous range. For example, first 2 and count 3 remove the nodes
                // originally at 2, 3 and 4, all recorded at index 2.
                for (var i = 0; i < count; i++)
                {
                    nodes.Add(new IndexedNode(GetNode(first), first));
                    NativeRemoveNode(first);
                }

                if (!_isInChangeBlock)
                {
                    Nodes.OnNext(GetNodes());
                }

                if (!ignoreHistory)
                {
                    // All removed nodes go into one history entry, and the UI gets a single
                    // NodesRemoved event carrying the start and count.
                    HistoryManager.AddChange(
                        ID,
                        new List<IndexedNode>(nodes),
                        ChangeAction.Deleted);
                }

                if (informToUi)
                {
                    OnNodesRemoved(new NodesRemoveEventArg(first, count));
                }

                mutex.ReleaseMutex();
                NotifyHistoryChange();
            });
        }

        public IObservable<Unit> GoBack()
        {
            return Execute(() =>
            {
                // HistoryManager performs the undo for this ID; no HistoryChanged is raised here.
                HistoryManager.UnDo(ID);
            });

        }

        public IObservable<Unit> GoForward()
        {
            return Execute(() =>
            {
                HistoryManager.ReDo(ID);
            });
        }

        public virtual IObservable<Unit> ResetHistory()
        {
            return Execute(() =>
            {
                // This call passes the model itself rather than its ID.
                HistoryManager.Reset(this);
                NotifyHistoryChange();
            });

        }

        /// <summary>
        /// Select a position in model's coordinates
        /// </summary>
        /// <param name="index">The position's index</param>
        public void SelectByCad(int index)
        {
            OnCadPointSelected(index);
        }

        /// <summary>
        /// Select from a view
        /// </summary>
        /// <param name="start">Start index</param>
        /// <param name="count">Range of indexes to select</param>
        public void SelectByView(int start, int count)
        {
            OnViewPointsSelected(new Tuple<int, int>(start, count));
        }

        /// <summary>
        /// Point selected in the cad map by coodinates, a thread race could bring this point to undesirable behavior
        /// </summary>
        /// <param name="e">Node's index of the point in the nodes list as it was at the time of selection</param>
        private void OnCadPointSelected(int e)
        {
            CadPointSelected?.Invoke(this, e);
            CadPointSelectedSubject.OnNext(e);
        }

        /// <summary>
        /// Points selected through a view
        /// </summary>
        /// <param name="e">Item1=start, Item2=count</param>
        private void OnViewPointsSelected(Tuple<int, int> e)
        {
            ViewPointsSelected?.Invoke(this, e);
        }

        public void OnNodeAdded(Tuple<INativeNode, int> e)
        {
            NodeAdded?.Invoke(this, e);
        }

        public void OnNodeModified(NodeEventArg e)
        {
            NodeModified?.Invoke(this, e);
        }

        public void OnNodeRemoved(int e)
        {
            NodeRemoved?.Invoke(this, e);
        }

        public void OnNodesRemoved(NodesRemoveEventArg e)
        {
            NodesRemoved?.Invoke(this, e);
        }

        /// <summary>
        /// The key used for this model's entries in HistoryManager.
        /// </summary>
        public abstract string ID { get; }

        public abstract void Dispose();
    }

    public class NodeEventArg : EventArgs
    {
        public INativeNode Node { get; set; }
        public int Index { get; set; }

        public NodeEventArg(INativeNode node, int index)
        {
            Node = node;
            Index = index;
        }
    }

    /// <summary>
    /// Describes a contiguous removal of Count nodes starting at IndexStart.
    /// </summary>
    public class NodesRemoveEventArg : EventArgs
    {
        public int IndexStart { get; }
        public int Count { get; }

        public NodesRemoveEventArg(int start, int count)
        {
            IndexStart = start;
            Count = count;
        }
    }
}
