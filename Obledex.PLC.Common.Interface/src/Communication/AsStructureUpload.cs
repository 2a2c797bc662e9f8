/*
 * Counterpart of the Ah upload structure built on the As base type. The constructor forwards the
 * same seven identity and parameter arguments to the base. It then stores the parameter
 * read/write, data exchange and DDF parameter value sequences as settable properties.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;

namespace Obledex.PLC.Common.Interface.Communication
{
    public class AsStructureUpload : AsStructureGetDeviceDataAndCheck
    {
        public AsStructureUpload(string cpuCode, string productInfoName,
            string currentDdfVersion, string configuredCpuLabelName, int plcLabelParamN, IParameterInfo param,
            IDdfParameterValue valueParam, IEnumerable<IParamRW> paramRWList,
            IEnumerable<IDataExchange> dataExchangeList,
            IEnumerable<IDdfParameterValue> ddfParameterValueList) : base(cpuCode, productInfoName,
            currentDdfVersion, configuredCpuLabelName, plcLabelParamN, param, valueParam)
        {
            // Each sequence keeps the caller's reference, so a null or lazily built argument is
            // kept as it is.
            ParamRWList = paramRWList;
            DataExchangeList = dataExchangeList;
            DdfParameterValueList = ddfParameterValueList;
        }

        public IEnumerable<IParamRW> ParamRWList { get; set; }
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }

        public IEnumerable<IDdfParameterValue> DdfParameterValueList { get; set; }
    }
}
