/*
 * Tests of the undo and redo history kept by NativeModel, driven through the test's NumberModel.
 * Edits step back and forward one at a time, and a change block undoes as a single step. NeedSave
 * follows whether the current state matches the one that was loaded. A new edit after stepping
 * back discards the steps that could have been redone.
 */
using Wellemex.App.Editor;
using Xunit;

namespace Wellemex.Tests.Editor
{
    [Collection("Editor")]
    public class HistoryTests
    {
        /// <summary>
        /// Builds a node to pass to the model's edit methods.
        /// </summary>
        private static NumberModel.Number N(int value) => new NumberModel.Number { Value = value };

        [Fact]
        public void EditsUndoAndRedoOneByOneAndNeedSaveFollows()
        {
            // Load resets the history, so the freshly opened contents count as saved.
            var model = NumberModel.Open(1, 2, 3);
            Assert.False(model.NeedSave());

            // Trace: [1,2,3] becomes [1,2,3,4] by inserting at 3, then [9,2,3,4] by modifying
            // index 0, then [9,3,4] by removing index 1.
            model.AddNode(N(4), 3);
            model.ModifyNode(N(9), 0);
            model.RemoveNode(1);
            Assert.Equal(new[] { 9, 3, 4 }, model.Values);
            Assert.True(model.NeedSave());

            // One step back undoes only the removal and restores 2.
            model.GoBack();
            Assert.Equal(new[] { 9, 2, 3, 4 }, model.Values);
            model.GoBack();
            model.GoBack();
            Assert.Equal(new[] { 1, 2, 3 }, model.Values);
            // Back at the loaded state, NeedSave is false again even though redo steps remain.
            Assert.False(model.NeedSave());
            Assert.True(model.CanGoForward);

            model.GoForward();
            model.GoForward();
            model.GoForward();
            Assert.Equal(new[] { 9, 3, 4 }, model.Values);
            Assert.True(model.NeedSave());
            Assert.False(model.CanGoForward);
        }

        [Fact]
        public void NestedChangeBlockIsOneStep()
        {
            var model = NumberModel.Open(1, 2, 3);

            // Everything between StartChangeBlock and EndChangeBlock, including the block that
            // Replace opens itself, is recorded as one step.
            model.StartChangeBlock();
            model.RemoveNodes(0, 2, false);
            model.Replace(5, 6);
            model.EndChangeBlock();
            Assert.Equal(new[] { 5, 6 }, model.Values);

            // A single GoBack undoes both the removal and the replacement.
            model.GoBack();
            Assert.Equal(new[] { 1, 2, 3 }, model.Values);
            Assert.False(model.NeedSave());

            model.GoForward();
            Assert.Equal(new[] { 5, 6 }, model.Values);
        }

        [Fact]
        public void NewEditDropsTheRedoSteps()
        {
            var model = NumberModel.Open(1, 2);
            // After the edit and its undo the list is [1,2] and the change to 7 can still be
            // redone.
            model.ModifyNode(N(7), 1);
            model.GoBack();

            // The new edit makes the list [1,2,3] and drops the pending redo.
            model.AddNode(N(3), 2);

            Assert.False(model.CanGoForward);
            // One step back lands on [1,2], not on [1,7].
            model.GoBack();
            Assert.Equal(new[] { 1, 2 }, model.Values);
        }
    }
}
