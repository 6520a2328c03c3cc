/*
 * Callback signature reporting a text style added or deleted, with its index.
 */
using System;

namespace Wellemex.Cad
{
    public  delegate void CADTextStyleCollectionChangedEventHandler(CAD_TEXT_STYLES_COLLECTION_CHANGE change, Int32 index, CadTextStyle style);
}
