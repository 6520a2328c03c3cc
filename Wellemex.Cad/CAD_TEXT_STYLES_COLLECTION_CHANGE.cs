/*
 * Kinds of change to a text style collection: added or deleted.
 */
namespace Wellemex.Cad
{
    public enum CAD_TEXT_STYLES_COLLECTION_CHANGE
    {
        Added, Deleted
    }
}
