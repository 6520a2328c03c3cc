/*
 * Hands out a new separator CommandItem on each call, for splitting menu entries into groups.
 */
using Wellemex.Cad.Wpf.Controls;

namespace Wellemex.App.Editor.ContextMenus
{
    public static class Separator
    {
        public static CommandItem Get()
        {
            return new CommandItem { IsSeparator = true };
        }
    }
}
