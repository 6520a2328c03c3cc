/*
 * Severity levels: lower numbers are more severe, and ServerLog filters by comparing them
 * numerically.
 */
namespace Wellemex.App.Editor.InteropsCore
{
    public enum LOG_LEVEL
    {
        ERROR = 0,
        WARNING = 1,
        TRACE = 2
    }
}
