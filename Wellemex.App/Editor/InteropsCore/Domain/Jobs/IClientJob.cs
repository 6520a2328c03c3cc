/*
 * Contract for work run through an IRequester; the returned bool reports success.
 */
using System.Threading.Tasks;

namespace Wellemex.App.Editor.InteropsCore.Domain.Jobs
{
    public interface IClientJob
    {
        Task<bool> Execute(IRequester requester);
    }
}
