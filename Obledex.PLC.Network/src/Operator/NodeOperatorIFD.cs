/*
 * Runs hardware-configuration download and upload for an IFD node through IHwCommunication, which
 * GetHwCommunication returns as this same object. Each transfer reads the slave ID from
 * ConnectorSetting, creates a new IfdSeries on the current connector, and builds a device-match
 * structure from the main module's field-bus hardware configuration. Download sends an
 * AsSeriesInfo payload. Upload hands back a deferred callback that, when invoked, clears and
 * rebuilds the modules and writes the uploaded CPU parameters and data-exchange table into the
 * project. Scan is not supported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Communication.AsSeries;
using Obledex.PLC.Communication.IfdSeries;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Operator {
    public class NodeOperatorIFD : NodeOperator, IHwCommunication
    {
        private readonly NodeInfo_IFD _nodeInfo;


        public NodeOperatorIFD(NodeInfoShell nodeInfo, Func<string, string, bool> askYesNoQuestion) : base(nodeInfo, askYesNoQuestion)
        {
            // The as cast leaves _nodeInfo null when the shell is not a NodeInfo_IFD, while the
            // base class still receives the shell.
            _nodeInfo = nodeInfo as NodeInfo_IFD;
        }

        internal NodeOperatorIFD(NodeInfo_IFD nodeInfo, Func<string, string, bool> askYesNoQuestion) : base(nodeInfo, askYesNoQuestion)
        {
            _nodeInfo = nodeInfo;
        }

        public IfdStructureUpload GetIfdStructureUpload(ModuleBase moduleBase)
        {
            // Holds the CPU machine code, product name, current DDF parameter values, parameter
            // read/write list and data-exchange list, and is passed to IfdSeries.Upload.
            return new IfdStructureUpload(
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList,
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamRWList,
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.DataExchangeList
                );
        }

        public IfdStructureIsDeviceMatch GetIfdStructureIsDeviceMatch(ModuleBase moduleBase)
        {
            // Holds only the CPU machine code and product name, and is passed to
            // IfdSeries.Download for the match check.
            return new IfdStructureIsDeviceMatch(
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);
        }


        public AsSeriesInfo IfdPacketHWCONFIGDownload()
        {
            return _nodeInfo.IfdPacketHWCONFIGDownload();
        }

        public IfdSeries GetIfdSeriesBusinessLogic()
        {
            // A new instance is made on every call, so each transfer uses the connector that
            // ConnectorSetting gives at that moment.
            return new IfdSeries(ConnectorSetting.GetConnector());
        }

        public IHwCommunication GetHwCommunication()
        {
            return this;
        }
        #region IHwCommunication
        MyResult IHwCommunication.Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled,
            bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload)
        {            
            short slaveId = (short)ConnectorSetting.SlaveID;
            IfdSeries ifdSeries = GetIfdSeriesBusinessLogic();

            var moduleBase = GetMainModuleBase();
            var infoIsDeviceMatch = GetIfdStructureIsDeviceMatch(moduleBase);
            // If downloadData is not an AsSeriesInfo, the as cast gives null, and that null is
            // passed on unchanged.
            AsSeriesInfo downloadInfo = downloadData as AsSeriesInfo;
            if (
                !ifdSeries.Download(slaveId, infoIsDeviceMatch,
                    downloadInfo, progressNotify, isTaskCanceled))
            {
                // The error text is read from the same IfdSeries instance that failed.
                return MyResult.Failure(ifdSeries.GetLastErrorMessage());
            }
            // Progress is set to 100 only after a successful download.
            progressNotify(100);
            return MyResult.OK();
        }

        MyResult IHwCommunication.Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled,
            bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            // IFD nodes do not support scanning, so every call throws.
            throw new NotSupportedException();
        }
        /// <summary>
        /// 通讯層上傳後執行結果
        /// </summary>
        MyResult IHwCommunication.Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            // The out parameter must be assigned on every path, and it stays null when the upload
            // fails.
            implementResult = null;
            short slaveId = (short)ConnectorSetting.SlaveID;
            IfdSeries ifdSeries = GetIfdSeriesBusinessLogic();

            var mainModuleBase = GetMainModuleBase();
            IfdStructureUpload infoIsDeviceMatch = GetIfdStructureUpload(mainModuleBase);
            AsSeriesInfo asSeriesUploadInfo = null;

            bool result = ifdSeries.Upload(slaveId, infoIsDeviceMatch, progressNotify, out asSeriesUploadInfo, isTaskCanceled);

            if (!result)
            {
                return MyResult.Failure(ifdSeries.GetLastErrorMessage());
            }

            // Nothing in the project changes during the transfer itself. The changes wait in this
            // callback, which captures mainModuleBase and asSeriesUploadInfo and runs only when
            // the caller invokes it.
            implementResult = () =>
            {
                if (result == true)
                {
                    //這邊邏輯改成，scan 以及 upload 都需要把之前的 project clear 掉全部重掃描，
                    this.ClearAllModule(true);
                    //重新建構 BuildingBlock、MainModule、ExtensionModule、各自的硬體模組
                    base.GetBuildingBlockByModuleBase(mainModuleBase);

                    // The main module is read again after the rebuild instead of reusing
                    // mainModuleBase, so the parameters go to the module that exists after
                    // rebuilding.
                    ModuleBase moduleBase = GetMainModuleBase();
                    //用ParameterInfoList來初始化CPU's的Parameter
                    this.InitIfdCPUParameter(moduleBase, asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList);

                    // The uploaded data-exchange list replaces the rebuilt module's table.
                    moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(asSeriesUploadInfo.@CpuSlotInfo.DataExchangeList);

                }
                return true;
            };

            // Unlike Download, this path checks progressNotify for null.
            if (progressNotify != null)
            {
                progressNotify(100);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// For each uploaded parameter block, joins its data words as four hex digits each and
        /// writes the string at the block's begin address, also written in hex. For example,
        /// BeginAddr 16 with DataList [1, 255] becomes address "10" and value "000100FF".
        /// </summary>
        private void InitIfdCPUParameter(ModuleBase moduleBase, List<ParameterInfo> parameterInfoList)
        {
            foreach (var parameterInfo in parameterInfoList)
            {
                string value = string.Empty;

                //將CPU內的參數值寫進平台
                foreach (var data in parameterInfo.DataList)
                {
                    value += data.ToString("X4");
                }
                (moduleBase.FieldBus.HardwareConfiguration as Ifd8540).SetCpuParameterByAddress(parameterInfo.BeginAddr.ToString("X"), value.ToString(), null);
            }
        }
        #endregion
    }
}
