using System;
using System.Threading.Tasks;

namespace Wellemex.App.Editor.Extensions
{
    /// <summary>
    /// Fire-and-forget awaiting of a task: the caller goes on at once, the callbacks run when the
    /// task ends, and a fault goes to the exception callback instead of being lost.
    /// </summary>
    public static class TaskExtensions
    {
        public static async void Await(this Task task, bool continueOnCapturedContext, Action completed = null, Action<Exception> exception = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception e)
            {
                exception?.Invoke(e);
                return;
            }

            completed?.Invoke();
        }

        public static async void Await(this Task task, bool syncContext, Func<Task> onFinish, Func<Exception, Task> onException)
        {
            try
            {
                await task.ConfigureAwait(syncContext);
            }
            catch (Exception e)
            {
                if (onException != null)
                    await onException(e);
                return;
            }

            if (onFinish != null)
                await onFinish();
        }
    }
}
