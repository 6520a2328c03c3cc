/*
 * Stages and kinds of entity edit, including markers for block start and block end.
 */
namespace Wellemex.Cad
{
    public enum CAD_EDITION_STATE
    {
        Started, Finished, Delete, Modify, Confirm, Add, Cancelled, BlockStart, BlockEnd
    }
}
