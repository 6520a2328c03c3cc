/*
 * NumberModel is the test's editor model: a NativeModel whose content is a list of integers, one
 * per line in its file. NativeModel drives edits and their history, and it reaches the list only
 * through the Native* insert, update and remove hooks and the node getters. Open writes the given
 * numbers to a temporary file and loads it. Load resets the history, so tests start with nothing
 * to save.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wellemex.App.Editor;

namespace Wellemex.Tests.Editor
{
    /// <summary>The test's editor kind: a document of numbers, one per line.</summary>
    public class NumberModel : NativeModel
    {
        public class Number : INativeNode
        {
            public int Value;
            /// <summary>
            /// A clone copies only the integer value.
            /// </summary>
            public INativeNode Clone() => new Number { Value = Value };
        }

        private readonly List<int> _values = new List<int>();

        /// <summary>
        /// Returns a copy, so callers cannot change the list behind the history.
        /// </summary>
        public int[] Values => _values.ToArray();
        public override string ID => GID;
        public override int Count => _values.Count;

        public override bool Load(string filename)
        {
            _values.Clear();
            // int.Parse throws on any line that is not an integer, empty lines included.
            _values.AddRange(File.ReadAllLines(filename).Select(int.Parse));
            // Resetting after loading makes the loaded values the baseline that NeedSave compares
            // against.
            ResetHistory();
            return true;
        }

        public override bool Save(string filename)
        {
            File.WriteAllLines(filename, _values.Select(v => v.ToString()));
            return true;
        }

        /// <summary>
        /// New Number objects are built on each call and materialised into a list, so the result
        /// does not follow later edits.
        /// </summary>
        public override IEnumerable<INativeNode> GetNodes() => _values.Select(v => (INativeNode)new Number { Value = v }).ToList();
        public override INativeNode GetNode(int i) => new Number { Value = _values[i] };
        /// <summary>
        /// Nodes are matched by value, so with duplicates the first equal value's index is
        /// returned, and -1 is returned when none is found.
        /// </summary>
        public override int GetIndex(INativeNode node) => _values.IndexOf(((Number)node).Value);
        /// <summary>
        /// The index is passed by reference for the base class, but this insertion leaves it
        /// unchanged.
        /// </summary>
        protected override void NativeInsertNode(ref int index, INativeNode node) => _values.Insert(index, ((Number)node).Value);
        protected override void NativeUpdateNode(int index, INativeNode node) => _values[index] = ((Number)node).Value;
        protected override void NativeRemoveNode(int index) => _values.RemoveAt(index);
        /// <summary>
        /// Disposing removes the model's history, keyed by ID, from HistoryManager.
        /// </summary>
        public override void Dispose() => HistoryManager.RemoveHistory(ID);

        /// <summary>An edit of the whole list, recorded as one change block.</summary>
        public void Replace(params int[] values) => Mutate(() => { _values.Clear(); _values.AddRange(values); });

        /// <summary>
        /// The path is set before Load, so the model is tied to the temporary file it was read
        /// from.
        /// </summary>
        public static NumberModel Open(params int[] values)
        {
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, values.Select(v => v.ToString()));
            var model = new NumberModel();
            model.SetFilePath(path);
            model.Load(path);
            return model;
        }
    }
}
