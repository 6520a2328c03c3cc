/*
 * Callback signature for a click on a canvas, with its click arguments.
 */
namespace Wellemex.Cad
{
    public delegate void CadClickEventHandler(ICadCanvas sender, CadClickArgs args);
}
