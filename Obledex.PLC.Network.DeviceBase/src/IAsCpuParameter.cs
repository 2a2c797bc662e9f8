/*
 * Declares AS CPU parameter listing, plus writing by address rather than by area code.
 */
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.DeviceBase;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IAsCpuParameter
    {
        List<ParameterInfo> GetCpuParameterInfoList();

        /// <summary>
        /// confirmLoadParam is a caller-supplied predicate over IDdfParameterValue, passed along
        /// with the address and data.
        /// </summary>
        bool SetCpuParameterByAddress(string address, string data, System.Func<IDdfParameterValue, bool> confirmLoadParam);
    }
}
