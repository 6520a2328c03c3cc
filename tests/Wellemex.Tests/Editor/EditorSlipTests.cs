/*
 * Tests for editor behaviour at its edges. They cover the client message loop against a host that
 * is disconnected or whose pipe throws on send. They also cover renaming of temporary names, the
 * slot count derived from item and container heights, the thinning of points to the visible slots,
 * the log's timestamp format, and whether a disposed model can be collected. Two stub IRequester
 * hosts stand in for the pipe. DynamicPoints is built without its constructor and gets its
 * stream-backed properties set through reflection.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ReactiveUI;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Contracts;
using Wellemex.App.Editor.InteropsCore;
using Wellemex.App.Editor.Services;
using Wellemex.Apps.Editor.Services;
using Xunit;

namespace Wellemex.Tests.Editor
{
    [Collection("Editor")]
    public class EditorSlipTests
    {
        /// <summary>A host whose end of the pipe is gone.</summary>
        private class GoneHost : IRequester
        {
            /// <summary>
            /// Every member fails at once and never blocks: not connected, nothing to receive,
            /// sends refused, and requests complete immediately with null.
            /// </summary>
            public bool IsConnected => false;
            public bool ReceiveMessage(out WellemexPipeMessage message) { message = null; return false; }
            public bool SendMessage(WellemexPipeMessage message) => false;
            public Task<WellemexPipeMessage> Request(WellemexPipeMessage message) => Task.FromResult<WellemexPipeMessage>(null);
        }

        [Fact]
        public void ExitDoesNotWaitForTheExitMessageOfAHostThatIsGone()
        {
            var loop = new ClientMessageLoop();
            // Execute must complete with false against a host that is not connected.
            Assert.False(loop.Execute(new GoneHost()).Result);
            // Finish runs on a worker thread, so a hang makes Wait return false after two seconds
            // instead of blocking the whole test run.
            Assert.True(Task.Run(loop.Finish).Wait(2000));
        }

        [Fact]
        public void OnlyHostTemporaryNamesAreRenamed()
        {
            var model = new NumberModel();
            // A name with "$$$" followed by a letter stays exactly as given.
            model.SetFileName("$$$Road.num");
            Assert.Equal("$$$Road.num", model.FileName);
            // A name of the form "$$$_2" is replaced; only the ending " MDT (2).num" is checked,
            // which carries the number over in parentheses.
            model.SetFileName("$$$_2.num");
            Assert.EndsWith(" MDT (2).num", model.FileName);
        }

        [Fact]
        public void ItemHeightSetsTheNumberOfPositions()
        {
            var service = new AvailablePositionsService();
            // The subscription is made before the heights are set, so FirstAsync catches the first
            // count the service emits.
            var positions = service.AvailablePositions.FirstAsync().ToTask();
            service.SetItemHeight(30);
            service.SetContainerHeight(300);
            Assert.True(positions.Wait(2000));
            // 300 divided by 30 gives the expected 10 positions.
            Assert.Equal(10, positions.Result);
        }

        /// <summary>
        /// A minimal point whose fields ChangeUiList reads and writes only through the delegates
        /// handed to it.
        /// </summary>
        private class Point
        {
            public double Pk;
            public bool Hidden, OutOfRange, Deleted;
        }

        [Fact]
        public void DynamicPointsKeepEvenlySpacedPoints()
        {
            // The slot count and the visor range, as their streams would have set them.
            var dynamicPoints = (DynamicPoints)FormatterServices.GetUninitializedObject(typeof(DynamicPoints));
            // Each property lives in a field named "$" plus the property name, holding an
            // ObservableAsPropertyHelper; wrapping Observable.Never with an initial value makes
            // the property return that value and never change.
            void Set<T>(string name, T value) => typeof(DynamicPoints).GetField("$" + name, BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(dynamicPoints, new ObservableAsPropertyHelper<T>(Observable.Never<T>(), _ => { }, value));
            // Five slots, and a visible range from -1 to 101 that contains every point.
            Set("DisplayItemCount", 5);
            Set("CurrentMinX", -1.0);
            Set("CurrentMaxX", 101.0);
            // Twenty-one points at 0, 5, 10 and so on up to 100.
            var points = Enumerable.Range(0, 21).Select(i => new Point { Pk = i * 5 }).ToList();

            // The delegates are, in order: read out-of-range, read deleted, read hidden, read the
            // station, write out-of-range and write hidden.
            void Thin() => dynamicPoints.ChangeUiList(points, p => p.OutOfRange, p => p.Deleted, p => p.Hidden, p => p.Pk, (p, v) => p.OutOfRange = v, (p, v) => p.Hidden = v);
            Thin();

            // Five slots over 0 to 100 give a spacing of 25, so every fifth point stays shown and
            // the rest are hidden.
            Assert.Equal(new[] { 0.0, 25, 50, 75, 100 }, points.Where(p => !p.Hidden).Select(p => p.Pk));

            // Deleted points take no slot and do not count as shown.
            points.Add(new Point { Pk = 50, Deleted = true });
            // The deleted duplicate at 50 must not displace the live point at 50 or take a slot.
            Thin();
            Assert.Equal(new[] { 0.0, 25, 50, 75, 100 }, points.Where(p => !p.Hidden && !p.Deleted).Select(p => p.Pk));
            // This deletes every point strictly between 10 and 100, which leaves four live points:
            // 0, 5, 10 and 100.
            points.ForEach(p => p.Deleted |= p.Pk > 10 && p.Pk < 100);
            Thin();
            // With fewer live points than slots, all four are shown.
            Assert.Equal(new[] { 0.0, 5, 10, 100 }, points.Where(p => !p.Hidden && !p.Deleted).Select(p => p.Pk));
        }

        [Fact]
        public void LogTimeIsOnA24HourClock()
        {
            var message = new LogMessage(this, LogMessage.LOG_LEVEL.INFO, "m");
            // Timestamp has no setter reachable here, so its compiler-generated backing field is
            // written directly to fix an afternoon time.
            typeof(LogMessage).GetField("<Timestamp>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(message, new DateTime(2026, 1, 2, 13, 5, 0));
            // The expected text puts day before month and shows hour 13, not 01, which a 12-hour
            // clock would give.
            Assert.Contains("02-01-2026 13:05:00", message.ToString());
        }

        /// <summary>A host that sends a handshake and whose pipe breaks on the reply.</summary>
        private class BrokenHost : IRequester
        {
            /// <summary>
            /// Connected, and it yields a handshake on every receive, so the loop always gets a
            /// message to answer; the answer then fails because SendMessage throws IOException.
            /// </summary>
            public bool IsConnected => true;
            public bool ReceiveMessage(out WellemexPipeMessage message) { message = new HandshakeMessage(); return true; }
            public bool SendMessage(WellemexPipeMessage message) => throw new System.IO.IOException("Pipe is broken.");
            public Task<WellemexPipeMessage> Request(WellemexPipeMessage message) => Task.FromResult<WellemexPipeMessage>(null);
        }

        [Fact]
        public void AFailedHandlerDoesNotKeepTheLoopBusy()
        {
            // The IOException thrown while handling the message must end Execute with a false
            // result; a faulted task would make Result throw, and a hang would never return.
            Assert.False(new ClientMessageLoop().Execute(new BrokenHost()).Result);
        }

        [Fact]
        public void AClosedModelIsCollected()
        {
            // Only a weak reference reaches the test method, so the test itself does not keep the
            // model alive.
            var model = new WeakReference(null);
            // The model is opened on its own thread so that no local in this method's frame can
            // still root it when the collection runs.
            var open = new System.Threading.Thread(() =>
            {
                var opened = NumberModel.Open(1, 2);
                opened.Dispose();
                model.Target = opened;
            });
            open.Start();
            open.Join();
            // Collect, run finalizers, then collect again, so that objects released by finalizers
            // are reclaimed as well.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            // NumberModel.Dispose removes the model's history from HistoryManager; any reference
            // still held there or elsewhere would keep the model alive and fail this check.
            Assert.False(model.IsAlive);
        }
    }
}
