using System.Collections.Generic;
using System.Collections.Specialized;

namespace Wellemex.Cad
{
    /// <summary>
    /// Observable list of the messages the command line received, oldest first.
    /// </summary>
    public interface ICadCommandLineLog : IList<CadCommandLineLogEntry>, INotifyCollectionChanged
    {
    }
}
