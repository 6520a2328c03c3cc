/*
 * Asks the connected editor to close by sending a CloseEditorMessage request. It succeeds only
 * when the reply is a status message carrying OK. When the pipe is not connected, no request is
 * sent. A null reply from Request, or a reply of any other type, also gives false.
 */
using Wellemex.App.Editor.InteropsCore.Domain.Jobs;
using System.Threading.Tasks;
using Wellemex.App.Editors.Interops.Server;

namespace Wellemex.App.Editor.InteropsCore
{
    public class CloseEditorJob : IServerJob
    {
        public async Task<bool> Execute(IServer server)
        {
            ServerLog.LogTrace("Cerrando editor...");
            WellemexPipeMessage message;
            if (server.IsConnected)
            {
                message = await server.Request(new CloseEditorMessage());
                if (message is WellemexPipeMessageWithStatus res)
                {
                    if (res.Status == STATUS.OK)
                    {
                        ServerLog.LogTrace("Editor cerrado");
                    }
                    else
                    {
                        ServerLog.LogError("No se pudo cerrar el editor");
                    }
                    return res.Status == STATUS.OK;
                }
            }
            else
            {
                ServerLog.LogError("No se pudo cerrar el editor. El servidor esta desconectado");
            }
            return false;
        }
    }
}
