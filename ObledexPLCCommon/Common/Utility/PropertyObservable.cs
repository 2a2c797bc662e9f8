using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Base of objects that tell bound views when one of their properties changes.
    /// </summary>
    public abstract class PropertyObservable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
