namespace Wellemex.App.Editor
{
    /// <summary>
    /// A node together with its position in the model, as the history records it.
    /// </summary>
    public class IndexedNode
    {
        public INativeNode Node { get; }
        public int Index { get; }

        public IndexedNode(INativeNode node, int index)
        {
            Node = node;
            Index = index;
        }
    }
}
