/*
 * Declares modal user prompts: a dialog built from a request, and a waiting window tied to a task
 * with optional progress.
 */
using Wellemex.App.Editor.Progress;
using System.Threading.Tasks;

namespace Wellemex.App.Editor.Contracts
{
    public interface IUserInteractionService
    {
        Task<bool> ShowUserDialog(UserInteractionDialogRequest request);
        Task<bool> ShowWaitingWindow(string title, string message, Task task, IProgressNotifier progress = null);
    }
}
