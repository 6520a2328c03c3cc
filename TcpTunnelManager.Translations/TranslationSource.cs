/*
 * Serves localized strings through one shared instance: the indexer reads a key's resource in the
 * chosen culture, and changing CurrentCulture raises PropertyChanged so bound lookups refresh.
 */
using System.ComponentModel;
using System.Text;
using System.Globalization;
using System.Resources;

namespace TcpTunnelManager.Translations {
    public class TranslationSource : INotifyPropertyChanged {
        private static readonly TranslationSource _instance = new TranslationSource();
        public static TranslationSource Instance {
            get { return _instance; }
        }

        public string this[string key] {
            get {
                // While currentCulture is still null, ResourceManager uses the thread's current UI
                // culture.
                return resourceManager.GetString(key, currentCulture);
            }
        }

        private readonly ResourceManager resourceManager
            = Properties.Resources.ResourceManager;

        private CultureInfo currentCulture = null;

        public CultureInfo CurrentCulture {
            get { return this.currentCulture; }
            set {
                // Reassigning the same culture raises no event, so nothing refreshes.
                if (this.currentCulture != value) {
                    this.currentCulture = value;
                    var handler = this.PropertyChanged;
                    if (handler != null) {
                        // An empty property name marks every property, the indexer included, as
                        // changed.
                        handler(this, new PropertyChangedEventArgs(string.Empty));
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
