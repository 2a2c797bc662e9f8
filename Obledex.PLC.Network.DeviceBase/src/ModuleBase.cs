/*
 * Builds and reads a module's PLC device ranges through the FieldBus bound to the module's Guid.
 * GetDeviceRange packs the module code, the DDF version, the X/Y or D input and output ranges and,
 * for DVPDNET products, the buffer starts into an AS slot config. The two SetDeviceRange overloads
 * take such a config back and write input and output start values through
 * SetInputDeviceRangeFromDlhw and SetOutputDeviceRangeFromDlhw; the AS one also moves the front
 * and back function card ranges. The IO-Link lookups reach the master only through an As04Sil
 * configuration. Every method goes through FieldBus, which only the full constructor and Clone
 * set.
 */
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.Network.DeviceBase
{
    public class ModuleBase
    {
        #region Constructor

        /// <summary>
        /// Every property keeps its default here: Id is Guid.Empty and SyncId and FieldBus are
        /// null, and FieldBus has a private setter, so code outside this class cannot fill it in
        /// afterwards.
        /// </summary>
        public ModuleBase()
        {
        }

        /// <summary>
        /// Each module gets a fresh Guid, and its FieldBus is created with that same Id.
        /// </summary>
        public ModuleBase(long deviceId, ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // Id must be assigned before FieldBus is created below, because the FieldBus
            // constructor receives it.
            Id = Guid.NewGuid();
            SyncId = syncId;
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            IsMasterNode = isMasterNode;
            HostDevice = hostDevice;

            FieldBus = new FieldBus(Id, deviceId, isMainModule, isGroupMaster, isMasterNode, hostDevice);
        }

        /// <summary> 複製設備(不含FieldBus). </summary>
        private ModuleBase(ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // FieldBus stays null here; Clone assigns it right after this constructor returns.
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            IsMasterNode = isMasterNode;
            HostDevice = hostDevice;
            Id = Guid.NewGuid();
            SyncId = syncId;
        }

        #endregion Constructor

        #region Property

        public ReferenceInt SyncId { get; }

        /// <summary> 唯一Id, 讀取檔案用. </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Assigned only by the public constructor and by Clone; reads of HardwareConfiguration in
        /// the methods below go through it without a null check on FieldBus itself.
        /// </summary>
        public virtual FieldBus FieldBus { get; private set; }

        /// <summary> 主機. </summary>
        public bool IsGroupMaster { get; }

        /// <summary> 主模組. </summary>
        public bool IsMainModule { get; }

        /// <summary> Master節點. </summary>
        public bool IsMasterNode { get; }

        /// <summary> 宿主裝置名稱. </summary>
        public RoughProductSeries HostDevice { get; }

        public IEnumerable<ProtocolType> ProtocolTypeList
        {
            get
            {
                // Asked of FieldBus on every read, so the list follows the current bus settings
                // rather than a cached copy.
                return FieldBus.GetProtocolTypeList();
            }
        }

        #endregion Property

        #region Method

        /// <summary>
        /// The clone always gets a new Guid, and its FieldBus copy is bound to that Guid rather
        /// than the source's.
        /// </summary>
        public virtual ModuleBase Clone(ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // The private constructor already gave the clone its own Guid, which is why
            // FieldBus.Clone can be handed module.Id on the next line.
            var module = new ModuleBase(syncId, isMainModule, isGroupMaster, isMasterNode, hostDevice);
            //複製相關Field Bus設定
            module.FieldBus = FieldBus.Clone(module.Id);
            return module;
        }

        public void Reload()
        {
            // Only forwards to FieldBus; the module itself holds no other reloadable state.
            FieldBus.Reload();
        }

        /// <summary> 取得區間設定. </summary>
        /// <returns></returns>
        public AsSlotConfigData GetDeviceRange()
        {
            // Version digits are read as hex after the dots are removed; for example, "1.02.00"
            // becomes "10200", which is 0x10200 = 66048.
            var slotConfigData = new AsSlotConfigData()
            {
                ModuleId = FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16(),
                Version = FieldBus.HardwareConfiguration.CurrentDdfVersion.Replace(".", string.Empty).ConvertHexStringToUInt32(),
            };

            // Bit input fills the X range and Word input fills the D range; the unused pair is
            // zeroed. Any other type zeroes both.
            switch (FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType)
            {
                // For bit input, both the start and the fill size must fit in a byte, as the X
                // fields take them.
                case DataType.Bit:
                    // Convert.ToByte throws OverflowException for a start value or length above
                    // 255.
                    slotConfigData.XStartNo = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue);
                    slotConfigData.XLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize);
                    slotConfigData.DInStartNo = 0;
                    slotConfigData.DInLength = 0;
                    break;

                // Word input allows a 16-bit start in DInStartNo, but DInLength is still a byte,
                // so the fill size must stay at or below 255.
                case DataType.Word:
                    slotConfigData.XStartNo = 0;
                    slotConfigData.XLength = 0;
                    slotConfigData.DInStartNo = Convert.ToUInt16(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue);
                    slotConfigData.DInLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize);
                    break;

                default:
                    slotConfigData.XStartNo = 0;
                    slotConfigData.XLength = 0;
                    slotConfigData.DInStartNo = 0;
                    slotConfigData.DInLength = 0;
                    break;
            }

            // The output side is matched on DataType.Bool, while the input side uses DataType.Bit.
            switch (FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType)
            {
                // As on the input side, both values go into byte fields, so both must be 255 or
                // less.
                case DataType.Bool:
                    slotConfigData.YStartNo = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue);
                    slotConfigData.YLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize);
                    slotConfigData.DOutStartNo = 0;
                    slotConfigData.DOutLength = 0;
                    break;

                case DataType.Word:
                    slotConfigData.YStartNo = 0;
                    slotConfigData.YLength = 0;
                    slotConfigData.DOutStartNo = Convert.ToUInt16(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue);
                    slotConfigData.DOutLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize);
                    break;

                default:
                    slotConfigData.YStartNo = 0;
                    slotConfigData.YLength = 0;
                    slotConfigData.DOutStartNo = 0;
                    slotConfigData.DOutLength = 0;
                    break;
            }

            // Buffer start numbers are filled only for DVPDNET-type products; every other product
            // gets 0 for both.
            if (FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.DVPDNET)
            {
                // A DeviceNet configuration has only one buffer, taken from its data-exchange
                // input start; buffer 2 is set to 0. If the configuration is none of the three
                // matched types, both buffer fields keep the values the object was created with.
                if (FieldBus.HardwareConfiguration is As01DeviceNet asDeviceNet)
                {
                    slotConfigData.Buffer1DStartNo = (ushort)asDeviceNet.DataExchange.InputStartValue;
                    slotConfigData.Buffer2DStartNo = 0;
                }
                else if (FieldBus.HardwareConfiguration is As04Sil sil)
                {
                    // The SIL module splits its process data range, so buffer 1 is its input start
                    // and buffer 2 its output start.
                    slotConfigData.Buffer1DStartNo = (ushort)sil.ProcessDataDeviceRange.InputStartValue;
                    slotConfigData.Buffer2DStartNo = (ushort)sil.ProcessDataDeviceRange.OutputStartValue;
                }
                else if (FieldBus.HardwareConfiguration is As00Scm)
                {
                    // Buffer 1 takes the front card slot's input start and buffer 2 the back
                    // slot's. Both slots must be present, or this throws on null.
                    var functionCardSlot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Front));
                    slotConfigData.Buffer1DStartNo = (ushort)functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                    functionCardSlot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Back));
                    slotConfigData.Buffer2DStartNo = (ushort)functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                }
            }
            else
            {
                slotConfigData.Buffer1DStartNo = 0;
                slotConfigData.Buffer2DStartNo = 0;
            }

            return slotConfigData;
        }

        /// <summary> 設置區間(AS). </summary>
        /// <param name="slotConfigData"></param>
        public bool SetDeviceRange(AsSlotConfigData slotConfigData)
        {
            // Each applied field overwrites this flag, so the result is that of the last start
            // value written, and false when all four lengths are 0. Order matters: DIn and X both
            // write the input start, so with DInLength 4 at DInStartNo 100 and XLength 2 at
            // XStartNo 8, the input start ends as 8; likewise Y overrides DOut.
            bool isReplaceStartValue = false;

            if (slotConfigData.DInLength != 0)
            {
                isReplaceStartValue = SetInputDeviceRangeFromDlhw(slotConfigData.DInStartNo);
            }
            if (slotConfigData.DOutLength != 0)
            {
                isReplaceStartValue = SetOutputDeviceRangeFromDlhw(slotConfigData.DOutStartNo);
            }
            if (slotConfigData.XLength != 0)
            {
                isReplaceStartValue = SetInputDeviceRangeFromDlhw(slotConfigData.XStartNo);
            }
            if (slotConfigData.YLength != 0)
            {
                isReplaceStartValue = SetOutputDeviceRangeFromDlhw(slotConfigData.YStartNo);
            }

            // Configurations without a card box have no card slots to update.
            if (FieldBus.HardwareConfiguration is not IFunctionCardBehavior)
            {
                // The input and output starts written above stay in place even on this early
                // return.
                return isReplaceStartValue;
            }

            // The slot whose physical port matches the front slot's port id; FirstOrDefault gives
            // null when the box has none, which the next check skips.
            var functionCardSlot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Front));
            // A buffer start of 0 means leave the card range unchanged. Otherwise output starts
            // right after the input block: start + INPUT_LENGTH.
            if (functionCardSlot is not null && slotConfigData.Buffer1DStartNo != 0)
            {
                functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue = slotConfigData.Buffer1DStartNo;
                // With Buffer1DStartNo 500, the card's input starts at 500 and its output at 500 +
                // INPUT_LENGTH, so the card's two blocks sit back to back.
                functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue = slotConfigData.Buffer1DStartNo + FunctionCardDeviceRange.INPUT_LENGTH;
            }

            // Same lookup for the back slot, reusing the variable; the front slot's changes are
            // already applied.
            functionCardSlot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Back));
            if (functionCardSlot is not null && slotConfigData.Buffer2DStartNo != 0)
            {
                functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue = slotConfigData.Buffer2DStartNo;
                functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue = slotConfigData.Buffer2DStartNo + FunctionCardDeviceRange.INPUT_LENGTH;
            }

            return isReplaceStartValue;
        }

        /// <summary> 設置區間(AH). </summary>
        /// <param name="slotConfigData"></param>
        public bool SetDeviceRange(AhSlotConfigData slotConfigData)
        {
            // Starts true, so a config with both word counts 0 reports success without writing
            // anything, unlike the AS overload, which reports false in that case. When both counts
            // are set, the output result decides the return value.
            bool isSuccess = true;

            if (slotConfigData.InWordCount != 0)
            {
                isSuccess = SetInputDeviceRangeFromDlhw(slotConfigData.InStartNo);
            }
            if (slotConfigData.OutWordCount != 0)
            {
                isSuccess = SetOutputDeviceRangeFromDlhw(slotConfigData.OutStartNo);
            }

            return isSuccess;
        }

        /// <summary> 設置輸入區間. </summary>
        /// <param name="inputStartValue">定址起始值.</param>
        /// <returns>成功與否.</returns>
        public bool SetInputDeviceRangeFromDlhw(uint inputStartValue)
        {
            // Nothing is written and the caller gets false when the bus has no hardware
            // configuration yet.
            if (FieldBus.HardwareConfiguration is null)
            {
                return false;
            }

            // Only the start value moves; the range's data type and fill size are left as the
            // configuration has them.
            FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue = inputStartValue;
            return true;
        }

        /// <summary> 設置輸出區間. </summary>
        /// <param name="outputStartValue">定址起始值.</param>
        /// <returns>成功與否.</returns>
        public bool SetOutputDeviceRangeFromDlhw(uint outputStartValue)
        {
            if (FieldBus.HardwareConfiguration is null)
            {
                return false;
            }

            // Same rule as the input side: only the output start changes.
            FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue = outputStartValue;
            return true;
        }

        /// <summary> 取得Master相關資訊. </summary>
        /// <returns></returns>
        public IOLinkMaster GetIOLinkMaster()
        {
            // Only As04Sil configurations carry an IO-Link master; all others return null.
            if(FieldBus.HardwareConfiguration is not As04Sil sil)
            {
                return null;
            }

            // Returns the configuration's own master instance, so changes made by the caller act
            // on this module's devices.
            return sil.IoLinkMaster;
        }

        /// <summary> 取得能夠對應的Device資訊. </summary>
        /// <returns></returns>
        public IOLinkDeviceBase GetIOLinkDeviceBase(byte portIndex)
        {
            var master = GetIOLinkMaster();
            if(master is null)
            {
                // Callers get null both when there is no master and, through GetIOLinkMaster, when
                // the configuration is not As04Sil; the two cases cannot be told apart here.
                return null;
            }

            // portIndex must be a valid index into DeviceList, or the indexer throws.
            return master.DeviceList[portIndex];
        }

        #endregion Method
    }
}
