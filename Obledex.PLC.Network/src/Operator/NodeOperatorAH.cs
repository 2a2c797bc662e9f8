/*
 * Edits and checks the rack and slot layout of one AH node, and moves that layout to and from the
 * controller. Most editing and query calls pass straight through to the NodeInfo_AH held in
 * _nodeInfo. The communication calls first build request structures from the main module's
 * hardware configuration, then hand them to an AhSeries object chosen by CPU type. Scan and Upload
 * talk to the device first and return a deferred implementResult closure; when the caller runs it,
 * the node is cleared and rebuilt from the received rack and slot lists. UpdateModuleLayout
 * compares device-read rack data with the project and sets rack, port and module states. It adds
 * placeholder modules marked DefaultModuleCut and deletes them again once the device stops
 * reporting them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;

using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Network.DeviceBase;

using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Define.Protocol.Communication;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;

namespace Obledex.PLC.Network.Operator
{
    /// <summary>
    /// AH NodeOperator
    /// </summary>
    public class NodeOperatorAH : NodeOperator, IHwCommunication
    {
        #region < Declaration >

        /// <summary>
        /// The AH node model behind almost every public method; set only in the constructors and
        /// never reassigned.
        /// </summary>
        private readonly NodeInfo_AH _nodeInfo;

        #endregion

        #region < Constructors >

        #region < public constructor >

        /// <summary>
        /// Constructor
        /// Create the AH NodeOperator
        /// </summary>
        public NodeOperatorAH(NodeInfoShell nodeInfo, Func<string, string, bool> askYesNoQuestion)
            : base(nodeInfo, askYesNoQuestion)
        {
            // The `as` cast yields null, with no exception, when the shell is not a NodeInfo_AH,
            // so any later method that reads _nodeInfo would then throw a NullReferenceException.
            _nodeInfo = nodeInfo as NodeInfo_AH;
        }
        #endregion

        #region < internal constructor >
        /// <summary>
        /// The internal overload takes the typed node directly, so no cast is involved and the
        /// field cannot end up null through a type mismatch.
        /// </summary>
        internal NodeOperatorAH(NodeInfo_AH nodeInfo, Func<string, string, bool> askYesNoQuestion)
            : base(nodeInfo, askYesNoQuestion)
        {
            _nodeInfo = nodeInfo;
        }
        #endregion

        #endregion

        #region < Properties >
        /// <summary>
        /// 產品統計資訊
        /// </summary>
        public override NodeOperatorStatistics ProductStatistics => new NodeOperatorStatisticsAH(_nodeInfo);
        #endregion

        #region < Public Method >
        /// <summary>
        /// AhSeries
        /// </summary>
        /// <remarks>
        /// 依據設備不同鮮通道的使用方法也不同
        /// 其中<see cref="DeviceBase.Ah5x0"/>分別使用不同類別來取得
        /// 其他固定使用<see cref="AhSeries"/>來溝通
        /// </remarks>
        public Communication.AhSeries.AhSeries GetAhSeriesBusinessLogic()
        {
            // The class is chosen by the main module's hardware configuration type: AhCpu5x0Base
            // gets Ah5x0Series, anything else gets the base AhSeries. Each call builds a new
            // object over ConnectorSetting.GetConnector(), so LastErrorMessage belongs to that one
            // instance. That is why Download, Scan and Upload keep the instance they called and
            // read the error from it.
            if (GetMainModuleBase().FieldBus.HardwareConfiguration is DeviceBase.AhCpu5x0Base)
            {
                return new Communication.AhSeries.Ah5x0Series(ConnectorSetting.GetConnector());
            }

            return new Communication.AhSeries.AhSeries(ConnectorSetting.GetConnector());
        }

        /// <summary>
        /// Read Packet 收到的PLC HWConfig設定資料包
        /// </summary>
        /// <returns></returns>
        public AhSeriesInfo AhPacketHWCONFIGDownload()
        {
            // Returns whatever hardware-configuration packet the node model holds; this operator
            // adds nothing to it.
            return _nodeInfo.AhPacketHWCONFIGDownload();
        }
        #region < Get AhStructures >
        /// <summary>
        /// 取得傳送給AH通道封包的資料結構
        /// </summary>
        /// <param name="moduleBase">主模組</param>
        public AhStructureGetDeviceDataAndCheck GetAhStructureDeviceDataAndCheck(ModuleBase moduleBase)
        {
            // Every field comes from the main module's hardware configuration: CPU machine code,
            // product name, current DDF version, module label name, and the parameter number that
            // carries the PLC label. The same number is used to find that parameter's DDF
            // definition and its current value; both use FirstOrDefault, so either is null when
            // nothing matches. GetPLCLabelParamN is evaluated three times here.
            return new AhStructureGetDeviceDataAndCheck
                        (
                            moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode,
                            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                            moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                            moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                            moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                            moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN())
                        );
        }

        /// <summary>
        /// 取得傳送給AH通道封包的資料結構
        /// </summary>
        /// <param name="moduleBase">主模組</param>
        public AhStructureGetDeviceDataAndCheck GetAhStructureScan(ModuleBase moduleBase)
        {
            // Builds the same seven fields as GetAhStructureDeviceDataAndCheck, but reads the
            // hardware configuration once into a local; Scan uses this version.
            var moduleBaseHwconfig = moduleBase.FieldBus.HardwareConfiguration;
            return new AhStructureGetDeviceDataAndCheck
                        (
                            moduleBaseHwconfig.DdfInfo.UserDefine.MachineCode.CpuCode,
                            moduleBaseHwconfig.ProductInfo.Name,
                            moduleBaseHwconfig.CurrentDdfVersion,
                            moduleBaseHwconfig.ProductInfo.GetModuleLabelName(),
                            moduleBaseHwconfig.ParameterBehavior.GetPLCLabelParamN(),
                            moduleBaseHwconfig.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == moduleBaseHwconfig.ParameterBehavior.GetPLCLabelParamN()),
                            moduleBaseHwconfig.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == moduleBaseHwconfig.ParameterBehavior.GetPLCLabelParamN())
                        );
        }
        /// <summary>
        /// 取得傳送給AH通道封包的資料結構
        /// </summary>
        /// <param name="moduleBase">主模組</param>
        public AhStructureUpload GetAhStructureUpload(ModuleBase moduleBase)
        {
            // The first seven arguments match the scan structure. Upload also needs the DDF's
            // ParamRWList and DataExchangeList and the whole current parameter value list, so the
            // device reply can be read against them.
            return new AhStructureUpload
            (
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamRWList,
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.DataExchangeList,
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
            );
        }

        /// <summary>
        /// 取得傳送給AH通道封包的資料結構
        /// </summary>
        /// <param name="moduleBase">主模組</param>
        public AhStructureDownload GetAhStructureDownload(ModuleBase moduleBase)
        {
            // Stays false for configurations that do not implement IRedundant; only those can
            // report IsRedundant, and the flag is the one extra argument compared with the check
            // structure.
            var isRedundant = false;
            if (moduleBase.FieldBus.HardwareConfiguration is IRedundant redundantModuleBase)
            {
                isRedundant = redundantModuleBase.IsRedundant;
            }

            return new AhStructureDownload
                        (
                            moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode,
                            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                            moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                            moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                            moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                            moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                            isRedundant
                        );
        }

        /// <summary>
        /// 取得傳送給AH通道封包的資料結構
        /// </summary>
        /// <param name="moduleBase">主模組</param>
        public AhStructureModuleStatus GetAhStructureModuleStatus(ModuleBase moduleBase)
        {
            // Input and output are described independently: device data type, 16-bit start address
            // and word count. Either side may be UNDEFINED for modules without it.
            var inputDevice = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
            var outputDevice = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
            // The ushort cast keeps only the low 16 bits in the default unchecked context; for
            // example, a fill size of 70000 would become 4464.
            var inputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
            var outputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

            // The start address depends on the product series from the DDF and is computed in
            // 16-bit units, matching the word-count lengths above.
            var inputRangeStartValue = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.GetRegisterAddress(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries, DataUnit.Bit_16);
            var outputRangeStartValue = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.GetRegisterAddress(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries, DataUnit.Bit_16);

            return new AhStructureModuleStatus(inputDevice, inputRangeStartValue, inputLength, outputDevice, outputRangeStartValue, outputLength);
        }
        #endregion < Get AhStructures >


        /// <summary>
        /// Pure delegation. Upload calls it with a null post-processing action to test whether a D
        /// range is free before it records a parameter mapping.
        /// </summary>
        public virtual MyResult IsSpaceAvailable(DataType dataType, UInt32 startAddress, UInt32 length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            return _nodeInfo.IsSpaceAvailable(dataType, startAddress, length, allDeviceRangeListPostProcessing);
        }

        /// <summary>
        /// 取得目前掃描/連線站台的預估最大值
        /// </summary>
        public IList<IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing)
        {
            // Delegates to the node model and returns its list unchanged; postProcessing is handed
            // on.
            return _nodeInfo.GetAllDeviceRanges(postProcessing);
        }

        /// <summary>
        /// 檢查目前站台的冗錯模式
        /// </summary>
        /// <returns>
        /// NULL : 不支援冗錯模式
        /// true : 冗錯模式啟動
        /// false : 冗錯模式關閉
        /// </returns>
        public bool? IsEnableRedundantMode()
        {
            // Delegates to the node model; the three-way meaning is described in the summary
            // above.
            return _nodeInfo.IsRedundantModeEnabled();
        }

        /// <summary>
        /// 是否為拷貝/複製的RackID，用於CP更新時的更新使用
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public bool IsInRedundantRack(Guid moduleId)
        {
            // Answers for a single module id; the node model decides rack membership.
            return _nodeInfo.IsInRedundantRack(moduleId);
        }

        /// <summary>
        /// 取得冗錯的RackId
        /// </summary>
        /// <returns></returns>
        public Guid GetRedundantRackId()
        {
            // Guid.Empty stands for "no redundant rack", so callers must not treat an empty Guid
            // as a real rack id.
            if (_nodeInfo.RedundantRackInfo != null)
            {
                return _nodeInfo.RedundantRackInfo.Id;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// 複製模組
        /// </summary>
        /// <param name="rackId">擴充架ID</param>
        /// <param name="moduleId">ModuleId</param>
        /// <param name="functionCardPhysicalPortId"></param>
        /// <param name="slotIndex">插槽索引</param>
        public MyResult CopyDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, Int32? slotIndex)
        {
            // Copying is refused only when IsOnlineMode() returns true. The failure result carries
            // no error message, and no copy/cut source is recorded.
            if (IsOnlineMode() == true)
            {
                return new MyResult() { Result = false };
            }
            // Passes false as the cut flag to the shared CopyCutModule together with the rack,
            // module and slot. functionCardPhysicalPortId is not handed on.
            return CopyCutModule(false, rackId, moduleId, slotIndex);
        }

        /// <summary>
        /// 剪下模組
        /// </summary>
        /// <param name="rackId">擴充架ID</param>
        /// <param name="moduleId">ModuleId</param>
        /// <param name="functionCardPhysicalPortId">FunctionCardPhysicalPortId</param>
        /// <param name="slotIndex">插槽索引</param>
        public MyResult CutDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, Int32? slotIndex)
        {
            // Passes true as the cut flag to the same CopyCutModule used by CopyDevice; unlike
            // CopyDevice, this method has no online check of its own.
            return CopyCutModule(true, rackId, moduleId, slotIndex);
        }

        /// <summary>
        /// 取得Rack資訊
        /// </summary>
        public override IRackInfo GetRackInfo(Guid rackId)
        {
            // Returns null for an unknown rack id. GetEntityRackNotify and other callers rely on
            // that null to return early.
            var rackInfo = _nodeInfo.GetEntityRackByRackId(rackId);
            if (rackInfo == null)
            {
                return null;
            }
            return rackInfo;
        }

        /// <summary>
        /// 檢查傳入的RackId是否為冗錯機架
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <returns></returns>
        public bool IsRedundantRackId(Guid rackId)
        {
            // Delegates the check to the node model, which keeps track of the redundant rack.
            return _nodeInfo.IsRedundantRackId(rackId);
        }

        /// <summary>
        /// 貼上模組
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <param name="slotIndex">slotIndex</param>
        /// <param name="forReal">顯示來源及目的機架算剝奪該插槽</param>
        public MyResult<BuildingBlock> PasteDevice(Guid rackId, Int32? slotIndex, bool forReal)
        {
            // The actual logic, which reads the current copy/cut source and decides between a
            // preview and a real paste, is in the private PasteModule below.
            return PasteModule(rackId, slotIndex, forReal);
        }

        /// <summary>
        /// 貼上擴充架
        /// </summary>
        /// <param name="rackId"></param>
        public MyResult CopyRack(Guid rackId)
        {
            // Goes through CopyCutRack, which turns the node model's bool into a MyResult with no
            // message.
            return CopyCutRack(false, rackId);
        }

        /// <summary>
        /// 剪下擴充架
        /// </summary>
        /// <param name="rackId"></param>
        public MyResult CutRack(Guid rackId)
        {
            // Same path as CopyRack, with the cut flag set.
            return CopyCutRack(true, rackId);
        }

        /// <summary>
        /// 貼上擴充架
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <param name="forReal">forReal</param>
        public MyResult<BuildingBlock> PasteRack(Guid rackId, bool forReal, bool isAppend = false)
        {
            // The node model only returns a bool, so the result carries a null BuildingBlock
            // either way, and callers can only read Result. isAppend is passed on unchanged.
            if (_nodeInfo.PasteRack(rackId, forReal, isAppend))
            {
                return MyResult<BuildingBlock>.OK(null);
            }

            return MyResult<BuildingBlock>.Failure(null);
        }

        /// <summary>
        /// 刪除模組
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <param name="slotIndex">slotIndex</param>
        public MyResult DeleteDevice(Guid rackId, Int32? slotIndex)
        {
            // Deletion is by slot, not by module id; a null slotIndex is passed on for the node
            // model to handle.
            return _nodeInfo.DeleteModuleFromSlot(rackId, slotIndex);
        }

        /// <summary>
        /// 替換模組
        /// </summary>
        /// <param name="buildingBlock">目的模組路徑</param>
        /// <param name="deviceId">來源模組</param>
        /// <param name="forReal">顯示來源及目的機架算剝奪該插槽</param>
        public MyResult<Guid> ReplaceModule(BuildingBlock buildingBlock, Int32 deviceId, bool forReal)
        {
            // Main modules cannot be replaced and fail at once. Otherwise the current module is
            // deleted and the new device is added to the same slot. When forReal is false (a
            // preview) or the add fails, the original ModuleInfo is put back and its identity
            // restored, so the layout ends as it began. Scan and Upload use this with forReal true
            // to swap the power/CPU slots.
            var buildingBlockModule = _nodeInfo.GetModuleInfo(buildingBlock.RackId, buildingBlock.ModuleId);
            if (buildingBlockModule.IsMainModule)
            {
                return new MyResult<Guid>() { Result = false };
            }
            // Id and SyncId are saved before the delete so they can be written back onto the same
            // object after it is re-added; the module then keeps its identity and outside
            // references to it stay valid.
            var tempSyncId = buildingBlockModule.SyncId.Value;
            var tempId = buildingBlockModule.Id;

            var deleteBool = DeleteModule(buildingBlock.RackId, buildingBlock.ModuleId);
            if (!deleteBool.Result)
            {
                return new MyResult<Guid>() { Result = false, ErrorMessage = deleteBool.ErrorMessage };
            }

            // A building block without a slot index makes the replacement fail with no error
            // message.
            if (!buildingBlock.SlotIndex.HasValue)
            {
                return new MyResult<Guid>() { Result = false };
            }

            var result = AddModuleToSlot(buildingBlock.RackId, buildingBlock.SlotIndex, deviceId, forReal);

            // Trace for a preview: the add succeeds, so result.Result stays true, but ReturnValue
            // is overwritten with the id from re-adding the old module. A preview therefore
            // reports whether the new device would fit, while the old module stays in place.
            if (!forReal || !result.Result)
            {
                result.ReturnValue = AddModuleToSlot(buildingBlock.RackId, buildingBlock.SlotIndex, buildingBlockModule).ReturnValue;
                buildingBlockModule.Id = tempId;
                buildingBlockModule.SyncId.Value = tempSyncId;
            }

            // The copy/cut source is dropped only after a real, successful replacement, because a
            // stored source may now point at a slot whose content changed.
            if (forReal && result.Result)
            {
                GetCopyCutSource().Clear();
            }

            return result;
        }
        /// <summary>
        /// 替換模組池擴充架
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="deviceId"></param>
        public void ReplaceRackInfo(Guid rackId, Int32 deviceId)
        {
            // askResult starts true, so a replacement without any warning goes ahead unasked. A
            // new rack type with fewer slots triggers a first question. A different rack type
            // triggers a second question whose answer overwrites the first. Trace: the user
            // answers yes to the slot warning and no to the type warning, so nothing is replaced.
            // Scan and Upload call this for BID 1, so these prompts can appear during a scan or
            // upload.
            var askResult = true;
            if (_nodeInfo.IsRackSlotLessThen(rackId, deviceId))
            {
                askResult = _AskYesNoQuestion(Obledex.PLC.Language.Common.Confirm, Obledex.PLC.Language.Message.ReplaceRackSlotLessThen);
            }

            if (!_nodeInfo.IsSameRackType(deviceId))
            {
                var isInRedundantMode = _nodeInfo.IsRedundantModeEnabled();
                // Swapping to a different rack type is blocked only when redundant mode is both
                // supported and reported as enabled; a null enable flag does not block it. The
                // method then logs and returns without asking or changing anything.
                if (_nodeInfo.IsSupportRedundantMode() && isInRedundantMode.HasValue && isInRedundantMode.Value)
                {
                    //存在系統站台的冗錯機架禁止滑鼠交換機架操作
                    Log.Write(Level.Warning, Language.Message.AddRackErrorInRedundantMode);
                    return;
                }

                askResult = _AskYesNoQuestion(Obledex.PLC.Language.Common.Confirm, Obledex.PLC.Language.Message.ReplaceRackSure);
            }

            if (askResult)
            {
                // The copy/cut source is cleared after the rack swap for the same reason as in
                // ReplaceModule: stored slot references may have changed.
                _nodeInfo.ReplaceRackInfo(rackId, deviceId);
                GetCopyCutSource().Clear();
            }
        }

        /// <summary>
        /// 放置擴充架
        /// </summary>
        /// <param name="srcRackId">srcRackId</param>
        /// <param name="dstRackId">dstRackId</param>
        public bool InsertRack(Guid srcRackId, Guid dstRackId)
        {
            // Delegates to the node model; the bool reports whether the rack was placed.
            return _nodeInfo.InsertRack(srcRackId, dstRackId);
        }

        /// <summary>
        /// 交換擴充架
        /// </summary>
        /// <param name="rackId1">RackId1</param>
        /// <param name="rackId2">RackId2</param>
        public bool SwapRack(Guid rackId1, Guid rackId2)
        {
            // Delegates to the node model; both rack ids are passed as given.
            return _nodeInfo.SwapRack(rackId1, rackId2);
        }

        /// <summary>
        /// 新增擴充架
        /// </summary>
        /// <param name="deviceId">deviceId</param>
        /// <param name="insertRackId">insertRackId</param>
        public Guid AddRack(Int32 deviceId, Guid insertRackId = default(Guid))
        {
            // insertRackId defaults to Guid.Empty; Scan, Upload and UpdateModuleLayout all pass
            // that value. The returned Guid is the new rack's id, and the callers then use it to
            // fill slots.
            return _nodeInfo.AddRack(deviceId, insertRackId);
        }

        /// <summary>
        /// 刪除擴充架
        /// </summary>
        /// <param name="rackId">rackId</param>
        public bool RemoveRack(Guid rackId)
        {
            // Used by the restore pass in UpdateModuleLayout, which logs a warning when this
            // returns false.
            return _nodeInfo.RemoveRackInfo(rackId);
        }

        /// <summary>
        /// 取得RackImage
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public Image GetRackImage(Guid rackId)
        {
            // The null-conditional gives null both for an unknown rack and for a rack without an
            // image, so the method returns that null as it is.
            var image = _nodeInfo.GetEntityRackByRackId(rackId)?.Image;
            if (image == null)
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// 檢查擴充架是否可以安裝於系統
        /// </summary>
        /// <param name="deviceId">deviceId</param>
        /// <param name="detailModuleType">detailModuleType</param>
        public bool CanAddRackIntallRestriction(Int32 deviceId, DetailModuleType detailModuleType)
        {
            // Delegates the install-restriction check for the given device and module type to the
            // node model.
            return _nodeInfo.CanAddRackIntallRestriction(deviceId, detailModuleType);
        }

        /// <summary>
        /// 檢查擴充架是否可以安裝於系統
        /// </summary>
        public bool CanAddRack()
        {
            // Delegates to the node model with no further input.
            return _nodeInfo.CanAddRack();
        }

        /// <summary>
        /// 檢查指定的RackId之前是否有更換設備因使用單一注入的方式而尚未完成
        /// </summary>
        /// <param name="rackId">指定的RackId</param>
        /// <returns>是否有尚未完成的階段</returns>
        public bool HasCuttingRack(Guid rackId)
        {
            // Delegates to the node model, which tracks unfinished rack replacements.
            return _nodeInfo.HasCuttingRack(rackId);
        }

        /// <summary>
        /// 取得EntityRack的事件通知物件
        /// </summary>
        public IEntityRackNotify GetEntityRackNotify(Guid rackId)
        {
            // Goes through GetRackInfo, then casts with `as`, so it returns null both for an
            // unknown rack and for a rack object that does not implement IEntityRackNotify.
            var rack = GetRackInfo(rackId);
            if (rack == null)
            {
                return null;
            }
            return rack as IEntityRackNotify;
        }

        /// <summary>
        /// 取得冗錯EntityRack的事件通知物件
        /// </summary>
        public IEntityRackNotify GetRedundantRackNotify()
        {
            // The redundant rack object itself is returned as the notifier; with no redundant rack
            // this returns null.
            var redundantRackInfo = _nodeInfo.RedundantRackInfo;
            if (redundantRackInfo != null)
            {
                return redundantRackInfo;
            }
            return null;
        }

        /// <summary>
        /// 取得存在機架上插槽的SlotRectInfo資訊
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public Rect GetSlotRectInfo(Guid rackId, Int32? slotIndex)
        {
            // A zero-sized rectangle at the origin is returned when the rack or the slot is not
            // found, so callers get no exception and no separate error flag.
            var rect = new Rect(0, 0, 0, 0);
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);
            if (matchRack == null)
            {
                return rect;
            }

            var slot = matchRack.GetSlotInfo(slotIndex);
            if (slot == null)
            {
                return rect;
            }

            return slot.SlotSize;
        }

        /// <summary>
        /// 取得Rack上的Slot大小
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public int GetRackSlotSize(Guid rackId)
        {
            // 0 means the rack is unknown; otherwise the rack itself reports its slot count.
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);
            if (matchRack == null)
            {
                return 0;
            }
            return matchRack.GetSlotSize();
        }

        /// <summary>
        /// 取得moduleId在機架位置上的index
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public int? GetSlotIndex(Guid rackId, Guid moduleId)
        {
            // Returns null for an unknown rack; otherwise the rack maps the module id to its slot
            // index.
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);
            if (matchRack == null)
            {
                return null;
            }
            return matchRack.GetSlotIndex(moduleId);
        }

        /// <summary>
        /// 取得存在機架位置上支援deviceId模組可安裝的位置
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="deviceId"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public List<Int32> GetAvailableSlots(Guid rackId, Int32 deviceId, String deviceName)
        {
            // Returns null rather than an empty list when the rack is unknown. The rack computes
            // the slots from deviceId alone, and deviceName is not passed on.
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);
            if (matchRack == null)
            {
                return null;
            }

            return matchRack.GetAvailableSlotList(deviceId);
        }

        /// <summary>
        /// 可以是SlotIndex = 0的檢查模組是否可以放在擴充架上
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="slotIndex"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public bool CanAddModuleToSlots(Guid rackId, Int32? slotIndex, Guid moduleId)
        {
            // The module is looked up by id across the whole node, not only inside the target
            // rack, so a module from another rack can be tested against this rack's slot.
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);
            if (matchRack == null)
            {
                return false;
            }

            var deviceModuleInfo = _nodeInfo.GetModuleInfo(moduleId);
            if (deviceModuleInfo == null)
            {
                return false;
            }

            return matchRack.CanAddModuleToSlot(slotIndex, deviceModuleInfo);
        }

        /// <summary>
        /// 可以是SlotIndex = 0的檢查插槽是否已經被佔用
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public bool IsSlotHasModule(Guid rackId, Int32? slotIndex)
        {
            // True only when the rack, the slot and the slot's ModuleInfo all exist; an unknown
            // rack or slot counts as empty.
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);
            if (matchRack == null)
            {
                return false;
            }
            var slot = matchRack.GetSlotInfo(slotIndex);
            if (slot == null)
            {
                return false;
            }

            if (slot.ModuleInfo == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 可以是SlotIndex = 0的插槽是否存在Module
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public ModuleBase GetSlotModuleBase(Guid rackId, Int32? slotIndex)
        {
            // The null-conditional chain returns null for a missing slot, an empty slot or a
            // ModuleInfo without a Modulebase.
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);
            if (matchRack == null)
            {
                return null;
            }
            return matchRack.GetSlotInfo(slotIndex)?.ModuleInfo?.Modulebase;
        }

        /// <summary>
        /// 取得擴充架插槽索引在擴充架首次吻合模組typ e
        /// </summary>
        /// <param name="rackId">rackId</param>
        /// <param name="findLast">是否有相同插槽存在，決定查詢方向由右往左回應</param>
        /// <returns>-1: 錯誤值沒有吻合的模組。大於等於0插槽索引吻合值</returns>
        public Int32 FindIndexMatchSlotSupportType(Guid rackId, DetailModuleType type, bool findLast = false)
        {
            // Returns the position in the rack's SlotInfoList of the first slot (or the last, with
            // findLast) whose supported-type list contains the type. Returns -1 for an unknown
            // rack or no match, since FindIndex and FindLastIndex return -1. Example: slots
            // support {HEAD},{FC},{T},{T}; looking for T gives 2, or 3 with findLast.
            var matchRack = _nodeInfo.GetEntityRackByRackId(rackId);

            if (matchRack == null)
            {
                return -1;
            }

            if (findLast)
            {
                var slotInfoList = matchRack.SlotInfoList.ToList();
                return slotInfoList.FindLastIndex(x => x.SupportModuleTypeList.Any(y => y == type));
            }
            else
            {
                var slotInfoList = matchRack.SlotInfoList.ToList();
                return slotInfoList.FindIndex(x => x.SupportModuleTypeList.Any(y => y == type));
            }
        }

        /// <summary>
        /// 可以新增模組到機架
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public bool CanAddModuleToRack(Guid rackId, Int32? deviceId)
        {
            // A null deviceId throws InvalidOperationException from .Value. Only the Result flag
            // of the node model's check is returned; its message is dropped.
            return _nodeInfo.CanAddModuleToRackForShowAvailable(rackId, deviceId.Value).Result;
        }

        /// <summary>
        /// 取得Rack上指定的SlotIndex的Modulebase
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public ModuleBase GetModuleBaseBySlotIndex(Guid rackId, Int32? slotIndex)
        {
            // Delegates the slot lookup to the node model.
            return _nodeInfo.GetModuleBaseBySlotIndex(rackId, slotIndex);
        }

        /// <summary>
        /// 取得下一個訓轉到的資訊地方
        /// </summary>
        public BuildingBlock GetNextFocusBuildingBlockByCurrentBuildingBlock(BuildingBlock currentBlock,
            Keys direction)
        {
            // Works out the next focus for arrow-key movement. The block starts empty, and an
            // empty block is returned for an unknown rack, for vertical moves out of the redundant
            // rack, for vertical moves past the first or last rack, and for other keys. With a
            // slot focused, Left/Right step within the rack and fall back to the rack itself at
            // either end. With the rack focused, Right goes to slot 0 and Left goes to the last
            // slot.
            var buildingBlock = new BuildingBlock();
            var matchRack = _nodeInfo.GetEntityRackByRackId(currentBlock.RackId);

            if (matchRack == null)
            {
                return buildingBlock;
            }

            if (currentBlock.SlotIndex != null)
            {
                if (direction == Keys.Right)
                {
                    // Trace with 8 slots: slot 6 plus Right gives slot 7; slot 7 plus Right gives
                    // a block with only NodeId and RackId, which focuses the rack itself.
                    if (currentBlock.SlotIndex < matchRack.SlotInfoList.Count() - 1)
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = currentBlock.RackId;
                        buildingBlock.SlotIndex = currentBlock.SlotIndex + 1;
                    }
                    else
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = currentBlock.RackId;
                    }
                }
                else if (direction == Keys.Left)
                {
                    // Slot 0 plus Left likewise returns the rack with no slot index.
                    if (currentBlock.SlotIndex > 0)
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = currentBlock.RackId;
                        buildingBlock.SlotIndex = currentBlock.SlotIndex - 1;
                    }
                    else
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = currentBlock.RackId;
                    }
                }
                else if (direction == Keys.Up)
                {
                    // Vertical movement is disabled inside the redundant rack, because it has no
                    // neighbour in the rack index order used below.
                    var isRedundantMode = IsRedundantRackId(currentBlock.RackId);
                    if (isRedundantMode)
                    {
                        return buildingBlock;
                    }
                    // GetRackIdByRackIndex returning the default Guid is treated as "no rack at
                    // that index", so pressing Up on the first rack leaves the block empty.
                    var targetRackIndex = GetRackIndexByRackId(currentBlock.RackId) - 1;
                    if (GetRackIdByRackIndex(targetRackIndex) != default(Guid))
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = GetRackIdByRackIndex(targetRackIndex);

                        var targetRack = _nodeInfo.GetEntityRackByRackId(GetRackIdByRackIndex(targetRackIndex));
                        // The slot is clamped to the target rack's last slot. Example: slot 7 in a
                        // rack moving up to a rack of 5 slots lands on slot 4; slot 2 stays 2.
                        if (currentBlock.SlotIndex >= targetRack.SlotInfoList.Count())
                        {
                            buildingBlock.SlotIndex = targetRack.SlotInfoList.Count() - 1;
                        }
                        else
                        {
                            buildingBlock.SlotIndex = currentBlock.SlotIndex;
                        }
                    }
                }
                else if (direction == Keys.Down)
                {
                    var isRedundantMode = IsRedundantRackId(currentBlock.RackId);
                    if (isRedundantMode)
                    {
                        return buildingBlock;
                    }

                    // The same as Up, one rack index further; the target rack's slot count clamps
                    // the slot the same way.
                    var targetRackIndex = GetRackIndexByRackId(currentBlock.RackId) + 1;
                    if (GetRackIdByRackIndex(targetRackIndex) != default(Guid))
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = GetRackIdByRackIndex(targetRackIndex);

                        var targetRack = _nodeInfo.GetEntityRackByRackId(GetRackIdByRackIndex(targetRackIndex));
                        if (currentBlock.SlotIndex >= targetRack.SlotInfoList.Count())
                        {
                            buildingBlock.SlotIndex = targetRack.SlotInfoList.Count() - 1;
                        }
                        else
                        {
                            buildingBlock.SlotIndex = currentBlock.SlotIndex;
                        }
                    }
                }
            }
            else
            {
                // Rack-level Up/Down works like the slot case but selects only the neighbouring
                // rack, with no slot index.
                if (direction == Keys.Up)
                {
                    var isRedundantMode = IsRedundantRackId(currentBlock.RackId);
                    if (isRedundantMode)
                    {
                        return buildingBlock;
                    }

                    var targetRackIndex = GetRackIndexByRackId(currentBlock.RackId) - 1;
                    if (GetRackIdByRackIndex(targetRackIndex) != default(Guid))
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = GetRackIdByRackIndex(targetRackIndex);
                    }
                }
                else if (direction == Keys.Down)
                {
                    var isRedundantMode = IsRedundantRackId(currentBlock.RackId);
                    if (isRedundantMode)
                    {
                        return buildingBlock;
                    }

                    var targetRackIndex = GetRackIndexByRackId(currentBlock.RackId) + 1;
                    if (GetRackIdByRackIndex(targetRackIndex) != default(Guid))
                    {
                        buildingBlock.NodeId = _nodeInfo.Id;
                        buildingBlock.RackId = GetRackIdByRackIndex(targetRackIndex);
                    }
                }
                else if (direction == Keys.Right)
                {
                    // Right from the rack itself enters its first slot.
                    buildingBlock.NodeId = _nodeInfo.Id;
                    buildingBlock.RackId = currentBlock.RackId;
                    buildingBlock.SlotIndex = 0;
                }
                else if (direction == Keys.Left)
                {
                    // Left from the rack itself enters its last slot; an empty slot list would
                    // give -1 here.
                    buildingBlock.NodeId = _nodeInfo.Id;
                    buildingBlock.RackId = currentBlock.RackId;
                    buildingBlock.SlotIndex = matchRack.SlotInfoList.Count() - 1;
                }
            }

            return buildingBlock;
        }

        /// <summary>
        /// 插入模式增加模組
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="slotIndex"></param>
        /// <param name="deviceId"></param>
        /// <param name="forReal"></param>
        /// <param name="forceInstall"></param>
        /// <returns></returns>
        public MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, int deviceId, bool forReal, bool forceInstall = false)
        {
            // Public insert-mode add. Scan, Upload and UpdateModuleLayout call it with forReal and
            // forceInstall both true; the ReturnValue is the new module's id, which they use to
            // fetch the module.
            return _nodeInfo.AddModuleToSlot(rackId, slotIndex, deviceId, forReal, forceInstall);
        }

        /// <summary>
        /// 可以新增模組到機架
        /// </summary>
        /// <returns></returns>
        public MyResult CanAddModuleToRackForShowAvailable(Guid dstRackId, int srcDeviceId)
        {
            // Delegates to the node model; the full MyResult, including any message, is returned
            // here, unlike CanAddModuleToRack.
            return _nodeInfo.CanAddModuleToRackForShowAvailable(dstRackId, srcDeviceId);
        }

        /// <summary>
        /// 移動模組
        /// </summary>
        public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, Int32? dstSlotIndex, bool forReal)
        {
            // Delegates the move, including the preview mode set by forReal, to the node model.
            return _nodeInfo.MoveModule(srcRackId, srcModuleId, dstRackId, dstSlotIndex, forReal);
        }

        /// <summary>
        /// AH站台的HW_config & Read_Packet 的擴充架判斷修正
        /// </summary>
        /// <param name="mainModuleBase"></param>
        /// <param name="configAhSeriesInfo"> PLC的HW_config </param>
        /// <param name="connectionAhSeriesInfo"> PLC的Read_Packet</param>
        public void UpdateModuleLayout(ModuleBase mainModuleBase, AhSeriesInfo configAhSeriesInfo, AhSeriesInfo connectionAhSeriesInfo)
        {
            // First pass: when the device reports fewer racks than the downloaded configuration,
            // each configured rack whose BID is greater than the reported count is marked Lost,
            // with both low ports NoLink and every module Empty. Placeholder racks
            // (DefaultModuleCut) are skipped. The comparison treats BIDs as 1-based positions;
            // example: 4 configured, 2 reported, so BIDs 3 and 4 are marked Lost.
            if (connectionAhSeriesInfo.RackInfoList.Count < configAhSeriesInfo.RackInfoList.Count)
            {
                foreach (AhSeriesRackInfo item in configAhSeriesInfo.RackInfoList)
                {
                    if (item.BID > connectionAhSeriesInfo.RackInfoList.Count)
                    {
                        // The rack for the BID is read several times below without a null check,
                        // so the configured BID has to resolve to a project rack.
                        Guid tempRackId = GetRackIdByBid(item.BID);
                        if (_nodeInfo.GetEntityRackByRackId(tempRackId).RackState != RackState.DefaultModuleCut)
                        {
                            _nodeInfo.GetEntityRackByRackId(tempRackId).RackState = RackState.Lost;
                            _nodeInfo.GetEntityRackByRackId(tempRackId).MainLowPortState = LowPortState.NoLink;
                            _nodeInfo.GetEntityRackByRackId(tempRackId).BackupLowPortState = LowPortState.NoLink;
                            foreach (var slotInfo in _nodeInfo.GetEntityRackByRackId(tempRackId).SlotInfoList)
                            {
                                if (slotInfo.ModuleInfo != null)
                                {
                                    slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                                }
                            }
                        }
                    }
                }
            }
            #region 還原機架
            // Restore pass: when the device reports fewer racks than the project holds,
            // placeholder racks added by an earlier call that the device no longer reports are
            // removed. Their DefaultModuleCut modules are deleted first, then the rack itself.
            // Failures are only logged, so the loop goes on with the next rack.
            if (connectionAhSeriesInfo.RackInfoList.Count < GetAllRackId().ToList().Count)
            {
                foreach (Guid item in GetAllRackId())
                {
                    if (_nodeInfo.GetEntityRackByRackId(item).RackState == RackState.DefaultModuleCut)
                    {
                        bool isFind = false;
                        // A placeholder rack is kept when any reported BID still maps to its id.
                        foreach (AhSeriesRackInfo configRack in connectionAhSeriesInfo.RackInfoList)
                        {
                            if (GetRackIdByBid(configRack.BID) == item)
                            {
                                isFind = true;
                                break;
                            }
                        }

                        if (!isFind)
                        {
                            foreach (ModuleBase modulebase in GetAllModuleBasesInRack(item))
                            {
                                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DefaultModuleCut)
                                {
                                    var modulebaseIndex = GetSlotIndex(item, modulebase.Id);
                                    if (!DeleteDevice(item, modulebaseIndex).Result)
                                    {
                                        // The log shows a 1-based rack number (index + 1) and the
                                        // slot index as it is.
                                        Log.Write(Level.Warning, Obledex.PLC.Language.Message.FailRecoveryOfflineSetting + "\r\nRack: " + (GetRackIndexByRackId(item) + 1) + " SlotIndex: " + modulebaseIndex);
                                    }
                                }
                            }

                            if (!RemoveRack(item))
                            {
                                Log.Write(Level.Warning, Obledex.PLC.Language.Message.FailRecoveryOfflineSetting + "\r\nRack:" + (GetRackIndexByRackId(item) + 1));
                            }
                        }
                    }
                }
            }

            #endregion 還原機架
            #region 確認 Rack 存在 及 状态


            // For a reported BID with no project rack, the main module's DDF is searched for a
            // non-main backplane whose CommnuicationRackId equals the reported RackId as four
            // uppercase hex digits (RackId 0x1A becomes "001A"). Its product code is resolved, the
            // rack is added and it is marked DefaultModuleCut, so later passes treat it as a
            // placeholder. An unknown backplane or a failed lookup skips the rack.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid moduleInfoRackId = GetRackIdByBid(rackInfo.BID);
                if (moduleInfoRackId == default(Guid))
                {
                    var modulebase = mainModuleBase.FieldBus.HardwareConfiguration;
                    ISupportBackplane backplane = modulebase.DdfInfo.UserDefine.SupportBackplaneList.FirstOrDefault(x => x.IsMainBackplane == false && x.CommnuicationRackId.Equals(rackInfo.RackId.ToString("X4")));
                    if (backplane == null)
                    {
                        continue;
                    }

                    MyResult<long> diaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + backplane.ModuleID);
                    if (diaDeviceIdResult.Result)
                    {
                        int diaDeviceId = (int)diaDeviceIdResult.ReturnValue;
                        moduleInfoRackId = AddRack(diaDeviceId, default(Guid));
                        _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).RackState = RackState.DefaultModuleCut;
                    }
                }
                else
                {
                    // The expected rack code is the main rack code for BID 1 and the extension
                    // rack code for all other BIDs; both hex strings from the rack's DDF are
                    // converted to UInt16 before comparing.
                    ushort dMainRackCode = rackInfo.BID == 1 ? _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).DdfInfo.UserDefine.MachineCode.MainRackCode.ConvertHexStringToUInt16()
                                        : _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).DdfInfo.UserDefine.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();

                    // A mismatching reported rack id marks the rack Lost. A match sets OK, except
                    // for placeholders, which keep DefaultModuleCut so the restore pass and the
                    // module passes can still recognise them.
                    if (rackInfo.RackId != dMainRackCode)
                    {
                        _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).RackState = RackState.Lost;
                    }
                    else
                    {
                        if (_nodeInfo.GetEntityRackByRackId(moduleInfoRackId).RackState != RackState.DefaultModuleCut)
                        {
                            _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).RackState = RackState.OK;
                        }                        
                    }
                }
            }
            #endregion 確認 Rack 存在 及 状态
            #region 判斷 [P1,P2] & [P3,P4] 的連線狀態

            // Port pass: placeholder racks get NotExist on both ports. Non-redundant racks set
            // only the main port from IsLink and leave the backup port as it was. Redundant racks
            // take P2 for the main port and P4 for the backup port, and fall back to IsLink when
            // that port status is missing. BIDs without a project rack are skipped.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid moduleInfoRackId = GetRackIdByBid(rackInfo.BID);
                if (moduleInfoRackId == default(Guid))
                {
                    continue;
                }
                ushort dMainRackCode = rackInfo.BID == 1 ? _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).DdfInfo.UserDefine.MachineCode.MainRackCode.ConvertHexStringToUInt16()
                                    : _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).DdfInfo.UserDefine.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();

                // Whether a rack counts as redundant depends on its role (BID 1 is main) and its
                // DDF rack code, not on the node's redundant-mode setting.
                var isRedundantMode = MapAhSeries.IsRundantRack(rackInfo.BID == 1, dMainRackCode);

                if (_nodeInfo.GetEntityRackByRackId(moduleInfoRackId).RackState == RackState.DefaultModuleCut)
                {
                    _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).MainLowPortState = LowPortState.NotExist;
                    _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).BackupLowPortState = LowPortState.NotExist;
                }
                else if (!isRedundantMode)
                {
                    _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).MainLowPortState = rackInfo.IsLink ? LowPortState.Link : LowPortState.NoLink;
                }
                else
                {
                    // AH 555冗錯機架(LowPortStatus目前沒有P2 & P4)
                    if (rackInfo.P2LowPortStatus != null)
                    {
                        if (rackInfo.P2LowPortStatus.IsLinkOn)
                        {
                            _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).MainLowPortState = LowPortState.Link;
                        }
                        else
                        {
                            _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).MainLowPortState = LowPortState.NoLink;
                        }
                    }
                    else
                    {
                        _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).MainLowPortState = rackInfo.IsLink ? LowPortState.Link : LowPortState.NoLink;
                    }

                    if (rackInfo.P4LowPortStatus != null)
                    {
                        if (rackInfo.P4LowPortStatus.IsLinkOn)
                        {
                            _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).BackupLowPortState = LowPortState.Link;
                        }
                        else
                        {
                            _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).BackupLowPortState = LowPortState.NoLink;
                        }
                    }
                    else
                    {
                        _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).BackupLowPortState = rackInfo.IsLink ? LowPortState.Link : LowPortState.NoLink;
                    }
                }
            }
            #endregion 判斷 [P1,P2] & [P3,P4] 的連線状態
            #region 模組状態修正
            // CPU state: RUN with ErrorInfo 0, 1, 2, 3 maps to InRunMode, RunModeHasErrorCode,
            // RunModeHasAlarmCode and InRunModeStop; STOP maps to the matching stop states. Any
            // other ErrorInfo counts as an error code. Example: STOP with ErrorInfo 2 gives
            // StopHasAlarmCode. Any other CPU status leaves the main module's state unchanged.
            ModuleStatus mss = connectionAhSeriesInfo.AhSystemData.CPUModuleStatus;
            switch (mss)
            {
                case ModuleStatus.RUN:
                    if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 0)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InRunMode;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 1)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunModeHasErrorCode;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 2)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunModeHasAlarmCode;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 3)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InRunModeStop;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunModeHasErrorCode;
                    }
                    break;
                case ModuleStatus.STOP:
                    if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 0)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InStopMode;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 1)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.StopModeHasErrorCode;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 2)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.StopHasAlarmCode;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 3)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InStopModeStop;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.StopModeHasErrorCode;
                    }
                    break;
                default:
                    break;
            }

            #region CPU 與 functioncard 的模組狀態修正

            // Head-slot pass: the slots that support HW_HEAD, in rack order, are matched by
            // position with the reported PowerInfoList. A placeholder rack gives DefaultModuleCut;
            // a missing entry or a PowerCode different from PowerId gives Empty; otherwise a
            // status of 0 gives HasErrorCode and anything else gives InRunMode. Example: three
            // head slots and two entries leave the third one Empty. Each head slot must hold a
            // module, since its ModuleInfo is read directly.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid moduleInfoRackId = GetRackIdByBid(rackInfo.BID);
                if (moduleInfoRackId == default(Guid))
                {
                    continue;
                }
                //1、取得本體功阿位模組
                List<SlotInfo> SlotInfoList = _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HW_HEAD)).ToList();

                // In this loop header slotIndex holds the number of head slots and x is the
                // position being checked.
                for (int slotIndex = SlotInfoList.Count, x = 0; x < slotIndex; x++)
                {
                    SlotInfo slotInfo = SlotInfoList[x];
                    if (_nodeInfo.GetEntityRackByRackId(moduleInfoRackId).RackState == RackState.DefaultModuleCut)
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.DefaultModuleCut;
                    }
                    else if (x >= rackInfo.PowerInfoList.Count)
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                    }
                    else if (slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.PowerCode.ConvertHexStringToUInt16() != rackInfo.PowerInfoList[x].PowerId)
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                    }
                    else if (x < rackInfo.PowerInfoList.Count)
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState =
                        rackInfo.PowerInfoList[x].Status == 0 ? ModuleState.HasErrorCode : ModuleState.InRunMode;
                    }
                    else
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InRunMode;
                    }
                }
            }

            // Slot pass: each reported slot is placed after the head and function-card slots. Its
            // index is the number of HW_HEAD slots plus the number of HW_FC slots plus SID minus
            // 1. Example: one head slot, one FC slot and SID 1 give slot index 2. Both counts are
            // recomputed for every reported slot.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid moduleInfoRackId = GetRackIdByBid(rackInfo.BID);
                if (moduleInfoRackId == default(Guid))
                {
                    continue;
                }
                foreach (AhSeriesSlotInfo moduleInfo in rackInfo.SlotInfoList)
                {
                    int powerInfoListCount = _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HW_HEAD)).Count();
                    int functionCardCount = _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HW_FC)).Count();
                    int slotIndex = powerInfoListCount + functionCardCount + moduleInfo.SID - 1;

                    // A ModuleID of 0x0000 counts as an empty reported slot and goes to the else
                    // branch below; any other value names a module to check or add.
                    if (moduleInfo.AhSlotBasicInformation.ModuleID != 0x0000)
                    {
                        int tempMaxIndex = _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).SlotInfoList.Count() - 1;
                        // A reported SID that would land past the rack's last slot is ignored
                        // rather than added.
                        if (slotIndex > tempMaxIndex)
                        {
                            continue;
                        }

                        var modulebase = GetModuleBaseBySlotIndex(moduleInfoRackId, slotIndex);

                        // When the project has no module at that position, the ModuleID is looked
                        // up as four hex digits for AH. If that returns -1, the "0000" device is
                        // used instead and a warning is logged. The module is force-added and
                        // marked DefaultModuleCut, so the restore logic can delete it once the
                        // device stops reporting it. A failed add skips the slot.
                        if (modulebase == null)
                        {
                            var diaDeviceId = DiaReader.GetDeviceIdByMachineCode(moduleInfo.AhSlotBasicInformation.ModuleID.ToString("X4"), "AH");

                            if (diaDeviceId == -1)
                            {
                                diaDeviceId = (int)DiaReader.GetDeviceIdByMachineCode("0000", "AH");
                                Log.Write(Level.Warning, Obledex.PLC.Language.Message.UnknowDeviceType);
                            }
                            if (!AddModuleToSlot(moduleInfoRackId, slotIndex, (int)diaDeviceId, true, true).Result)
                            {
                                continue;
                            }
                            GetModuleBaseBySlotIndex(moduleInfoRackId, slotIndex).FieldBus.HardwareConfiguration.ModuleState = ModuleState.DefaultModuleCut;
                        }
                        else
                        {
                            // An existing module on a placeholder rack becomes a placeholder too.
                            // A placeholder module on a real rack is left untouched. A module
                            // whose DDF ModuleCode differs from the reported ModuleID is marked
                            // Empty, meaning the project and the device disagree.
                            if (_nodeInfo.GetEntityRackByRackId(moduleInfoRackId).RackState == RackState.DefaultModuleCut)
                            {
                                modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.DefaultModuleCut;
                            }
                            else
                            {
                                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DefaultModuleCut)
                                {
                                    continue;
                                }
                                if (modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16() != moduleInfo.AhSlotBasicInformation.ModuleID)
                                {
                                    modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                                }
                                else
                                {
                                    // error is 1 for any nonzero ModuleErrorCode. countmode reads
                                    // bits 10 and 11, because the shift binds tighter than the
                                    // mask. Example: 0x0C00 gives countmode 3 and an error state;
                                    // 0x0005 gives countmode 0 and a HasCodeToRecord state. A
                                    // ModuleStatus of EXECUCTION selects the stop-mode states
                                    // here, and any other status selects the run-mode states.
                                    int error = (moduleInfo.AhSlotBasicInformation.ModuleErrorCode == 0) ? 0 : 1;
                                    int countmode = (moduleInfo.AhSlotBasicInformation.ModuleErrorCode) >> 10 & 0x0003;
                                    if (error == 0)
                                    {
                                        if (moduleInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.EXECUCTION)
                                        {
                                            modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InStopMode;
                                        }
                                        else
                                        {
                                            modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InRunMode;
                                        }
                                    }
                                    else if (countmode == 0)
                                    {
                                        if (moduleInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.EXECUCTION)
                                        {
                                            modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InStopModeHasCodeToRecord;
                                        }
                                        else
                                        {
                                            modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InRunModeHasCodeToRecord;
                                        }
                                    }
                                    else
                                    {
                                        if (moduleInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.EXECUCTION)
                                        {
                                            modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.StopModeHasErrorCode;
                                        }
                                        else
                                        {
                                            modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunModeHasErrorCode;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty report deletes a placeholder module at that position (a failed
                        // delete is only logged) and marks a real module Empty.
                        var modulebase = GetModuleBaseBySlotIndex(moduleInfoRackId, slotIndex);
                        if (modulebase != null)
                        {
                            if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DefaultModuleCut)
                            {
                                if (!DeleteDevice(moduleInfoRackId, slotIndex).Result)
                                {
                                    Log.Write(Level.Warning, Obledex.PLC.Language.Message.FailRecoveryOfflineSetting + "\r\nRack:" + rackInfo.BID + "SlotIndex: " + slotIndex);
                                }
                            }
                            else
                            {
                                modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                            }
                        }
                    }
                    // When the rack has more slots that support some type other than HW_HEAD or
                    // HW_FC than the device reported, every slot from (head and FC slot count +
                    // reported count) to the end is marked Empty. Example: 2 fixed slots, 12
                    // others and 8 reported slots give indices 10 to 13. This check repeats for
                    // each reported slot.
                    if (_nodeInfo.GetEntityRackByRackId(moduleInfoRackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y != DetailModuleType.HW_HEAD && y != DetailModuleType.HW_FC)).Count() > rackInfo.SlotInfoList.Count)
                    {
                        int currentSlotIndex = _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HW_HEAD || y == DetailModuleType.HW_FC)).Count();
                        for (int i = _nodeInfo.GetEntityRackByRackId(moduleInfoRackId).SlotInfoList.Count(), index = currentSlotIndex + rackInfo.SlotInfoList.Count; index < i; index++)
                        {
                            var modulebase = GetModuleBaseBySlotIndex(moduleInfoRackId, index);
                            if (modulebase != null)
                            {
                                modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                            }
                        }
                    }
                }
            }
            #endregion CPU 與 functioncard 的模組狀態修正
            
            // The redundant rack is checked only when redundant mode is reported as enabled; null
            // or false skips the whole block.
            var isReGrade = IsEnableRedundantMode();
            if (isReGrade.HasValue && isReGrade.Value)
            {
                // With no slave rack reported, the redundant rack is treated like a missing rack:
                // Lost, both ports NoLink, and every module Empty.
                if (connectionAhSeriesInfo.SlaveRackInfoList.Count == 0)
                {
                    _nodeInfo.RedundantRackInfo.RackState = RackState.Lost;
                    _nodeInfo.RedundantRackInfo.MainLowPortState = LowPortState.NoLink;
                    _nodeInfo.RedundantRackInfo.BackupLowPortState = LowPortState.NoLink;
                    foreach (var slotInfo in _nodeInfo.RedundantRackInfo.SlotInfoList)
                    {
                        if (slotInfo.ModuleInfo != null)
                        {
                            slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                        }
                    }
                }
                else
                {
                    // Only the first reported slave rack is used, compared against the redundant
                    // rack's main rack code rather than an extension rack code.
                    var redundantRack = connectionAhSeriesInfo.SlaveRackInfoList[0];
                    var slaveRackCode = _nodeInfo.RedundantRackInfo.DdfInfo.UserDefine.MachineCode
                                    .MainRackCode.ConvertHexStringToUInt16();

                    if (redundantRack.RackId != slaveRackCode)
                    {
                        _nodeInfo.RedundantRackInfo.RackState = RackState.Lost;
                    }
                    else
                    {
                        _nodeInfo.RedundantRackInfo.RackState = RackState.OK;
                    }

                    // The redundant rack is passed to IsRundantRack as a main rack; the P2/P4
                    // fallback rules match the ones used for redundant racks in the port pass
                    // above.
                    if (!MapAhSeries.IsRundantRack(true, slaveRackCode))
                    {
                        _nodeInfo.RedundantRackInfo.MainLowPortState
                        = redundantRack.IsLink ? LowPortState.Link : LowPortState.NoLink;
                    }
                    else
                    {
                        if (redundantRack.P2LowPortStatus != null)
                        {
                            if (redundantRack.P2LowPortStatus.IsLinkOn)
                            {
                                _nodeInfo.RedundantRackInfo.MainLowPortState = LowPortState.Link;
                            }
                            else
                            {
                                _nodeInfo.RedundantRackInfo.MainLowPortState = LowPortState.NoLink;
                            }
                        }
                        else
                        {
                            _nodeInfo.RedundantRackInfo.MainLowPortState
                            = redundantRack.IsLink ? LowPortState.Link : LowPortState.NoLink;
                        }

                        if (redundantRack.P4LowPortStatus != null)
                        {
                            if (redundantRack.P4LowPortStatus.IsLinkOn)
                            {
                                _nodeInfo.RedundantRackInfo.BackupLowPortState = LowPortState.Link;
                            }
                            else
                            {
                                _nodeInfo.RedundantRackInfo.BackupLowPortState = LowPortState.NoLink;
                            }
                        }
                        else
                        {
                            _nodeInfo.RedundantRackInfo.BackupLowPortState
                            = redundantRack.IsLink ? LowPortState.Link : LowPortState.NoLink;
                        }
                    }


                    //備援機上單一注入模組資訊
                    List<SlotInfo> powerModuleInfoList = _nodeInfo.RedundantRackInfo
                    .SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HW_HEAD)).ToList();
                    // The power slots of the redundant rack follow the same positional matching as
                    // in the head-slot pass, but there is no placeholder-rack case here.
                    var backPowerModuleInfoListCount = powerModuleInfoList.Count();
                    for (int x = 0; x < backPowerModuleInfoListCount; x++)
                    {
                        SlotInfo bSlotInfo = powerModuleInfoList[x];
                        if (x >= redundantRack.PowerInfoList.Count)
                        {
                            bSlotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                        }
                        else if (bSlotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.PowerCode.ConvertHexStringToUInt16() != redundantRack.PowerInfoList[x].PowerId)
                        {
                            bSlotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                        }
                        else if (x < redundantRack.PowerInfoList.Count)
                        {
                            bSlotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState =
                            redundantRack.PowerInfoList[x].Status == 0 ? ModuleState.HasErrorCode : ModuleState.InRunMode;
                        }
                        else
                        {
                            bSlotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState =
                            ModuleState.InRunMode;
                        }
                    }
                    //備份機本體CPU模組状態
                    GetModuleBaseBySlotIndex(_nodeInfo.RedundantRackInfo.Id,
                    backPowerModuleInfoListCount).FieldBus
                    .HardwareConfiguration.ModuleState = ModuleState.InRunMode;

                    //備援機上一般模組資訊
                    foreach (AhSeriesSlotInfo moduleInfo in redundantRack.SlotInfoList)
                    {
                        // General slots of the redundant rack follow the same index formula and
                        // state rules as the main slot pass. The slot directly after the power
                        // slots, at the index equal to their count, has just been forced to
                        // InRunMode as the backup CPU.
                        var backCPUModuleInfoListCount = _nodeInfo.RedundantRackInfo.SlotInfoList
                        .Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HW_FC)).Count();

                        int backSlotIndex = backPowerModuleInfoListCount + backCPUModuleInfoListCount + moduleInfo.SID - 1;

                        if (moduleInfo.AhSlotBasicInformation.ModuleID != 0x0000)
                        {
                            int backTempMaxIndex = _nodeInfo.RedundantRackInfo.SlotInfoList.Count() - 1;
                            // Reported slots beyond the redundant rack's last slot are ignored.
                            if (backSlotIndex > backTempMaxIndex)
                            {
                                continue;
                            }

                            var backmodulebase = GetModuleBaseBySlotIndex(_nodeInfo.RedundantRackInfo.Id, backSlotIndex);

                            // The unknown-device fallback, forced add and DefaultModuleCut marking
                            // match the main slot pass, so the same cleanup rules apply later.
                            if (backmodulebase == null)
                            {
                                var diaDeviceId = DiaReader.GetDeviceIdByMachineCode(moduleInfo.AhSlotBasicInformation.ModuleID.ToString("X4"), "AH");

                                if (diaDeviceId == -1)
                                {
                                    diaDeviceId = (int)DiaReader.GetDeviceIdByMachineCode("0000", "AH");
                                    Log.Write(Level.Warning, Obledex.PLC.Language.Message.UnknowDeviceType);
                                }

                                if (!AddModuleToSlot(_nodeInfo.RedundantRackInfo.Id, backSlotIndex, (int)diaDeviceId, true, true).Result)
                                {
                                    continue;
                                }

                                GetModuleBaseBySlotIndex(_nodeInfo.RedundantRackInfo.Id, backSlotIndex).FieldBus.HardwareConfiguration.ModuleState = ModuleState.DefaultModuleCut;
                            }
                            else
                            {
                                // Placeholder modules keep their state; unlike the main racks,
                                // there is no placeholder-rack branch here that could turn a real
                                // module into one.
                                if (backmodulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DefaultModuleCut)
                                {
                                    continue;
                                }

                                if (backmodulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16() != moduleInfo.AhSlotBasicInformation.ModuleID)
                                {
                                    backmodulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                                }
                                else
                                {
                                    // Same decoding as above: any nonzero code is an error, and
                                    // bits 10 and 11 choose between "code to record" and "error
                                    // code".
                                    int error = (moduleInfo.AhSlotBasicInformation.ModuleErrorCode == 0) ? 0 : 1;
                                    int countmode = (moduleInfo.AhSlotBasicInformation.ModuleErrorCode) >> 10 & 0x0003;
                                    if (error == 0)
                                    {
                                        if (moduleInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.EXECUCTION)
                                        {
                                            backmodulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InStopMode;
                                        }
                                        else
                                        {
                                            backmodulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InRunMode;
                                        }
                                    }
                                    else if (countmode == 0)
                                    {
                                        if (moduleInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.EXECUCTION)
                                        {
                                            backmodulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InStopModeHasCodeToRecord;
                                        }
                                        else
                                        {
                                            backmodulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.InRunModeHasCodeToRecord;
                                        }
                                    }
                                    else
                                    {
                                        if (moduleInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.EXECUCTION)
                                        {
                                            backmodulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.StopModeHasErrorCode;
                                        }
                                        else
                                        {
                                            backmodulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunModeHasErrorCode;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An empty report on the redundant rack deletes a placeholder module
                            // or marks a real one Empty; the log line names the rack "Redundant".
                            var backModuleBase = GetModuleBaseBySlotIndex(_nodeInfo.RedundantRackInfo.Id, backSlotIndex);
                            if (backModuleBase != null)
                            {
                                if (backModuleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DefaultModuleCut)
                                {
                                    if (!DeleteDevice(_nodeInfo.RedundantRackInfo.Id, backSlotIndex).Result)
                                    {
                                        Log.Write(Level.Warning, Obledex.PLC.Language.Message.FailRecoveryOfflineSetting + "\r\nRack: Redundant SlotIndex: " + backSlotIndex);
                                    }
                                }
                                else
                                {
                                    backModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                                }
                            }
                        }
                        // Trailing slots beyond the reported count are marked Empty, computed as
                        // for the main racks and repeated per reported slot.
                        if (_nodeInfo.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y != DetailModuleType.HW_HEAD && y != DetailModuleType.HW_FC)).Count() > redundantRack.SlotInfoList.Count)
                        {
                            int backCurrentSlotIndex = _nodeInfo.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HW_HEAD || y == DetailModuleType.HW_FC)).Count();
                            for (int i = _nodeInfo.RedundantRackInfo.SlotInfoList.Count(), Index = backCurrentSlotIndex + redundantRack.SlotInfoList.Count; Index < i; Index++)
                            {
                                var modulebase = GetModuleBaseBySlotIndex(_nodeInfo.RedundantRackInfo.Id, Index);
                                if (modulebase != null)
                                {
                                    modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Empty;
                                }
                            }
                        }
                    }
                }
            }

            #endregion 模組状態修正
        }

        /// <summary>
        /// 交換模組
        /// </summary>
        public MyResult SwapModule(Guid aRackId, int? aSlotIndex, Guid aModuleId, Guid bRackId, int? bSlotIndex, Guid bModuleId, bool forReal)
        {
            // Delegates the swap, including the preview mode set by forReal, to the node model.
            return _nodeInfo.SwapModule(aRackId, aSlotIndex, aModuleId, bRackId, bSlotIndex, bModuleId, forReal);
        }

        /// <summary>
        /// 取得專案檔格式的機架資訊
        /// </summary>
        public List<ProjectEntityRack> GetProjectEntityRackInfoList()
        {
            // Returns the node model's project-file rack list unchanged.
            return _nodeInfo.GetProjectEntityRackInfoList();
        }

        /// <summary>
        /// 取得暫存檔
        /// </summary>
        /// <returns></returns>
        public TemporaryFile GetTemporaryFile()
        {
            // This is the same TemporaryFile whose IsStopPlc and AccessCode Download passes to the
            // communication layer.
            return _nodeInfo.TemporaryFile;
        }

        /// <summary>
        /// TagName: every module gets "{DetailModuleType}_AH_{rack}_{slot}" from
        /// GetModuleLocation's values; a module of type T at rack 0, slot 3 gets "T_AH_0_3".
        /// TagDescription: only As04Sil modules are handled, and each of their IO-Link devices that
        /// implements IIOLinkDeviceProcessData gets the same form plus "_{PortId}". Any other tag
        /// type throws NotImplementedException. skipAlreadyExist and the node's AutoCorrectTagName
        /// are passed to each setter.
        /// </summary>
        public override bool SetDefaultTagName(Guid nodeId, TagType tagType, bool skipAlreadyExist)
        {
            switch (tagType)
            {
                // TagName 是模組所有
                case TagType.TagName:
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        GetModuleLocation(moduleBase, out var rackIndex, out var slotIndex);
                        var hardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
                        var name = string.Format("{0}_AH_{1}_{2}", hardwareConfiguration.ProductInfo.DetailModuleType
                            , rackIndex, slotIndex);
                        hardwareConfiguration.TagBehavior
                            .SetDefaultName(name, skipAlreadyExist, _nodeInfo.AutoCorrectTagName);
                    }
                    break;
                // TagDescription 是連線裝置的所有，包含主模組
                case TagType.TagDescription:
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        var hardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;

                        GetModuleLocation(moduleBase, out var rackIndex, out var slotIndex);

                        if (hardwareConfiguration is DeviceBase.As04Sil as04Sil)
                        {
                            foreach (var device in as04Sil.IoLinkMaster.DeviceList)
                            {
                                if (device is DeviceBase.IIOLinkDeviceProcessData processData)
                                {
                                    var name = $"{hardwareConfiguration.ProductInfo.DetailModuleType}_AH_{rackIndex}_{slotIndex}_{device.PortId}";
                                    processData.SetDefaultName(name, skipAlreadyExist, _nodeInfo.AutoCorrectTagName);
                                }
                            }
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException();

            }

            return true;
        }
        #endregion


        #region < Private Methods >
        /// <summary>
        /// Turns the node model's bool into a MyResult with no message; shared by CopyRack and
        /// CutRack.
        /// </summary>
        MyResult CopyCutRack(bool isCut, Guid rackId)
        {
            var isSuccess = _nodeInfo.CopyCutRack(isCut, rackId);
            return new MyResult() { Result = isSuccess };
        }

        /// <summary>
        /// Re-adds an existing ModuleInfo object instead of creating one from a device id;
        /// ReplaceModule uses it to put the original module back, passing false as the final flag.
        /// </summary>
        MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, ModuleInfo moduleInfo)
        {
            return _nodeInfo.AddModuleToSlot(rackId, slotIndex, moduleInfo, false);
        }

        /// <summary>
        /// Reads the stored copy/cut source. A missing source or a missing source module fails with
        /// an empty message. A cut pasted onto its own slot fails on a real paste (after clearing
        /// the cut state) and returns the source block in a preview. A cut pasted elsewhere is
        /// checked in a preview or performed for real. A copy is handed to PasteCopyModule with
        /// forReal. A null slotIndex throws from .Value.
        /// </summary>
        MyResult<BuildingBlock> PasteModule(Guid rackId, int? slotIndex, bool forReal)
        {
            var source = GetCopyCutSource();
            if (source == null)
            {
                return MyResult<BuildingBlock>.Failure(String.Empty);
            }

            // Fetched before ClearState is declared because the local function captures it;
            // ClearState is called only after the null check below.
            var sourceModuleBase = GetModuleBase(source.Element.RackId, source.Element.ModuleId);

            // Undoes the cut marking: the module's state goes back to None, every function-card
            // slot loses its IsCut flag and the source is emptied, so a later paste finds nothing.
            void ClearState()
            {
                sourceModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.None;
                (sourceModuleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                source.Clear();
            }

            if (sourceModuleBase == null)
            {
                return MyResult<BuildingBlock>.Failure(String.Empty);
            }
            if (source.IsCut == true)
            {
                // The same rack id and slot index as the cut source means pasting onto itself.
                if (slotIndex.Value == source.Element.SlotIndex.Value && rackId == source.Element.RackId)
                {
                    if (forReal == true)
                    {
                        ClearState();

                        return MyResult<BuildingBlock>.Failure(Obledex.PLC.Language.Message.PasteCutModuleFail);
                    }
                    return MyResult<BuildingBlock>.OK(new BuildingBlock { 
                        NodeId = source.Element.NodeId,
                        RackId = source.Element.RackId,
                        ModuleId = source.Element.ModuleId,
                    });
                }
                else
                {
                    if (forReal == false)
                    {
                        return _nodeInfo.CanPasteCutModule(rackId, slotIndex.Value);
                    }
                    return _nodeInfo.PasteCutModule(rackId, slotIndex.Value);
                }
            }
            return _nodeInfo.PasteCopyModule(rackId, slotIndex.Value, forReal);
        }
        #endregion

        /// <summary>
        /// AH Com的轉換為IHwCommunication
        /// </summary>
        public IHwCommunication GetHwCommunication()
        {
            // The Download, Scan and Upload members are explicit interface implementations, so
            // callers can reach them only through an IHwCommunication reference such as this one.
            return this;
        }

        /// <summary>
        /// AH下載機制IHwCommunication.Download
        /// </summary>
        MyResult IHwCommunication.Download
            (
                Action<int> progressNotify,
                object downloadData,
                ReferenceBool isTaskCanceled,
                bool compareFirmwareAndDdfVersion,
                bool isNeedPreDownload,
                bool isNeedPostDownload
            )
        {
            // SlaveID is cast to short. downloadData must be an AhSeriesInfo, or the `as` cast
            // hands null on. A single business-logic instance runs every phase, so
            // LastErrorMessage always comes from the phase that failed. The firmware/DDF
            // comparison given to PreHwDownload comes from the main module's ModuleVersionInfo.
            var slaveId = (short)ConnectorSetting.SlaveID;
            var ahSeriesInfo = downloadData as AhSeriesInfo;
            var moduleBase = GetMainModuleBase();
            var ahStructureDownload = GetAhStructureDownload(moduleBase);
            var ahSeriesBusinessLogic = GetAhSeriesBusinessLogic();
            var temporaryFile = _nodeInfo.TemporaryFile;

            //準備階段與確認階段不允許停止，直到下載階段才允許停止
            if (isNeedPreDownload)
            {
                // IsStopPlc is reset before the preparation phase; the same ReferenceBool and
                // AccessCode from the temporary file are then shared with HwDownload and
                // PostHwDownload.
                temporaryFile.IsStopPlc.Value = false;
                if (!ahSeriesBusinessLogic.PreHwDownload(
                        slaveId,
                        ahStructureDownload,
                        ahSeriesInfo,
                        progressNotify,
                        isTaskCanceled,
                        temporaryFile.IsStopPlc,
                        temporaryFile.AccessCode,
                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion
                    )
                )
                {
                    return MyResult.Failure(ahSeriesBusinessLogic.LastErrorMessage);
                }
            }

            //暫時取用共同存取碼
            if (!ahSeriesBusinessLogic.HwDownload(slaveId, ahStructureDownload, ahSeriesInfo, temporaryFile.AccessCode, progressNotify, isTaskCanceled))
            {
                return MyResult.Failure(ahSeriesBusinessLogic.LastErrorMessage);
            }

            // The post phase runs only when requested, because of short-circuit evaluation; it
            // receives the IsStopPlc value left by the earlier phases.
            if (isNeedPostDownload && !ahSeriesBusinessLogic.PostHwDownload(slaveId, temporaryFile.IsStopPlc, temporaryFile.AccessCode))
            {
                return MyResult.Failure(ahSeriesBusinessLogic.LastErrorMessage);
            }

            // Progress jumps to 100 only when every requested phase succeeded; on failure no final
            // progress is reported.
            if (progressNotify != null)
            {
                progressNotify(100);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// AH掃描機制IHwCommunication.Scan
        /// </summary>
        MyResult IHwCommunication.Scan(
            Action<int> progressNotify, 
            out Func<bool> implementResult, 
            ReferenceBool isTaskCanceled,
            bool compareControllerFwAndDdfVersion,
            bool setDefaultParameter
            )
        {
            // Runs in two steps: the device scan happens now and fills ahSeriesScanInfo. On
            // success, implementResult is set to a closure that rebuilds the node from that info
            // when the caller runs it. On failure implementResult stays null and the error comes
            // from the business-logic instance.
            AhSeriesInfo ahSeriesScanInfo = null;
            implementResult = null;

            var slaveId = (short)ConnectorSetting.SlaveID;
            var mainModuleBase = GetMainModuleBase();
            var ahStructureGetDeviceDataAndCheck = GetAhStructureScan(mainModuleBase);
            var ahSeriesBusinessLogic = GetAhSeriesBusinessLogic();
            var scanResult = ahSeriesBusinessLogic
                .Scan(slaveId, ahStructureGetDeviceDataAndCheck, progressNotify, out ahSeriesScanInfo, isTaskCanceled);
            if (!scanResult)
            {
                return MyResult.Failure(ahSeriesBusinessLogic.LastErrorMessage);
            }

            implementResult = () =>
            {
                if (!scanResult)
                {
                    return true;
                }

                // The rebuild starts from an empty node. Notifications are suspended inside the
                // try/finally, so they resume even when the closure returns false early or throws
                // NotSupportedException.
                ClearAllModule(false);
                GlobalMyEventHandlerNotify.SuspendNotify();
                try
                {
                    for (int rackIndex = 0; rackIndex < ahSeriesScanInfo.RackInfoList.Count; rackIndex++)
                    {
                        Int64 dionDeviceId = 0;
                        var moduleInfoRackId = default(Guid);

                        #region 載入Rack
                        // BID 1 reuses the existing main rack and swaps its type through
                        // ReplaceRackInfo, which may ask the user. Other BIDs are appended with
                        // AddRack. In both cases the backplane is chosen by the main/extension
                        // flag and the four-digit hex RackId, and a missing backplane or failed
                        // lookup skips the rack.
                        if (ahSeriesScanInfo.RackInfoList[rackIndex].BID == 1)
                        {
                            moduleInfoRackId = GetRackIdByBid(ahSeriesScanInfo.RackInfoList[rackIndex].BID);
                            if (moduleInfoRackId == default(Guid))
                            {
                                continue;
                            }
                            var modulebase = mainModuleBase.FieldBus.HardwareConfiguration;
                            var ms = modulebase.DdfInfo.UserDefine.SupportBackplaneList.FirstOrDefault(x => x.IsMainBackplane == true
                                && x.CommnuicationRackId.Equals(ahSeriesScanInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            if (ms == null)
                            {
                                continue;
                            }
                            MyResult<long> diaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + ms.ModuleID);
                            if (diaDeviceIdResult.Result)
                            {
                                var dRackId = (int)diaDeviceIdResult.ReturnValue;
                                ReplaceRackInfo(moduleInfoRackId, dRackId);
                            }
                            else { continue; }
                        }
                        else
                        {
                            var modulebase = mainModuleBase.FieldBus.HardwareConfiguration;
                            var ms = modulebase.DdfInfo.UserDefine.SupportBackplaneList.FirstOrDefault(x => x.IsMainBackplane == false
                                && x.CommnuicationRackId.Equals(ahSeriesScanInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            if (ms == null)
                            {
                                continue;
                            }
                            MyResult<long> diaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + ms.ModuleID);
                            if (diaDeviceIdResult.Result)
                            {
                                var dRackId = (int)diaDeviceIdResult.ReturnValue;
                                moduleInfoRackId = AddRack(dRackId, default(Guid));
                            }
                            else { continue; }
                        }
                        #endregion 載入Rack

                        #region 載入模組
                        // Modules are loaded only when a rack id was obtained and the device
                        // reported at least one slot; a rack with no reported slots keeps its
                        // default content.
                        if ((moduleInfoRackId != default(Guid)) && ahSeriesScanInfo.RackInfoList[rackIndex].SlotInfoList.Any())
                        {
                            #region 放入CPU與 FunctionCard

                            {
                                // Each power entry replaces the module already at slot powerIndex.
                                // For AhXxEmc, the product code is built from a fixed prefix plus
                                // PowerId as two hex digits, and a failed lookup throws
                                // NotSupportedException. For other CPUs, PowerId 0 or an unknown
                                // code (-1) leaves that slot as it is.
                                if (ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList.Any())
                                {
                                    for (int powerIndex = 0; powerIndex < ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList.Count; powerIndex++)
                                    {
                                        //CPU模組
                                        if (mainModuleBase.FieldBus.HardwareConfiguration is AhXxEmc)
                                        {
                                            var tempPowerCode = "0x0000000110";
                                            var powerCpuInfo = ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList[powerIndex].PowerId;
                                            var result = DiaReader.GetDiaDeviceIdByProdCode(tempPowerCode + powerCpuInfo.ToString("X2"));
                                            if (!result.Result)
                                            {
                                                throw new NotSupportedException();
                                            }
                                            dionDeviceId = result.ReturnValue;
                                        }
                                        else
                                        {
                                            var powerInfo = ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList[powerIndex].PowerId;
                                            if (powerInfo == 0)
                                            {
                                                continue;
                                            }
                                            var tempPowerCode = powerInfo.ToString("X4");
                                            dionDeviceId = DiaReader.GetDeviceIdByMachineCodePwr("AH", tempPowerCode);
                                            if(dionDeviceId == -1)
                                            {
                                                continue;
                                            }
                                            //這是替換不是加入，要加入主要模組                                            

                                        }
                                        // The slot at powerIndex must already hold a module, since
                                        // its Id is read to address the replacement.
                                        var addR = GetSlotModuleBase(moduleInfoRackId, powerIndex);
                                        var routeInfo = new BuildingBlock { RackId = moduleInfoRackId, ModuleId = addR.Id, SlotIndex = powerIndex };
                                        var replaceResult = ReplaceModule(routeInfo, (int)dionDeviceId, true);

                                        // Any failed replacement clears every module and ends the
                                        // closure with false, so the node is not left half-built.
                                        if (!replaceResult.Result)
                                        {
                                            ClearAllModule(false);
                                            Log.Write(Level.Error, replaceResult.ErrorMessage);
                                            return false;
                                        }
                                    }
                                }
                            }


                            #endregion

                            // For each reported slot, ModuleID 0 is skipped. An unknown ModuleID
                            // falls back to the "0000" device with "AS" and sets
                            // useDefaultAhsDevice, which later skips the version handling. The
                            // target is the power entry count plus slotIndex, plus one if the rack
                            // already holds a group master or main module. Example: 2 power
                            // entries, slotIndex 0 and a main module give slot 3.
                            for (int slotIndex = 0; slotIndex < ahSeriesScanInfo.RackInfoList[rackIndex].SlotInfoList.Count; slotIndex++)
                            {
                                AhSeriesSlotInfo info = ahSeriesScanInfo.RackInfoList[rackIndex].SlotInfoList[slotIndex];
                                if (info == null)
                                {
                                    continue;
                                }

                                int id = info.AhSlotBasicInformation.ModuleID;
                                if (id == 0)
                                {
                                    continue;
                                }
                                
                                dionDeviceId = DiaReader.GetDeviceIdByMachineCode(id.ToString("X4"), "AH");
                                var useDefaultAhsDevice = false;
                                if (dionDeviceId == -1)
                                {
                                    dionDeviceId = (int)DiaReader.GetDeviceIdByMachineCode("0000", "AS");
                                    useDefaultAhsDevice = true;
                                }

                                int bs = ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList.Count + slotIndex;
                                if (GetModuleBaseListByRack(moduleInfoRackId).FirstOrDefault(x=>x.IsGroupMaster || x.IsMainModule) != null)
                                {
                                    bs++;
                                }
                                var addResult = AddModuleToSlot(moduleInfoRackId, bs, (int)dionDeviceId, true, true);

                                if (!addResult.Result)
                                {
                                    ClearAllModule(false);
                                    Log.Write(Level.Error, addResult.ErrorMessage);
                                    return false;
                                }
                                var moduleBase = GetModuleBase(moduleInfoRackId, addResult.ReturnValue);
                                if (!useDefaultAhsDevice)
                                {
                                    // The firmware version comes from the last two bytes of the
                                    // reported version. The module switches to the most compatible
                                    // DDF version. A firmware older than the resulting DDF version
                                    // gets the warning comment; otherwise a major.minor mismatch
                                    // gets the real-version comment.
                                    var version = DataConvert.GetDdfVersionFromLast2Bytes((int)info.AhSlotBasicInformation.Version);

                                    moduleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(version);
                                    if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(moduleBase, version))
                                    {
                                        SetModuleDdfVersionWarningText(moduleBase, version);
                                    }
                                    else if (!IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(moduleBase, version))
                                    {
                                        SetModuleFiwmareText(moduleBase, version);
                                    }
                                }

                                // Device parameters are applied only when config data was read and
                                // the caller did not ask for defaults; a failed apply clears every
                                // module and ends the closure with false.
                                if (info.ConfigData.Any() && !setDefaultParameter)
                                {
                                    var setParamResult = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Scan, info.ConfigData);
                                    if (!setParamResult.Result)
                                    {
                                        ClearAllModule(false);
                                        Log.Write(Level.Error, setParamResult.ErrorMessage);
                                        return false;
                                    }
                                }
                            }
                        }
                        #endregion 
                    }

                    // Compilation runs once, after all racks and modules are rebuilt and still
                    // inside the try, so notifications resume only after it.
                    _nodeInfo.CompileHardwareConfiguration();
                }
                finally
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                }
                return true;
            };

            return MyResult.OK();
        }

        /// <summary>
        /// AH上傳機制IHwCommunication.Upload
        /// </summary>
        MyResult IHwCommunication.Upload(
            Action<int> progressNotify, 
            out Func<bool> implementResult, 
            ReferenceBool isTaskCanceled,
            bool compareControllerFwAndDdfVersion)
        {
            // Same two-step pattern as Scan. The device upload runs now, and the closure rebuilds
            // the node using ClearAllModule(true), CPU parameters, the data-exchange table, racks,
            // modules, device ranges and parameter mappings.
            implementResult = null;
            var mainModuleBase = GetMainModuleBase();
            var slaveId = (short)ConnectorSetting.SlaveID;
            var ahStructureUpload = GetAhStructureUpload(mainModuleBase);
            var ahSeriesBusinessLogic = GetAhSeriesBusinessLogic();
            var result = ahSeriesBusinessLogic.Upload(slaveId, ahStructureUpload, progressNotify, out var ahSeriesUploadInfo, isTaskCanceled);
            if (!result)
            {
                return MyResult.Failure(ahSeriesBusinessLogic.LastErrorMessage);
            }

            implementResult = () =>
            {
                if (!result)
                {
                    return true;
                }

                // For Ah5x0 CPU numbers the main module moves to the most compatible DDF version
                // for CPUModuleVer and may get the real-version comment. Other CPUs are set
                // directly to the reported DDFVer, with no comment.
                ClearAllModule(true);

                // Controller FW
                if (MapAhSeries.IsAh5x0(ahSeriesUploadInfo.AhSystemData.CPUModuleNo))
                {
                    var version = DataConvert.GetDdfVersionFromLast2Bytes((int)ahSeriesUploadInfo.AhSystemData.CPUModuleVer);
                    mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(version);
                    if (!IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(mainModuleBase, version))
                    {
                        SetModuleFiwmareText(mainModuleBase, version);
                    }
                }
                else
                {
                    var version = DataConvert.GetDdfVersionFromLast2Bytes((int)ahSeriesUploadInfo.AhSystemData.DDFVer);
                    mainModuleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(version);
                }

                //處理參數資訊
                #region < 處理模組的參數資訊 >
                foreach (var item in ahSeriesUploadInfo.CpuSlotInfo.ParameterInfoList)
                {
                    // Each CPU parameter area is keyed as "0x" plus four hex digits, and its data
                    // words are joined as four hex digits each. Example: AreaCode 0x12 with data
                    // [1, 0xABCD] gives "0x0012" and "0001ABCD".
                    var formatString = "0x" + item.AreaCode.ToString("X4");

                    var inputHex = string.Empty;
                    foreach (var value in item.DataList)
                    {
                        inputHex += value.ToString("X4");
                    }
                    ((IAhCpuParameter)mainModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAreaCode(formatString, inputHex);
                }
                #endregion
                //dataExchange new
                if (!MapAhSeries.IsAh5x0(ahSeriesUploadInfo.AhSystemData.CPUModuleNo))
                {
                    // Non-Ah5x0 CPUs take the plain DataExchangeList; Ah5x0 CPUs take the separate
                    // Ah5x0DataExchangeList.
                    mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(ahSeriesUploadInfo.CpuSlotInfo.DataExchangeList);
                }
                else
                {
                    mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(
                        ahSeriesUploadInfo.CpuSlotInfo.Ah5x0DataExchangeList);
                }
                
                //處理機架與模組的資訊
                #region < 處理機架與模組的資訊 >
                try
                {
                    // Notifications are suspended inside the try here, and the finally below
                    // resumes them on every exit path of the block.
                    GlobalMyEventHandlerNotify.SuspendNotify();
                    for (int rackIndex = 0; rackIndex < ahSeriesUploadInfo.RackInfoList.Count; rackIndex++)
                    {
                        Int64 dionDeviceId = 0;
                        var moduleInfoRackId = default(Guid);

                        #region 載入Rack
                        // As in Scan, BID 1 swaps the type of the existing main rack and other
                        // BIDs append new racks, using the backplane chosen by the main/extension
                        // flag and the four-digit hex RackId.
                        if (ahSeriesUploadInfo.RackInfoList[rackIndex].BID == 1)
                        {
                            moduleInfoRackId = GetRackIdByBid(ahSeriesUploadInfo.RackInfoList[rackIndex].BID);
                            if (moduleInfoRackId == default(Guid))
                            {
                                continue;
                            }
                            ISupportBackplane backplane = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.SupportBackplaneList
                                .FirstOrDefault(x => x.IsMainBackplane == true && x.CommnuicationRackId.Equals(ahSeriesUploadInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            MyResult<long> diaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + backplane.ModuleID);
                            if (diaDeviceIdResult.Result == true)
                            {
                                int diaDeviceId = (int)diaDeviceIdResult.ReturnValue;
                                ReplaceRackInfo(moduleInfoRackId, diaDeviceId);
                            }
                            else { continue; }
                        }
                        else
                        {
                            ISupportBackplane backplane = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.SupportBackplaneList
                                .FirstOrDefault(x => x.IsMainBackplane == false && x.CommnuicationRackId.Equals(ahSeriesUploadInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            MyResult<long> diaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode("0x" + backplane.ModuleID);
                            if (diaDeviceIdResult.Result == true)
                            {
                                int diaDeviceId = (int)diaDeviceIdResult.ReturnValue;
                                moduleInfoRackId = AddRack(diaDeviceId, default(Guid));
                            }
                            else { continue; }
                        }
                        #endregion 載入Rack

                        #region 載入模組
                        if ((moduleInfoRackId != default(Guid)) && ahSeriesUploadInfo.RackInfoList[rackIndex].SlotInfoList.Any())
                        {
                            //先將主體/或單體的機架的電源供應那排做替換
                            if (ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList.Any())
                            {
                                // Each power entry replaces the module at slot powerIndex. For
                                // AhXxEmc the product code is a fixed prefix plus PowerId as four
                                // hex digits, and a failed lookup throws NotSupportedException. A
                                // failed replacement clears the node and ends the closure with
                                // false.
                                for (int powerIndex = 0; powerIndex < ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList.Count; powerIndex++)
                                {
                                    //CPU模組
                                    if (mainModuleBase.FieldBus.HardwareConfiguration is AhXxEmc)
                                    {
                                        var tempPowerCode = "0x" + "00000001";
                                        var powerCpuInfo = ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList[powerIndex].PowerId;
                                        var deviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(tempPowerCode + powerCpuInfo.ToString("X4"));
                                        if (!deviceIdResult.Result)
                                        {
                                            throw new NotSupportedException();
                                        }
                                        dionDeviceId = deviceIdResult.ReturnValue;
                                    }
                                    else
                                    {
                                        var powerInfo = ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList[powerIndex].PowerId;

                                        var tempPowerCode = powerInfo.ToString("X4");
                                        dionDeviceId = DiaReader.GetDeviceIdByMachineCodePwr("AH", tempPowerCode);
                                        //這是替換不是加入，要加入主要模組
                                    }
                                    var addR = GetSlotModuleBase(moduleInfoRackId, powerIndex);
                                    var routeInfo = new BuildingBlock { RackId = moduleInfoRackId, ModuleId = addR.Id, SlotIndex = powerIndex };
                                    var replaceResult = ReplaceModule(routeInfo, (int)dionDeviceId, true);
                                    if (!replaceResult.Result)
                                    {
                                        ClearAllModule(false);
                                        Log.Write(Level.Error, replaceResult.ErrorMessage);
                                        return false;
                                    }
                                }
                            }

                            for (int slotIndex = 0; slotIndex < ahSeriesUploadInfo.RackInfoList[rackIndex].SlotInfoList.Count; slotIndex++)
                            {
                                AhSeriesSlotInfo info = ahSeriesUploadInfo.RackInfoList[rackIndex].SlotInfoList[slotIndex];
                                if (info == null)
                                {
                                    continue;
                                }

                                // Upload reads the module id and version from AhSlotConfigData
                                // rather than from the basic slot information that Scan uses;
                                // ModuleID 0 is skipped.
                                int id = info.AhSlotConfigData.ModuleId;
                                if (id == 0)
                                {
                                    continue;
                                }
                                var version = DataConvert.GetDdfVersionFromLast2Bytes((int)info.AhSlotConfigData.Version);
                                dionDeviceId = DiaReader.GetDeviceIdByMachineCode(id.ToString("X4"), "AH");
                                if (dionDeviceId == -1)
                                {
                                    dionDeviceId = (int)DiaReader.GetDeviceIdByMachineCode("0000", "AH");
                                    Log.Write(Level.Warning, Obledex.PLC.Language.Message.UnknowDeviceType);
                                }

                                #region 模組確認
                                // The same placement rule as Scan: power entry count plus
                                // position, plus one when the rack already holds a group master or
                                // main module.
                                int slotPos = ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList.Count + slotIndex;
                                if (GetModuleBaseListByRack(moduleInfoRackId).FirstOrDefault(x => x.IsGroupMaster || x.IsMainModule) != null)
                                {
                                    slotPos++;
                                }

                                var addResult = AddModuleToSlot(moduleInfoRackId, slotPos, (int)dionDeviceId, true, true);

                                if (!addResult.Result)
                                {
                                    ClearAllModule(false);
                                    Log.Write(Level.Error, addResult.ErrorMessage);
                                    return false;
                                }
                                #endregion 模組確認

                                var moduleBase = GetModuleBase(moduleInfoRackId, addResult.ReturnValue);
                                // The uploaded module is set to exactly the reported DDF version
                                // rather than the most compatible one, and its parameters are
                                // applied from the uploaded config data.
                                moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(version);
                                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Upload, info.ConfigData);

                                #region < 模組變更記憶體位置 >
                                // Set Memory Position
                                // 因為判斷ConfigData可能會沒有輸出TableSize = ConfigData.Leanth, ConfigData.Leanth不一定與產品實際Memory Size相同
                                // 因此無法依據Memory Size來限制產品是否使用的記憶體已經超過Range範圍
                                // 在上傳時可以直接覆蓋掉Range
                                // A side that the module's DDF does not have keeps no range to move.
                                if (moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType != DataType.UNDEFINED)
                                    this.DeviceRange.ResetDeviceRangeStartValue(moduleBase.Id, (DataType)info.AhSlotConfigData.InDeviceType, info.AhSlotConfigData.InStartNo, DeviceRangeInOut.Input);
                                // The output side follows the input check above: its start is
                                // reset from the uploaded device type code and start number only
                                // when the module defines an output range.
                                if (moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType != DataType.UNDEFINED)
                                    this.DeviceRange.ResetDeviceRangeStartValue(moduleBase.Id, (DataType)info.AhSlotConfigData.OutDeviceType, info.AhSlotConfigData.OutStartNo, DeviceRangeInOut.Output);
                                #endregion

                                #region < 變更模組的參數與來源的映射表 >
                                // MS numbers are 1-based and parameter numbers 0-based (MsNumber 5
                                // addresses Param_N 4). A mapping is recorded only when that
                                // parameter exists and IsSpaceAvailable accepts a D range starting
                                // at DNumber with the parameter's size.
                                foreach (AhMsToDData ahMsToDData in info.AhMsToDDataList)
                                {
                                    // Set PDO Mapping
                                    var paramN = ahMsToDData.MsNumber - 1;
                                    var param = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN);
                                    if (param != null)
                                    {
                                        // 由於AH的部份沒有提供D參數或是M參數的位置，因此無法判斷MappingDevice的範圍是否與ParameterIndex的範圍是否對應，因此在這裡需要檢查區段
                                        var spaceResult = this.IsSpaceAvailable(DataType.D, ahMsToDData.DNumber, param.Size, null);
                                        if (spaceResult.Result)
                                        {
                                            param.MappingInformation = new ParameterDeviceMappingInformation(paramN, DataType.D, ahMsToDData.DNumber, param.Size);
                                        }
                                    }
                                }
                                #endregion                                  
                            }
                        }
                        #endregion 載入模組
                    }
                    // Compiled once after all racks are loaded and before notifications resume in
                    // the finally.
                    _nodeInfo.CompileHardwareConfiguration();
                }
                finally
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                }
                #endregion
                return true;
            };
            // Progress reaches 100 when the device upload ends, before the closure has rebuilt
            // anything.
            if (progressNotify != null)
            {
                progressNotify(100);
            }
            return MyResult.OK();
        }

        #region < Shared Methods >

        #region < Firmware Version >

        /// <summary>
        /// Both versions must contain the NN.NN.NN pattern; if either does not, this returns false,
        /// and Scan then writes the older-firmware warning. String.Compare on the zero-padded text
        /// orders versions like numbers: "01.02.10" against "01.02.09" gives true.
        /// </summary>
        protected static bool IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            if (!(Regex.IsMatch(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}") &&
                Regex.IsMatch(firmwareDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}")))
            {
                return false;
            }

            return String.Compare(firmwareDdfVersion, moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion) >= 0;
        }
        /// <summary>
        /// 設定警告文字訊息
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <param name="firmwareDdfVersion"></param>
        protected static void SetModuleDdfVersionWarningText(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            // The formatted message is logged as a warning prefixed with the product name and also
            // stored as the product comment, replacing any earlier comment.
            var comment = String.Format(Obledex.PLC.Language.Message.LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion, firmwareDdfVersion);
            Log.Write(Level.Warning, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + ": " + comment);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = comment;
        }

        /// <summary>
        /// 檢查軟體版本與放入版本的大版小版是否符合
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <param name="firmwareDdfVersion"></param>
        /// <returns></returns>
        protected static bool IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            // The first five characters ("NN.NN") are compared as major.minor. Example: "01.02.30"
            // against "01.02.10" gives true, and "01.03.00" against "01.02.10" gives false. A
            // version without the NN.NN.NN pattern gives false.
            var ddfVersion = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
            if (!(Regex.IsMatch(ddfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}") &&
                Regex.IsMatch(firmwareDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}")))
            {
                return false;
            }

            return ddfVersion.Substring(0, 5) == firmwareDdfVersion.Substring(0, 5);
        }

        /// <summary>
        /// 軟體版本與放入版本的小版不符的警告文字訊息
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <param name="firmwareVersion"></param>
        protected static void SetModuleFiwmareText(ModuleBase moduleBase, string firmwareVersion)
        {
            // Same logging and comment replacement as SetModuleDdfVersionWarningText, but using
            // the real-version message format.
            var comment = String.Format(Obledex.PLC.Language.Message.RealVersion_Format, firmwareVersion);
            Log.Write(Level.Warning, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + ": " + comment);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = comment;
        }
        #endregion
        #endregion
    }

}
