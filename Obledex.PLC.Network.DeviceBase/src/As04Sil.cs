/*
 * Holds an IO-Link master module's configuration: an IOLinkMaster sized by the IO-Link ports of
 * the current module mode, and a process-data device range. A PropertyChanged handler mirrors
 * changes to the master's input or output word length into DDF parameters 0 and 1 as hex strings.
 * Each constructor attaches that handler and Dispose detaches it. UpdateProcessDataAddress passes
 * the range's start values into the master once those values are known.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using static Obledex.PLC.Common.Utility.ExternalExecute;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    ///  AS04SIL
    /// </summary>
    public sealed class As04Sil : HardwareConfigurationImp, IIoLinkInfo, IDisposable
    {
        private static readonly ushort Input_Size_Parameter_No = 0;
        private static readonly ushort Output_Size_Parameter_No = 1;
        public As04Sil(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // PortCount is read here, after the base constructor has run, so it sees the mode
            // information set up by the base.
            IoLinkMaster = new IOLinkMaster((uint)PortCount);
            InitializeClassMembers();
        }

        public As04Sil(As04Sil as04Sil)
            : base(as04Sil)
        {
            // The copy gets its own master, built from the source's master, rather than sharing
            // it.
            IoLinkMaster = new IOLinkMaster(as04Sil.IoLinkMaster);
            InitializeClassMembers();
        }

        public IOLinkMaster IoLinkMaster { get; }

        public IEnumerable<IDeviceStatus> DeviceStatusList => GetModeInformation().DeviceStatusList;

        public int PortCount
        {
            get
            {
                // The result is zero when no mode entry matches _moduleMode or the matching entry
                // has no IO_Link_0 port. Otherwise it is the number of IO_Link_0 entries, so four
                // such ports give 4.
                if (DdfInfo.UserDefine.ModeList.Any(x => x.ModuleMode == _moduleMode))
                {
                    if (DdfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode).PhysicalPortList
                        .Any(x => x.Type == InterfaceType.IO_Link_0))
                        return DdfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode)
                            .PhysicalPortList.Where(x => x.Type == InterfaceType.IO_Link_0).Count();
                }
                return 0;
            }
        }

        public FunctionCardDeviceRange ProcessDataDeviceRange { get; private set; }

        public override HardwareConfiguration Clone()
        {
            return new As04Sil(this);
        }

        /// <summary>
        /// 供 ProjectExtractor 使用，在 CPU 權職地址配置完成後再更新 Process Data 的起始位置
        /// </summary>
        public void UpdateProcessDataAddress()
        {
            // The range is created empty in InitializeClassMembers, so this must run only after
            // its start values have been filled in.
            IoLinkMaster.InitializateProcessDataAddressAndUpdateProcessData(ProcessDataDeviceRange.InputStartValue, ProcessDataDeviceRange.OutputStartValue);
        }

        private void InitializeClassMembers()
        {
            IoLinkMaster.PropertyChanged += SizeChanged;
            ProcessDataDeviceRange = new FunctionCardDeviceRange();
        }

        #region WordCount-Part

        public void Dispose()
        {
            // Detaches the handler attached in InitializeClassMembers; while it stays attached,
            // the master's event keeps a reference to this object.
            IoLinkMaster.PropertyChanged -= SizeChanged;
        }

        private void SizeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(IoLinkMaster.ProcessDataInputWordLength)))
            {
                var ddfParameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == Input_Size_Parameter_No);
                // Does nothing when the parameter list has no entry for the input size number.
                if (ddfParameterValue == null) return;
                // Stored as uppercase hex, so a length of 20 words is written as "14".
                ddfParameterValue.SetValue(IoLinkMaster.ProcessDataInputWordLength.ToString("X"));
            }
            else if (e.PropertyName.Equals(nameof(IoLinkMaster.ProcessDataOutputWordLength)))
            {
                var ddfParameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == Output_Size_Parameter_No);
                if (ddfParameterValue == null) return;
                // Same hex form for the output length, so 16 words become "10".
                ddfParameterValue.SetValue(IoLinkMaster.ProcessDataOutputWordLength.ToString("X"));
            }
        }
        #endregion

    }
}
