using System;

namespace Wellemex.Cad {
    public class CadCommandLineLogEntry {
        /// <summary>
        /// Time the log message was sent.
        /// </summary>
        public DateTime TimeStamp { get; private set; }
        /// <summary>
        /// Message the command line sent.
        /// </summary>
        public string Message { get; private set; }

        public CadCommandLineLogEntry(string msg) {
            // Local time at construction. CadCommandLine builds the entry inside the posted
            // action, so this is when it ran, not when the control emitted the text.
            this.TimeStamp = DateTime.Now;
            this.Message = msg;
        }
    }
}
