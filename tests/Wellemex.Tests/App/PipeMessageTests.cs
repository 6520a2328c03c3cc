/*
 * Writes a request and a CheckMainWindowStatusResponse through an anonymous pipe with
 * WellemexPipeMessage.SendMessage, then reads them back with ReceiveMessage. The test checks that
 * each comes out as the same message type, with the same fields, in the order written.
 */
using System.IO;
using System.IO.Pipes;
using Wellemex.App.Editor.InteropsCore;
using Xunit;

namespace Wellemex.Tests.App
{
    public class PipeMessageTests
    {
        [Fact]
        public void RequestAndResponseComeBackEqualThroughThePipe()
        {
            using (var server = new AnonymousPipeServerStream(PipeDirection.Out))
            using (var client = new AnonymousPipeClientStream(PipeDirection.In, server.ClientSafePipeHandle))
            {
                // Both messages are written before anything is read, so together they must fit in
                // the pipe's buffer; a larger write would block with no reader.
                WellemexPipeMessage.SendMessage(server, new QueryEditorStateVariableMessage("Station"), null);
                WellemexPipeMessage.SendMessage(server, new CheckMainWindowStatusResponse(true, 3, true, new[] { "m.lns" }, false), null);

                Assert.True(WellemexPipeMessage.ReceiveMessage(client, out var request, null));
                Assert.Equal("Station", Assert.IsType<QueryEditorStateVariableMessage>(request).VariableName);

                Assert.True(WellemexPipeMessage.ReceiveMessage(client, out var response, null));
                var status = Assert.IsType<CheckMainWindowStatusResponse>(response);
                Assert.True(status.IsVisible);
                Assert.Equal(3, status.DialogResult);
                Assert.True(status.HasSavedChanges);
                Assert.Equal(new[] { "m.lns" }, status.UpdatedModels);
                Assert.False(status.ApplicationExited);
            }
        }
    }
}
