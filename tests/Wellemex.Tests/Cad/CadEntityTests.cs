/*
 * Exercises CADEntity through PointEntity, a subclass whose Rendered makes one engine point with
 * nuevoPunto and files its handle under the id "point", and whose Clean clears those handles
 * through the engine. The tests check that command parameters and selection follow only the
 * handles of the current render, and that a cancelled edition ends InEdition. They check that
 * marks on cleaned handles can all be removed and that MutableObservableCollection relays
 * PropertyChanged only for items it holds, constructor ones included. They also check that a
 * disposed CadPointCloud takes late data without throwing, and that an entity notifies inline on a
 * thread with no SynchronizationContext.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Wellemex.Cad;
using Wellemex.Cad.Command;
using WraperCAD;
using Xunit;

namespace Wellemex.Tests.Cad
{
    public class CadEntityTests
    {
        /// <summary>
        /// An entity whose render made one engine point, registered under "point".
        /// </summary>
        private class PointEntity : CADEntity
        {
            public long Rendered(WrapDibujoCAD cad)
            {
                long h = cad.nuevoPunto(1, 2, 0, 7);
                cadHandlers.Add(new CADHandler("point", h));
                return h;
            }
            public void Clean(WrapDibujoCAD cad) => cadHandlers.Clean(cad);
            protected override void InternalRender(ICadCanvas Canvas) { }
            protected override bool ValidateEdition(CADHandler handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z) => true;
            protected override void ApplyEdition(CADEditionData editionData) { }
            public override bool RemovalRequested(long handler) => false;
        }

        public CadEntityTests()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        }

        [Fact]
        public void CommandParametersResolveTheHandleOfTheCurrentRenderOnly()
        {
            var cad = new WrapDibujoCAD(null, null);
            var entity = new PointEntity();
            long h = entity.Rendered(cad);

            var parameter = new CADCommandEntityHandlerParameter(entity, h);
            Assert.Equal("point", parameter.HandlerId);
            Assert.Equal(h, parameter.NativeHandler);
            Assert.True(entity.EnterSelection(h));

            // Clean removes the engine entity and drops the handle. The parameter then resolves to
            // -1, selection by the old handle fails, and a second borraEntidad on it returns
            // false.
            entity.Clean(cad);
            Assert.Equal(-1, parameter.NativeHandler);
            Assert.False(entity.EnterSelection(h));
            Assert.False(cad.borraEntidad(h));
        }

        [Fact]
        public void CancelledEditionEndsTheEdition()
        {
            var entity = new PointEntity();
            long h = entity.Rendered(new WrapDibujoCAD(null, null));
            // The handler that Render subscribes to the canvas's CADEntityEditionEvent.
            var edition = (CADEntityEditionEventHandler)System.Delegate.CreateDelegate(typeof(CADEntityEditionEventHandler), entity, "CADEditionHandler");
            bool valid = false;
            // Started sets InEdition and Cancelled clears it; the ref validity flag and the
            // coordinates are not checked here.
            edition(h, CAD_EDITION_STATE.Started, 0, 0, 0, 0, ref valid);
            Assert.True(entity.InEdition);
            edition(h, CAD_EDITION_STATE.Cancelled, 0, 0, 0, 0, ref valid);
            Assert.False(entity.InEdition);
        }

        [Fact]
        public void MarksOfHandlesCleanedByAHiddenLayerAreRemoved()
        {
            var cad = new WrapDibujoCAD(null, null);
            var entity = new PointEntity();
            entity.Rendered(cad);
            // Marks index 0 of the "point" handle; after Clean that handle is gone, and
            // RemoveAllIndexesMarks must still empty MarkedCADHandlers.
            entity.MarkIndexes(null, "point", 0, 0);
            entity.Clean(cad);
            entity.RemoveAllIndexesMarks(null);
            Assert.Empty(entity.MarkedCADHandlers);
        }

        private class Item : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public void Change() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("X"));
        }

        [Fact]
        public void ClearedItemsAreNoLongerRelayed()
        {
            var items = new MutableObservableCollection<Item>();
            var item = new Item();
            items.Add(item);
            int relayed = 0;
            items.ItemPropertyChanged += (s, e) => relayed++;
            item.Change();
            // Clear has to unhook the item's PropertyChanged, so only the change made before it
            // counts.
            items.Clear();
            item.Change();
            Assert.Equal(1, relayed);
        }

        [Fact]
        public void ALoadAfterDisposeIsDropped()
        {
            var cloud = new Wellemex.App.Editor.CadPointCloud();
            cloud.Dispose();
            // Passes as long as SetData after Dispose returns without throwing; there is nothing
            // to assert.
            cloud.SetData("late.lns", new List<double> { 1, 2, 3 }, new List<int> { 7 });
        }

        [Fact]
        public void EntityBuiltOnAThreadWithoutContextNotifies()
        {
            // Set in the test itself: xunit installs its own context after the constructor.
            SynchronizationContext.SetSynchronizationContext(null);
            var entity = new PointEntity();
            string changed = null;
            entity.PropertyChanged += (s, e) => changed = e.PropertyName;
            // With no context, the PropertyChanged for IsSelected is raised before EnterSelection
            // returns, so the handler has already run by the assert.
            entity.EnterSelection("point");
            Assert.Equal("IsSelected", changed);
        }

        [Fact]
        public void ItemsGivenToTheConstructorAreRelayed()
        {
            var item = new Item();
            // Items passed to the constructor are hooked just like added ones.
            var items = new MutableObservableCollection<Item>(new List<Item> { item });
            int relayed = 0;
            items.ItemPropertyChanged += (s, e) => relayed++;
            item.Change();
            Assert.Equal(1, relayed);
        }
    }
}
