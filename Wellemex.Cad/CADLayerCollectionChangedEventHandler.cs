/*
 * Callback signature reporting a layer added to or deleted from a collection, with its index.
 */
namespace Wellemex.Cad
{
    public delegate void CADLayerCollectionChangedEventHandler(CAD_LAYER_COLLECTION_CHANGE change, int index, CADLayer layer);
}
