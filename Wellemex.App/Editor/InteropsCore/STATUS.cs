/*
 * Outcome in status replies, where jobs treat only OK as success. ERROR is 0 and OK is 1.
 */
namespace Wellemex.App.Editor.InteropsCore
{
    public enum STATUS
    {
        ERROR, OK
    }
}
