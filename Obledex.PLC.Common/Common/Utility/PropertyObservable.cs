using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Base of objects that tell bound views when one of their properties changes.
    /// </summary>
    public abstract class PropertyObservable : INotifyPropertyChanged
    {
        /// <summary>
        /// False while a batch of changes runs whose notifications are not wanted.
        /// </summary>
        public static bool IsEnableNotify { get; set; } = true;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (!IsEnableNotify)
            {
                return;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
