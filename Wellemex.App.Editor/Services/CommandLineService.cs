/*
 * Connects a canvas's CAD command line to Rx subjects: each message is logged through LogEntry,
 * and when the command line is waiting for input it is also sent on as a coordinate or value
 * request. SetCanvas must run before any message arrives; until then GetLog returns null and Send
 * does nothing.
 */
using System;
using System.Linq;
using Wellemex.App.Editor.Contracts;
using Wellemex.Cad;
using System.Reactive;
using System.Reactive.Subjects;

namespace Wellemex.App.Editor.Services
{
    public class CommandLineService : ExecuteBase, ICommandLineService, IDisposable
    {
        public Subject<string> LogEntry { get; private set; }
        public Subject<string> CoordinateRequest { get; private set; }
        public Subject<string> ValueRequest { get; private set; }

        private ICadCanvas _currentCanvas;
        private ICadCommandLine _cmd;

        public CommandLineService()
        {
            LogEntry = new Subject<string>();
            CoordinateRequest = new Subject<string>();
            ValueRequest = new Subject<string>();
        }

        internal void SetCanvas(ICadCanvas canvas)
        {
            // Detaches the handler from the old command line before taking the new one.
            Dispose();
            _currentCanvas = canvas;
            _cmd = _currentCanvas.CommandLine;

            _cmd.CadMessageReceivedEvent += new CadMessageReceivedEventHandler(_cmd_CadMessageReceivedEvent);
        }

        private void _cmd_CadMessageReceivedEvent(string msg)
        {
            LogEntry.OnNext(msg);

            // Messages that start with '*' are only logged; an empty message yields '\0' here and
            // goes on to the input checks.
            if (msg.FirstOrDefault() == '*') return;

            if (!_cmd.RequiresInput) return;

            if (_cmd.AwaitsCoordinates)
                CoordinateRequest.OnNext(msg);
            else
                ValueRequest.OnNext(msg);
        }

        public ICadCommandLineLog GetLog()
        {
            return _cmd?.Log;
        }

        public void Send(string msg)
        {
            _cmd?.Send(msg);
        }

        /// <summary>
        /// Only unhooks the handler and leaves the subjects open; SetCanvas calls it when switching
        /// to another canvas.
        /// </summary>
        public void Dispose()
        {
            if (_cmd != null)
                _cmd.CadMessageReceivedEvent -= _cmd_CadMessageReceivedEvent;
        }
    }
}
