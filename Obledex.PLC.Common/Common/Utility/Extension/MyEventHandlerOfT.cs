using System;
using System.Collections.Generic;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// A notification with an argument: observers subscribe a handler under a key (themselves or a
    /// name); Invoke calls them in order, except while this handler or GlobalMyEventHandlerNotify
    /// is suspended.
    /// </summary>
    public class MyEventHandler<T>
    {
        private readonly List<KeyValuePair<object, Action<T>>> _handlers = new List<KeyValuePair<object, Action<T>>>();

        private int _suspendCount;

        protected bool IsSelfSuspended => _suspendCount > 0;

        protected virtual bool IsSuspended => IsSelfSuspended || GlobalMyEventHandlerNotify.IsSuspended;

        public void SuspendNotify()
        {
            _suspendCount++;
        }

        public void ResumeNotify()
        {
            if (_suspendCount > 0)
            {
                _suspendCount--;
            }
        }

        public bool Subscribe(object observer, Action<T> handler)
        {
            if (_handlers.Exists(x => Equals(x.Key, observer) && x.Value == handler))
            {
                return false;
            }
            _handlers.Add(new KeyValuePair<object, Action<T>>(observer, handler));
            return true;
        }

        public void Unsubscribe(object observer, Action<T> handler = null)
        {
            _handlers.RemoveAll(x => Equals(x.Key, observer) && (handler == null || x.Value == handler));
        }

        public void Invoke(T args)
        {
            if (IsSuspended)
            {
                return;
            }
            foreach (var handler in _handlers.ToArray())
            {
                handler.Value(args);
            }
        }
    }
}
