/*
 * Sends a window handle to the editor and succeeds only on an OK status reply. The connection is
 * not checked first; a failed exchange gives null and therefore false.
 */
using System;
using Wellemex.App.Editor.InteropsCore.Domain.Jobs;
using System.Threading.Tasks;

namespace Wellemex.App.Editor.InteropsCore
{
    public class SetParentWindowJob : IServerJob
    {
        private readonly IntPtr _parentWindow;

        public SetParentWindowJob(IntPtr parentWindow)
        {
            _parentWindow = parentWindow;
        }

        public async Task<bool> Execute(IServer server)
        {
            var msg = new SetParentWindowMessage(_parentWindow);
            var result = await server.Request(msg);
            return (result is WellemexPipeMessageWithStatus res && res.Status == STATUS.OK);
        }
    }
}
