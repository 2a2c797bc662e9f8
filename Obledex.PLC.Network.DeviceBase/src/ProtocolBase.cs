/*
 * Abstract base with a protected constructor, holding only a settable Guid Id for derived protocol
 * classes.
 */
using Obledex.PLC.Common.Utility;
using System;

namespace Obledex.PLC.Network.DeviceBase
{
    public abstract class ProtocolBase : PropertyObservable
    {
        public Guid Id { get; set; }

        protected ProtocolBase()
        {
        }
    }
}
