/*
 * Declares CPU parameter access keyed by area code: list all entries, fetch one entry, or write
 * string data and get a bool back.
 */
using Obledex.PLC.Common.Communication.Protocol.AH;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IAhCpuParameter
    {
        List<ParameterInfo> GetCpuParameterInfoList();
        ParameterInfo GetCpuParameterInfo(string areaCode);
        bool SetCpuParameterByAreaCode(string areaCode, string data);

        /// <summary>
        /// Returns the AS protocol's ParameterInfo type, not the AH one brought in by the using
        /// directive.
        /// </summary>
        List<Common.Communication.Protocol.AS.ParameterInfo> GetAsCpuParameterInfoList();
    }
}
