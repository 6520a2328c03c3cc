/*
 * Declares a command-line channel: Subjects for log entries, coordinate and value requests, plus
 * sending text and reading the log.
 */
using Wellemex.Cad;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Contracts
{
    public interface ICommandLineService
    {
        Subject<string> LogEntry { get; }
        Subject<string> CoordinateRequest { get; }
        Subject<string> ValueRequest { get; }

        ICadCommandLineLog GetLog();
        void Send(string msg);
    }
}
