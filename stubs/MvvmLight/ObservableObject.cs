// Stand-in for GalaSoft MvvmLight (not available here): only the members AlsaRix uses
// (LoginViewModel: Set(string, ref T, T)); plain .NET, no WPF, so it also runs under Mono.
using System.Collections.Generic;
using System.ComponentModel;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Stores newValue in field and raises PropertyChanged, unless the value is unchanged.</summary>
        protected bool Set<T>(string propertyName, ref T field, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;
            field = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
