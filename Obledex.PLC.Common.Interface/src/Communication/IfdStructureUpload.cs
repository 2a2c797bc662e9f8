/*
 * Groups the data for an upload without a base type. The constructor builds an
 * IfdStructureIsDeviceMatch from the CPU code and product name. It keeps the DDF parameter value,
 * parameter read/write and data exchange sequences as passed.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;

namespace Obledex.PLC.Common.Interface.Communication
{
    public class IfdStructureUpload
    {
        public IfdStructureUpload(string cpuCode, string productInfoName,
            IEnumerable<IDdfParameterValue> ddfParameterValueList, IEnumerable<IParamRW> paramRWList,
            IEnumerable<IDataExchange> dataExchangeList)
        {
            // A new match object is created on each construction, so replacing the property later
            // does not touch the stored lists.
            IfdStructureIsDeviceMatch = new IfdStructureIsDeviceMatch(cpuCode, productInfoName);
            DdfParameterValueList = ddfParameterValueList;
            ParamRWList = paramRWList;
            DataExchangeList = dataExchangeList;
        }

        public IEnumerable<IDdfParameterValue> DdfParameterValueList { get; set; }
        public IEnumerable<IParamRW> ParamRWList { get; set; }
        public IfdStructureIsDeviceMatch IfdStructureIsDeviceMatch { get; set; }
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }
    }
}
