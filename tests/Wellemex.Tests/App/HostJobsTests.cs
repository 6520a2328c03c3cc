/*
 * Runs each host-side editor job against ScriptedServer, a fake IServer that records every
 * outgoing message in Sent and answers each Request with the next queued reply. Each test then
 * checks what the job sent, what Execute returned and what the job exposes afterwards. Replies are
 * queued in the order the job is expected to ask for them. A single Failed reply checks that a
 * refused request makes Execute return false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Wellemex.App.Editor.InteropsCore;
using Xunit;

namespace Wellemex.Tests.App
{
    public class HostJobsTests
    {
        /// <summary>An editor on the other end of the pipe that answers each request with the next queued reply.</summary>
        private class ScriptedServer : IServer
        {
            private readonly Queue<WellemexPipeMessage> _replies;
            public List<WellemexPipeMessage> Sent { get; } = new List<WellemexPipeMessage>();
            public bool IsConnected { get; set; } = true;

            public ScriptedServer(params WellemexPipeMessage[] replies) { _replies = new Queue<WellemexPipeMessage>(replies); }

            public Task<WellemexPipeMessage> Request(WellemexPipeMessage message)
            {
                Sent.Add(message);
                // Once the queue is empty, every further request gets null instead of blocking.
                return Task.FromResult(_replies.Count > 0 ? _replies.Dequeue() : null);
            }

            public bool SendMessage(WellemexPipeMessage message) { Sent.Add(message); return true; }
            /// <summary>
            /// Nothing ever arrives unrequested; jobs get replies only through Request.
            /// </summary>
            public bool ReceiveMessage(out WellemexPipeMessage message) { message = null; return false; }
            public void WaitForConnection() { }
            public void Disconnect() { }
        }

        private static WellemexPipeMessageWithStatus Ok => new WellemexPipeMessageWithStatus(STATUS.OK);
        private static WellemexPipeMessageWithStatus Failed => new WellemexPipeMessageWithStatus(STATUS.ERROR);

        [Fact]
        public async Task ShowMainWindowHandsUpdatedModelsOnUntilTheWindowHides()
        {
            var updated = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lns");
            File.WriteAllText(updated, "model");
            var handled = new List<string>();
            // Reply script: Ok for ShowMainWindowMessage, a visible status with one updated model,
            // Ok for the ReloadReadOnlyModelsMessage that follows, then a hidden status with
            // DialogResult 1 and saved changes. The response arguments are IsVisible,
            // DialogResult, HasSavedChanges, UpdatedModels and ApplicationExited.
            var server = new ScriptedServer(Ok,
                new CheckMainWindowStatusResponse(true, 0, false, new[] { updated }, false), Ok,
                new CheckMainWindowStatusResponse(false, 1, true, null, false));

            var job = new ShowEditorMainWindowJob(true, new[] { "x.lns" }, Process.GetCurrentProcess(), handled.Add);

            Assert.True(await job.Execute(server));
            Assert.Equal(new[] { "x.lns" }, Assert.IsType<ShowMainWindowMessage>(server.Sent[0]).Args);
            Assert.Equal(new[] { updated }, handled);
            // The job deletes each updated model file once it has handed the path to the callback.
            Assert.False(File.Exists(updated));
            Assert.IsType<ReloadReadOnlyModelsMessage>(server.Sent[2]);
            Assert.Equal(1, job.Result);
            Assert.True(job.HasSavedChanges);

            Assert.False(await new ShowEditorMainWindowJob(false, new string[0], null, null).Execute(new ScriptedServer(Failed)));
        }

        [Fact]
        public async Task CloseEditorFollowsTheReplyAndNeedsAConnection()
        {
            Assert.True(await new CloseEditorJob().Execute(new ScriptedServer(Ok)));
            Assert.False(await new CloseEditorJob().Execute(new ScriptedServer(Failed)));
            // With IsConnected false the job returns false before sending anything, as the empty
            // Sent list confirms.
            var offline = new ScriptedServer(Ok) { IsConnected = false };
            Assert.False(await new CloseEditorJob().Execute(offline));
            Assert.Empty(offline.Sent);
        }

        [Fact]
        public async Task QueryStateVariableReturnsTheEditorsValue()
        {
            var job = new QueryEditorStateVariableJob(Process.GetCurrentProcess(), "Station");
            Assert.True(await job.Execute(new ScriptedServer(new QueryEditorStateVariableResponse(12.5))));
            Assert.Equal(12.5, job.VariableValue);

            var failed = new QueryEditorStateVariableJob(Process.GetCurrentProcess(), "Station");
            Assert.False(await failed.Execute(new ScriptedServer(Failed)));
            // A failed query leaves VariableValue null rather than zero.
            Assert.Null(failed.VariableValue);
        }

        [Fact]
        public async Task SetParentWindowSendsTheHandle()
        {
            var server = new ScriptedServer(Ok);
            Assert.True(await new SetParentWindowJob(new IntPtr(42)).Execute(server));
            Assert.Equal(new IntPtr(42), Assert.IsType<SetParentWindowMessage>(server.Sent[0]).ParentWindow);
            Assert.False(await new SetParentWindowJob(IntPtr.Zero).Execute(new ScriptedServer(Failed)));
        }

        [Fact]
        public async Task WaitForExitSendsExitOnceTheEditorReportsIt()
        {
            // The editor process here is sleep with a half-second argument, so it needs a sleep
            // executable on the path and exits on its own shortly after.
            using (var editor = Process.Start(new ProcessStartInfo("sleep", "0.5") { UseShellExecute = false }))
            {
                // A single status reply says the application exited, with DialogResult 2 and saved
                // changes. The job then sends ExitEditorMessage as its second message and waits
                // for the process, so HasExited is true once Execute completes.
                var server = new ScriptedServer(new CheckMainWindowStatusResponse(false, 2, true, null, true));
                var job = new WaitForEditorExitJob(editor, null);

                Assert.True(await job.Execute(server));
                Assert.IsType<ExitEditorMessage>(server.Sent[1]);
                Assert.True(editor.HasExited);
                Assert.Equal(2, job.Result);
                Assert.True(job.HasSavedChanges);
            }
        }
    }
}
