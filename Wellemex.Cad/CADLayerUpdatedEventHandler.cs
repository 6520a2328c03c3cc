/*
 * Callback signature that passes the CADLayer whose settings were updated.
 */
namespace Wellemex.Cad
{
    public delegate void CADLayerUpdatedEventHandler(CADLayer layer);
}
