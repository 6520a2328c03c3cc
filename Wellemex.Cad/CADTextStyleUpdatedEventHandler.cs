/*
 * Callback signature that passes the CadTextStyle whose settings changed.
 */
namespace Wellemex.Cad
{
    public delegate void CADTextStyleUpdatedEventHandler(CadTextStyle style);
}
