/*
 * Logger whose Log does nothing, so every entry is discarded.
 */
namespace Wellemex.App.Editor.InteropsCore
{
    public class NullLogger : ILogger
    {
        public void Log(LOG_LEVEL level, string message)
        {
        }
    }
}
