/*
 * Builds a row of buttons, one for each non-null CommandItem, inside the PART_Grid of the
 * control's template. Setting Commands calls CommandsChanged, which clears the grid, adds one
 * Auto-width column per item and places a button in each column in sequence order. OnApplyTemplate
 * calls the same callback again, so a value set before the grid exists is built once it is found.
 * Each button shows the item's Image, uses its Description as a tooltip and runs its Action on
 * click.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Wellemex.Cad.Wpf.Controls
{
    [TemplatePart(Name = "PART_Grid", Type = typeof(Grid))]
    public class CadToolBar : Control
    {
        static CadToolBar()
        {
            CommandsProperty =
                DependencyProperty.Register("Commands", typeof(IEnumerable<CommandItem>), typeof(CadToolBar),
                    new PropertyMetadata(null, CommandsChanged));

            // The default template, and with it PART_Grid, comes from the style keyed by
            // CadToolBar's own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CadToolBar),
                new FrameworkPropertyMetadata(typeof(CadToolBar)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without PART_Grid leaves grid null, and CommandsChanged then returns
            // before building anything.
            grid = (Grid)GetTemplateChild("PART_Grid");
            // Commands set before the template was applied were only stored; they are built here.
            CommandsChanged(this, new DependencyPropertyChangedEventArgs(CommandsProperty, null, Commands));
        }

        public IEnumerable<CommandItem> Commands
        {
            get
            {
                return (IEnumerable<CommandItem>) GetValue(CommandsProperty);
            }
            set
            {
                SetValue(CommandsProperty, value);
            }
        }

        private void SetGridColumns(int count)
        {
            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < count; i++)
            {
                // Auto width sizes each column to the button it holds.
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Auto)
                });
            }
        }

        private void SetGridChildren(IEnumerable<CommandItem> commands)
        {
            int col = 0;
            // col advances only for non-null items, so Commands of [A, null, B] puts A in column 0
            // and B in column 1, leaving the third column counted by SetGridColumns empty.
            foreach (CommandItem command in commands)
            {
                if (command == null)
                {
                    continue;
                }

                UIElement button = MapCommandItemToButton(command);
                Grid.SetColumn(button, col++);
                grid.Children.Add(button);
            }
        }

        private UIElement MapCommandItemToButton(CommandItem command)
        {
            if (command == null)
            {
                return null;
            }

            // A missing ButtonContainerStyle key in the application resources yields a null Style,
            // and the button keeps its default look.
            Button button = new Button()
            {
                Style = (Style) Application.Current.Resources["ButtonContainerStyle"],
                Content = command.Image,
                ToolTip = command.Description
            };

            // The lambda captures this item, so each button runs its own item's Action; that
            // Action must be non-null by the time the button is clicked.
            button.Click += (s, e) =>
            {
                command.Action();
            };

            return button;
        }

        /// <summary>
        /// Before the template is applied, grid is null and the value is only stored, to be built
        /// by OnApplyTemplate. Children are always cleared, but columns are rebuilt only for a
        /// non-null sequence.
        /// </summary>
        private static void CommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CadToolBar control = (CadToolBar) d;

            if (control.grid == null)
            {
                return;
            }

            control.grid.Children.Clear();
            IEnumerable<CommandItem> commands = e.NewValue as IEnumerable<CommandItem>;
            if (commands == null)
            {
                return;
            }

            // Count() here and the foreach in SetGridChildren enumerate the sequence twice, so a
            // lazily produced sequence must yield the same items both times.
            control.SetGridColumns(commands.Count());
            control.SetGridChildren(commands);
        }

        private Grid grid;
        public static readonly DependencyProperty CommandsProperty;
    }
}
