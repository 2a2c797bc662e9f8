/*
 * Bundles the inputs for an upload. The constructor passes the CPU code, product name, DDF
 * version, configured label name, label parameter number and the parameter and value pair to the
 * base type. It then keeps three sequences, for parameter read/write entries, data exchange
 * entries and DDF parameter values, as settable properties.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.Communication
{
    public class AhStructureUpload : AhStructureGetDeviceDataAndCheck
    {
        public AhStructureUpload(string cpuCode, string productInfoName,
            string currentDdfVersion, string configuredCpuLabelName, int plcLabelParamN, IParameterInfo param,
            IDdfParameterValue valueParam,
            IEnumerable<IParamRW> paramRWList, IEnumerable<IDataExchange> dataExchangeList,
            IEnumerable<IDdfParameterValue> ddfParameterValueList) : base(cpuCode, productInfoName,
            currentDdfVersion, configuredCpuLabelName, plcLabelParamN, param, valueParam)
        {
            // The sequences are stored by reference, not copied. A null argument gives a null
            // property, and later changes to the caller's collection show through here.
            ParamRWList = paramRWList;
            DataExchangeList = dataExchangeList;
            DdfParameterValueList = ddfParameterValueList;
        }

        public IEnumerable<IParamRW> ParamRWList { get; set; }
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }
        public IEnumerable<IDdfParameterValue> DdfParameterValueList { get; set; }
    }
}
