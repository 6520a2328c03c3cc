using System.Collections.ObjectModel;

namespace Wellemex.Cad {
    /// <summary>
    /// CAD command line input log. It's the exact same as an ObservableCollection.
    /// </summary>
    public class CadCommandLineLog : ObservableCollection<CadCommandLineLogEntry>, ICadCommandLineLog {
    
    }
}
