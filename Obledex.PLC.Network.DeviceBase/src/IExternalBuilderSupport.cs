/*
 * Two Builder arrays: those supported and those currently supported.
 */
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IExternalBuilderSupport
    {
        Builder[] SupportBuilder { get; }
        Builder[] CurrentSupportBuilder { get; }
    }
}
