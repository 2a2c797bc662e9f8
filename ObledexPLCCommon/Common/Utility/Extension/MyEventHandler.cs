using System;
using System.Collections.Generic;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// A notification without arguments: observers subscribe a handler under a key (themselves or a
    /// name); Invoke calls them in order, except while GlobalMyEventHandlerNotify is suspended.
    /// </summary>
    public class MyEventHandler
    {
        private readonly List<KeyValuePair<object, Action>> _handlers = new List<KeyValuePair<object, Action>>();

        public bool Subscribe(object observer, Action handler)
        {
            if (_handlers.Exists(x => Equals(x.Key, observer) && x.Value == handler))
            {
                return false;
            }
            _handlers.Add(new KeyValuePair<object, Action>(observer, handler));
            return true;
        }

        public void Unsubscribe(object observer, Action handler = null)
        {
            _handlers.RemoveAll(x => Equals(x.Key, observer) && (handler == null || x.Value == handler));
        }

        public void Invoke()
        {
            if (GlobalMyEventHandlerNotify.IsSuspended)
            {
                return;
            }
            foreach (var handler in _handlers.ToArray())
            {
                handler.Value();
            }
        }
    }
}
