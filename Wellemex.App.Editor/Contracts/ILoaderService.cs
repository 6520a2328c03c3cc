/*
 * Declares a loading indicator: Start and Stop beside a Loading Subject of bool.
 */
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface ILoaderService
    {
        Subject<bool> Loading { get; }

        void Start();
        void Stop();
    }
}
