/*
 * IRequester provides send, receive and request-reply over a connection. IServer adds the
 * connection lifecycle that EditorServer implements and that each server job receives.
 */
using System.Threading.Tasks;

namespace Wellemex.App.Editor.InteropsCore
{
    public interface IRequester
    {
        bool ReceiveMessage(out WellemexPipeMessage message);

        bool SendMessage(WellemexPipeMessage message);

        Task<WellemexPipeMessage> Request(WellemexPipeMessage message);

        bool IsConnected { get; }
    }

    public interface IServer : IRequester
    {
        void WaitForConnection();

        void Disconnect();
    }
}
