using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace lordanex.Models
{
    /// <summary>
    /// Base of the notifying models: SetProperty stores the value and raises PropertyChanged only
    /// when it changed.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            backingStore = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
