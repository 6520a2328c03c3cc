/*
 * Shows a popup context menu built from a tree of CommandItem objects and opened or closed through
 * the OpenMenu flag. Setting OpenMenu sets IsOpen on both PART_Popup and the PART_MenuContent
 * ContextMenu, and the ContextMenu's Closed event writes false back to OpenMenu so the flag and
 * the menu stay in step. Setting Commands clears the ContextMenu and calls SetCommands, which
 * walks the items recursively: separators become Separator elements, items with children become
 * submenus, and leaf items get a click handler that runs their Action and closes the popup.
 * OnApplyTemplate looks up the three parts and replays Commands, because earlier changes found no
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Wellemex.Cad.Wpf.Controls
{
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_DummyTextBox", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_MenuContent", Type = typeof(ContextMenu))]
    public class WellemexContextMenu : Control
    {
        public Boolean OpenMenu
        {
            get { return (Boolean) this.GetValue(OpenMenuProperty); }
            set { this.SetValue(OpenMenuProperty, value); }
        }
        public IEnumerable Commands
        {
            get { return (IEnumerable) this.GetValue(CommandsProperty); }
            set { this.SetValue(CommandsProperty, value); }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            menu = (Popup) GetTemplateChild("PART_Popup");
            commandsPanel = (ContextMenu) GetTemplateChild("PART_MenuContent");
            // Only this TextBlock's Foreground is used: SetCommands copies it onto each MenuItem,
            // carrying the template's text colour into the menu.
            dummyTextBlock = (TextBlock) GetTemplateChild("PART_DummyTextBox");

            // Removing before adding leaves exactly one Closed subscription even when the template
            // is applied more than once; PART_MenuContent must exist, as it is used without a null
            // check.
            commandsPanel.Closed -= MenuOnClosed;
            commandsPanel.Closed += MenuOnClosed;
            // Commands set before the template was applied were only stored; they are built here.
            CommandsChanged(this, new DependencyPropertyChangedEventArgs(CommandsProperty, null, Commands));
        }

        private void MenuOnClosed(object sender, EventArgs e)
        {
            // Setting the flag runs OpenMenuChanged, which also closes the popup, and a two-way
            // binding on OpenMenu sees the menu as closed.
            OpenMenu = false;
        }

        static WellemexContextMenu()
        {
            OpenMenuProperty = DependencyProperty.Register("OpenMenu", typeof(Boolean), typeof(WellemexContextMenu),
                new PropertyMetadata(false, OpenMenuChanged));
            CommandsProperty = DependencyProperty.Register("Commands", typeof(IEnumerable), typeof(WellemexContextMenu),
                new PropertyMetadata(null, CommandsChanged));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(WellemexContextMenu),
                new FrameworkPropertyMetadata(typeof(WellemexContextMenu)));
        }

        private static void OpenMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WellemexContextMenu control = (WellemexContextMenu) d;

            // Before the template is applied the flag is only stored; OnApplyTemplate replays
            // Commands but not OpenMenu.
            if (control.menu == null)
            {
                return;
            }

            control.menu.IsOpen = (bool) e.NewValue;
            control.commandsPanel.IsOpen = (bool) e.NewValue;
        }

        /// <summary>
        /// Items are rebuilt from scratch on every change and when the template is applied. A
        /// null value, or one that is not IEnumerable&lt;CommandItem&gt;, leaves the menu empty.
        /// </summary>
        private static void CommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WellemexContextMenu control = (WellemexContextMenu) d;

            if (control.commandsPanel == null)
            {
                return;
            }

            control.commandsPanel.Items.Clear();

            IEnumerable<CommandItem> newCommands = e.NewValue as IEnumerable<CommandItem>;
            if (newCommands == null)
            {
                return;
            }

            // The brushes are read from application resources on each rebuild; a missing key gives
            // a null brush.
            control.commandsPanel.Background =
                (System.Windows.Media.Brush) Application.Current.Resources["WindowBackgroundBrush"];
            control.commandsPanel.BorderBrush =
                (System.Windows.Media.Brush) Application.Current.Resources["AccentColorBrush"];

            control.SetCommands(newCommands);
        }

        /// <summary>
        /// A fresh presenter is made for each item, because a WPF element can have only one parent.
        /// </summary>
        private ContentPresenter Icon(CommandItem item)
        {
            return new ContentPresenter()
            {
                Content = item.Image
            };
        }

        /// <summary>
        /// A null parent sends items to the top-level ContextMenu; recursive calls pass the
        /// MenuItem that becomes the submenu.
        /// </summary>
        private void SetCommands(IEnumerable<CommandItem> commands, MenuItem parent = null)
        {
            foreach (CommandItem item in commands)
            {
                ContentPresenter content = new ContentPresenter()
                {
                    Content = item.Description
                };

                // A Separator is created for every item but added only when the item is a
                // separator.
                Separator sep = new Separator();

                if (item.IsSeparator)
                {
                    if (parent == null)
                    {
                        commandsPanel.Items.Add(sep);
                    }
                    else
                    {
                        parent.Items.Add(sep);
                    }
                }
                else
                {
                    MenuItem mitem = new MenuItem()
                    {
                        Icon = Icon(item),
                        Header = content,
                        Foreground = dummyTextBlock.Foreground
                    };

                    if (parent == null)
                    {
                        commandsPanel.Items.Add(mitem);
                    }
                    else
                    {
                        parent.Items.Add(mitem);
                    }

                    // An item with two children becomes a MenuItem holding two MenuItems;
                    // recursion follows CommandItems with no depth limit, so the tree must not
                    // contain a cycle.
                    if (item.CommandItems != null && item.CommandItems.Any())
                    {
                        SetCommands(item.CommandItems, mitem);
                        continue;
                    }

                    // foreach gives each iteration its own item variable, so each handler runs its
                    // own Action; Handled stops the click from bubbling up to parent MenuItems.
                    mitem.Click += (s, e) =>
                    {
                        item.Action.Invoke();
                        menu.IsOpen = false;
                        e.Handled = true;
                    };
                }
            }
        }


        /// <summary>
        /// menu doubles as the sign that the template has been applied; OpenMenuChanged does
        /// nothing while it is null.
        /// </summary>
        private Popup menu;
        private ContextMenu commandsPanel;
        private TextBlock dummyTextBlock;
        public static readonly DependencyProperty OpenMenuProperty;
        public static readonly DependencyProperty CommandsProperty;
    }
}
