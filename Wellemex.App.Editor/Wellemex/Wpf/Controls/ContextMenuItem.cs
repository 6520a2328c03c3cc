using System;

namespace Wellemex.Wpf.Controls
{
    /// <summary>
    /// One entry of a RadialContextMenu: an icon (any content), its description and what it does.
    /// </summary>
    public class ContextMenuItem
    {
        public object Icon { get; set; }
        public string Description { get; set; }
        public Action Action { get; set; }
    }
}
