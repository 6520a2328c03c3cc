/*
 * Contract for log sinks; console, file and no-op loggers implement it here.
 */
namespace Wellemex.App.Editor.InteropsCore
{
    public interface ILogger
    {
        void Log(LOG_LEVEL level, string message);
    }
}
