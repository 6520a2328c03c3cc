/*
 * Callback signature for a completed render, passing the drawing control and display wrappers.
 */
using WraperCAD;
using WraperVisor;

namespace Wellemex.Cad
{
    public delegate void RenderCompletedEventHandler(WrapDibujoCAD CADControl, WrapVisor CADDisplay);
}
