/*
 * Declares a node that can return another node through Clone.
 */
namespace Wellemex.App.Editor
{
    public interface INativeNode
    {
        INativeNode Clone();
    }
}
