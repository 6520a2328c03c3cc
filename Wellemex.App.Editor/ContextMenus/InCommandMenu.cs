/*
 * Builds the menu shown while an interactive CAD command runs. It starts with Enter and Escape
 * items and a separator. It then adds one item per option string reported by listaOpciones, and
 * each item feeds its string back through introPulsado.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Wellemex.Cad.Wpf.Controls;
using Wellemex.Cad;
using System.Windows.Controls;
using Wellemex.App.Translations;
using Wellemex.Cad.Events;

namespace Wellemex.App.Editor.ContextMenus
{
    public class InCommandMenu : ICanvasInteractionMenuBuilder
    {
        public IEnumerable<CommandItem> BuildMenu(CanvasInteractionArgs args)
        {
            var items = new List<CommandItem>()
            {
                new CommandItem()
                {
                    // Enter sends an empty string through introPulsado, whereas each option item
                    // sends its own text.
                    Action = () => args.Canvas.CADControl.introPulsado(""),
                    Description = TranslationSource.Instance[nameof(TranslationResources.Enter)]
                },
                new CommandItem()
                {
                    Action = () => args.Canvas.CADControl.cancelaComando(),
                    Description = TranslationSource.Instance[nameof(TranslationResources.Escape)]
                },
                Separator.Get()
            };
            var options = args.Canvas.CADControl.listaOpciones();
            if (options.Any())
            {
                foreach (var option in options)
                {
                    items.Add(CadOptionToCommandItem(args.Canvas, option));
                }
                // The closing separator is added only when options exist: with options "A" and "B"
                // the menu has six entries, and with none it has just three.
                items.Add(Separator.Get());
            }
            return items;
        }

        /// <summary>
        /// The option text is used as the description exactly as given, untranslated, unlike the
        /// Enter and Escape labels.
        /// </summary>
        CommandItem CadOptionToCommandItem(ICadCanvas Canvas, string option)
        {
            return new CommandItem()
            {
                Action = () => Canvas.CADControl.introPulsado(option),
                Description = option
            };
        }
    }
}
