/*
 * Start pushes true and Stop pushes false through one subject to current subscribers.
 */
using Wellemex.App.Editor.Contracts;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Services
{
    public class LoaderService : ILoaderService
    {
        /// <summary>
        /// A plain Subject keeps no current value, so later subscribers miss earlier pushes.
        /// </summary>
        public Subject<bool> Loading { get; }

        public LoaderService()
        {
            Loading = new Subject<bool>();
        }

        public void Start()
        {
            Loading.OnNext(true);
        }

        public void Stop()
        {
            Loading.OnNext(false);
        }
    }
}
