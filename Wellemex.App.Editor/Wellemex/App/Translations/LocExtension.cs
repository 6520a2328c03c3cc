using System.Windows.Data;

namespace Wellemex.App.Translations
{
    /// <summary>
    /// One-way binding to the text of a key, updated when the language changes.
    /// </summary>
    public class LocExtension : Binding
    {
        public LocExtension(string key) : base("[" + key + "]")
        {
            Mode = BindingMode.OneWay;
            Source = TranslationSource.Instance;
        }
    }
}
