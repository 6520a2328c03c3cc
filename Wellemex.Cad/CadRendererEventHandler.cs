/*
 * Callback signature used for the canvas's render start and render end events.
 */
using System;

namespace Wellemex.Cad
{
    public delegate void CadRendererEventHandler(ICadCanvas sender, EventArgs args);
}
