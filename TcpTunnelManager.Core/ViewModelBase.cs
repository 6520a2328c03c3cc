using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TcpTunnelManager.Core
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged when Set stores a new value.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(T value, ref T field, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            return true;
        }
    }
}
