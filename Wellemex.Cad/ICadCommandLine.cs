using System;

namespace Wellemex.Cad
{
    /// <summary>
    /// Define el acceso a la linde comandos y define algunas propiedades suministradas por esta
    /// </summary>
	public interface ICadCommandLine
	{
        ICadCommandLineLog Log { get; }

        event CadMessageReceivedEventHandler CadMessageReceivedEvent;

        Boolean AwaitsCoordinates { get; }

        Boolean AwaitsValue { get; }

        Boolean RequiresInput { get; }

        /// <summary>
        /// Sends text to the command line, which may be awaiting coordinates or a value.
        /// </summary>
        void Send(string message);
	}
}
