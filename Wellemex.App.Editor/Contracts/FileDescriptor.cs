/*
 * Pairs a description with extension text and formats them as one filter entry.
 */
namespace Wellemex.App.Editor.Contracts
{
    public class FileDescriptor
    {
        public string Description { get; set; }
        public string Extensions { get; set; }

        public override string ToString()
        {
            // Example: "Text" and ".txt" give "Text|*.txt".
            return Description + "|*" + Extensions;
        }
    }
}
