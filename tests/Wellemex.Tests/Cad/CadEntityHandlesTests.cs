using System.Threading;
using Wellemex.Cad;
using Wellemex.Cad.Command;
using WraperCAD;
using Xunit;

namespace Wellemex.Tests.Cad
{
    public class CadEntityHandlesTests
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
            public override bool RemovalRequested(long handler) => true;
        }

        [Fact]
        public void CommandParametersResolveTheHandleOfTheCurrentRenderOnly()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var cad = new WrapDibujoCAD(null, null);
            var entity = new PointEntity();
            long h = entity.Rendered(cad);

            var parameter = new CADCommandEntityHandlerParameter(entity, h);
            Assert.Equal("point", parameter.HandlerId);
            Assert.Equal(h, parameter.NativeHandler);
            Assert.True(entity.EnterSelection(h));

            entity.Clean(cad);
            Assert.Equal(-1, parameter.NativeHandler);
            Assert.False(entity.EnterSelection(h));
            Assert.False(cad.borraEntidad(h));
        }
    }
}
