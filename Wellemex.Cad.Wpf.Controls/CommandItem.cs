using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace Wellemex.Cad.Wpf.Controls
{
    public class CommandItem
    {
        public CommandItem()
        {
        }

        /// <summary>
        /// This is a shallow copy: Image, Description, Action and the CommandItems sequence are
        /// shared with other. other must not be null.
        /// </summary>
        public CommandItem(CommandItem other)
        {
            IsSeparator = other.IsSeparator;
            IsRepeatable = other.IsRepeatable;
            Image = other.Image;
            Description = other.Description;
            Action = other.Action;
            CommandItems = other.CommandItems;
        }

        public bool IsSeparator { get; set; }
        public bool IsRepeatable { get; set; }

        public Object Image { get; set; }
        public Object Description { get; set; }

        public Action Action { get; set; }

        /// <summary>
        /// A non-empty sequence turns the item into a submenu in WellemexContextMenu, which then
        /// ignores its Action.
        /// </summary>
        public IEnumerable<CommandItem> CommandItems { get; set; }
    }
}
