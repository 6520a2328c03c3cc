/*
 * Drives a CadCommandLine over a WrapDibujoCAD engine. Interactive commands are started directly
 * on the engine and their input is typed through Send. The tests check that the log records every
 * CadMessageReceivedEvent message in order, echoed input included, and that RequiresInput,
 * AwaitsCoordinates and AwaitsValue follow what the running command asks for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Wellemex.Cad;
using WraperCAD;
using Xunit;

namespace Wellemex.Tests.Cad
{
    public class CadCommandLineTests
    {
        private static CadCommandLine NewCommandLine(WrapDibujoCAD cad)
        {
            // Without a context the command line logs inline, as on a thread that has none. Set in
            // the test itself: xunit installs its own asynchronous context after the constructor.
            SynchronizationContext.SetSynchronizationContext(null);
            return new CadCommandLine(cad);
        }

        [Fact]
        public void SentTextReachesTheEngineAndItsOutputIsLoggedInOrder()
        {
            var cad = new WrapDibujoCAD(null, null);
            var line = NewCommandLine(cad);
            var received = new List<string>();
            line.CadMessageReceivedEvent += received.Add;

            // Two coordinate entries complete comandoZoomVentana, after which
            // dentroComandoInteractivo reports no running command.
            cad.comandoZoomVentana();
            line.Send("0,0");
            line.Send("10,10");

            Assert.False(cad.dentroComandoInteractivo());
            Assert.Equal(received, line.Log.Select(e => e.Message));
            var echoes = line.Log.Select(e => e.Message).Where(m => m == "0,0" || m == "10,10");
            Assert.Equal(new[] { "0,0", "10,10" }, echoes);
        }

        [Fact]
        public void ReportsWhetherACoordinateOrAValueIsAwaited()
        {
            var cad = new WrapDibujoCAD(null, null);
            var line = NewCommandLine(cad);
            Assert.False(line.RequiresInput);

            cad.comandoZoomVentana();
            Assert.True(line.AwaitsCoordinates);
            Assert.False(line.AwaitsValue);

            // The zoom command is cancelled first so that comandoRotacion starts from an idle
            // engine; after the single value 15, no input is awaited.
            cad.cancelaComando();
            cad.comandoRotacion();
            Assert.True(line.AwaitsValue);
            Assert.False(line.AwaitsCoordinates);

            line.Send("15");
            Assert.False(line.RequiresInput);
        }
    }
}
