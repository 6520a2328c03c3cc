/*
 * Declares a call that opens tooltip content at the mouse, given a cursor radius.
 */
namespace Wellemex.App.Editor.Contracts
{
    public interface IDynamicTooltipService
    {
        void OpenAtCurrentMousePosition(object content, double cursorRadius);
    }
}
