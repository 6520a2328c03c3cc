using Wellemex.App.Editor.Contracts;

namespace Wellemex.App.Editor.Services
{
    /// <summary>
    /// Where LogService keeps each message it logs.
    /// </summary>
    internal interface ILogStore
    {
        void Write(LogMessage message);
    }
}
