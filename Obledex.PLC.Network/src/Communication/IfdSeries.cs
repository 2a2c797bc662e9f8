using System;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Communication.AsSeries;

namespace Obledex.PLC.Communication.IfdSeries
{
    /// <summary>
    /// Communication with an IFD gateway node. The gateway keeps its hardware configuration as one AS
    /// CPU slot (AsSeriesInfo: CPU parameters and data exchange table), so the transfer goes through
    /// the AS series requests; the gateway has no label, so its product name stands for it.
    /// </summary>
    public class IfdSeries
    {
        private readonly AsSeriesBusinessLogic _asSeries;

        public IfdSeries(IConnector connector)
        {
            _asSeries = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, connector);
        }

        public bool Download(short slaveId, IfdStructureIsDeviceMatch isDeviceMatch, AsSeriesInfo downloadInfo, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var asStructure = new AsStructureGetDeviceDataAndCheck(isDeviceMatch.CpuCode, isDeviceMatch.ProductInfoName,
                null, isDeviceMatch.ProductInfoName, 0, null, null);
            if (!_asSeries.CheckMachineCode(slaveId, asStructure))
            {
                return false;
            }
            return _asSeries.HwDownload(slaveId, asStructure, downloadInfo, new ReferenceInt(), progressNotify, isTaskCanceled);
        }

        public bool Upload(short slaveId, IfdStructureUpload uploadStructure, Action<int> progressNotify, out AsSeriesInfo uploadInfo, ReferenceBool isTaskCanceled)
        {
            var match = uploadStructure.IfdStructureIsDeviceMatch;
            var asStructure = new AsStructureUpload(match.CpuCode, match.ProductInfoName, null, match.ProductInfoName, 0, null, null,
                uploadStructure.ParamRWList, uploadStructure.DataExchangeList, uploadStructure.DdfParameterValueList);
            return _asSeries.Upload(slaveId, asStructure, progressNotify, out uploadInfo, isTaskCanceled, false);
        }

        public string GetLastErrorMessage()
        {
            return _asSeries.LastErrorMessage;
        }
    }
}
