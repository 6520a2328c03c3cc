/*
 * States a CAD command reports: started, cancelled or finished.
 */
namespace Wellemex.Cad
{
    public enum CAD_COMMAND_STATE
    {
        Started, Cancelled, Finished
    }
}
