using System;
using System.Threading;
using WraperCAD;

namespace Wellemex.Cad {
    /// <summary>
    /// Central type for intercating with the CAD command line.
    /// </summary>
    public class CadCommandLine : ICadCommandLine {

        /// <summary>
        /// Captured in the constructor. Messages from the control are marshalled onto this context
        /// so that Log and CadMessageReceivedEvent handlers run on the constructing thread.
        /// </summary>
        SynchronizationContext _syncCtx;

        public ICadCommandLineLog Log {
            get { return _Log; }
        }

        private CadCommandLineLog _Log = new CadCommandLineLog();

        WrapDibujoCAD _CADControl;

        /// <summary>
        /// If true, the command line is expecting coordinates in order to continue the command execution.
        /// </summary>
        public bool AwaitsCoordinates {
            get {
                // Both checks must hold. Outside an interactive command this is false, whatever
                // the second call would report.
                return _CADControl.dentroComandoInteractivo() && _CADControl.lineaComandosEsperaCoordenada();
            }
        }

        /// <summary>
        /// If true, the command line is expecting a value in order to continue the command execution.
        /// </summary>
        public bool AwaitsValue {
            get {
                return _CADControl.dentroComandoInteractivo() && _CADControl.lineaComandosEsperaValor();
            }
        }

        /// <summary>
        /// If true, the command line is expecting input (either coordinates or values).
        /// </summary>
        public bool RequiresInput {
            get {
                return AwaitsCoordinates || AwaitsValue;
            }
        }

        public event CadMessageReceivedEventHandler CadMessageReceivedEvent;

        /// <summary>
        /// Passing null throws at once, so every other member can rely on a control being present.
        /// </summary>
        public CadCommandLine(WrapDibujoCAD CADControl) {
            if (CADControl == null) {
                throw new NullReferenceException("CADControl can't be null");
            }
            _CADControl = CADControl;
            _CADControl.setSalidaTexto(ReceiveMessage);
            // This is null when the object is built on a thread without a context. A message that
            // arrives before this line runs is also handled inline.
            _syncCtx = SynchronizationContext.Current;
        }

        /// <summary>
        /// The entry is added through Post. It may therefore show up in Log only after the
        /// control's callback has returned.
        /// </summary>
        private void ReceiveMessage(string msg) {
            RunOnMainThread(() => {
                Log.Add(new CadCommandLineLogEntry(msg));
                CadMessageReceivedEvent?.Invoke(msg);
            });
        }

        /// <summary>
        /// Sends a message or command to the command line.
        /// </summary>
        /// <param name="message"></param>
        public void Send(string message) {
            _CADControl.introPulsado(message);
        }

        /// <summary>
        /// With a context, Post queues the action and returns, while Send waits for it to finish.
        /// Without a context, the action runs inline on the calling thread.
        /// </summary>
        private void RunOnMainThread(System.Action action, bool synchronous = false) {
            if (_syncCtx != null) {
                if (synchronous) {
                    _syncCtx.Send(_ => action(), null);
                } else {
                    _syncCtx.Post(_ => action(), null);
                }
            } else {
                action();
            }
        }
    }
}
