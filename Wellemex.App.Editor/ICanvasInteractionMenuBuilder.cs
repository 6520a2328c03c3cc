/*
 * Builds the ordered command items a canvas context menu shows for one interaction.
 */
using Wellemex.Cad.Wpf.Controls;
using System.Collections.Generic;

namespace Wellemex.App.Editor
{
    public interface ICanvasInteractionMenuBuilder
    {
        IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args);
    }
}
