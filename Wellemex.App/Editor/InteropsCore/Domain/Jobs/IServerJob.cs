/*
 * Contract for a job that EditorServer.RunJob executes against the server, returning success.
 */
using System.Threading.Tasks;

namespace Wellemex.App.Editor.InteropsCore.Domain.Jobs
{
    public interface IServerJob
    {
        Task<bool> Execute(IServer server);
    }
}
