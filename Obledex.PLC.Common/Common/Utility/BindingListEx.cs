using System;
using System.ComponentModel;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// A BindingList that tells FireBeforeRemove about an item before it is removed (ListChanged only
    /// reports its index afterwards).
    /// </summary>
    public class BindingListEx<T> : BindingList<T>
    {
        public event Action<T> FireBeforeRemove;

        protected override void RemoveItem(int index)
        {
            FireBeforeRemove?.Invoke(this[index]);
            base.RemoveItem(index);
        }
    }
}
