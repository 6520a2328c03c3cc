/*
 * Callback signature for entity edits: handlers can veto an edit through changeIsValid, which is
 * passed by reference.
 */
using System;

namespace Wellemex.Cad
{
    public delegate void CADEntityEditionEventHandler(Int64 handler, CAD_EDITION_STATE editionState, int index, double x, double y, double z, ref bool changeIsValid);
}
