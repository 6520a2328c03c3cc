/*
 * Callback signature carrying the new state when a CAD command changes state.
 */
namespace Wellemex.Cad
{
    public delegate void CADCommandStateChangedEventHandler(CAD_COMMAND_STATE commandState);
}
