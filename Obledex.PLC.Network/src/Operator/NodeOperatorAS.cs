/*
 * Drives one AS-series PLC node in the hardware configuration editor. It edits the node's rack and
 * module layout, function card slots and default tag names, and it exchanges data with the device
 * through the IHwCommunication members. Most layout edits forward to the NodeInfo_AS in _nodeInfo;
 * copy, cut, paste and replace build on those calls and on the shared copy/cut source. Scan and
 * Upload first read from the device through an AsSeriesBusinessLogic chosen by CPU family. They
 * then hand back an implementResult delegate that changes the project only when the caller invokes
 * it. Small strategy classes hold the per-family differences, and the AS524c variant skips most
 * CPU steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Communication.Protocol.IO_Link;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Communication.AsSeries;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Define.Enum;
using MoreLinq;
using Message = Obledex.PLC.Language.Message;

namespace Obledex.PLC.Network.Operator
{
    /// <summary>
    /// Implements IHwCommunication for AS-series nodes on top of NodeOperator. It uses inherited
    /// lookups such as GetModuleByLocation, GetModuleBase, GetRackIdByBid, ClearAllModule and
    /// GetCopyCutSource, and adds AS-specific layout, function card and device-exchange logic.
    /// </summary>
    public class NodeOperatorAS : NodeOperator, IHwCommunication
    {
        /// <summary>
        /// AS-specific node model that nearly every layout call forwards to. It is null when the
        /// public constructor receives a shell that is not a NodeInfo_AS, and any member that
        /// dereferences it would then throw.
        /// </summary>
        private readonly NodeInfo_AS _nodeInfo;

        /// <summary>
        /// Accepts the general shell type. The as-cast leaves _nodeInfo null for any other shell
        /// type, while the base still receives the shell and the yes/no question callback.
        /// </summary>
        public NodeOperatorAS(NodeInfoShell nodeInfo, Func<string, string, bool> askYesNoQuestion)
            : base(nodeInfo, askYesNoQuestion)
        {
            _nodeInfo = nodeInfo as NodeInfo_AS;
        }

        /// <summary>
        /// Overload for callers that already hold a NodeInfo_AS, so no cast is needed.
        /// </summary>
        internal NodeOperatorAS(NodeInfo_AS nodeInfo, Func<string, string, bool> askYesNoQuestion)
            : base(nodeInfo, askYesNoQuestion)
        {
            _nodeInfo = nodeInfo;
        }

        /// <summary>
        /// Sets each module's ModuleState by comparing the project layout (localSoftwareInfo) with
        /// what the device reports (destinationHardwareInfo). It handles the CPU state first, then
        /// checks device slots against local modules, then local modules against device slots. A
        /// module already marked Extra keeps that state in every branch except the default
        /// ModuleErrorCode case.
        /// </summary>
        public void UpdateModuleLayout(ModuleBase mainModuleBase, AsSeriesInfo localSoftwareInfo, AsSeriesInfo destinationHardwareInfo)
        {
            // CPU status and ErrorInfo combine into the main module's state: Stop with ErrorInfo 0
            // gives Stop, and Stop with any other value gives ErrorStop. Run with 0 gives Running,
            // and Run with a nonzero value gives Warn. Any other ModuleStatus leaves the current
            // state untouched.
            switch (destinationHardwareInfo.AsSystemData.CPUModuleStatus)
            {
                case ModuleStatus.Stop:
                    if (destinationHardwareInfo.AsSystemData.ErrorInfo == 0)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Stop;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ErrorStop;
                    }
                    break;
                case ModuleStatus.Run:
                    if (destinationHardwareInfo.AsSystemData.ErrorInfo == 0)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Running;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Warn;
                    }
                    break;
            }

            // Only device racks whose BID also appears in the local list are examined, so a device
            // rack with an unknown BID adds nothing in this pass.
            foreach (var rack in destinationHardwareInfo.RackInfoList)
            {
                if (localSoftwareInfo.RackInfoList.Any(x => x.BID == rack.BID))
                {
                    // 根據BID, SID對應module layout
                    foreach (var slot in rack.SlotInfoList)
                    {
                        // 根據BID, SID取得對應的module
                        var moduleBase = GetModuleByLocation(rack.BID, slot.SID);
                        // 如果該BID, SID沒有對應的module，則須
                        // 對BID增加module；並將狀態標記為Extra
                        if (moduleBase == null)
                        {
                            // The device's numeric module id is formatted as four uppercase hex
                            // digits (0x01A2 gives "01A2") and resolved to a description-file
                            // device id for the "AS" family.
                            long deviceId = DiaReader.GetDeviceIdByMachineCode(slot.AsSlotConfigData.ModuleId.ToString("X4"), "AS");
                            // Finds the local rack whose BID matches; FirstOrDefault yields
                            // Guid.Empty when no rack id maps to that BID.
                            Guid rackId = GetAllRackId().FirstOrDefault(x => GetBidByRackId(x).ReturnValue == rack.BID);
                            // forceInstall is true, so the device is added at the rack tail even
                            // if normal placement checks would refuse it. On success the new
                            // module is flagged Extra; on failure only a warning is logged and the
                            // loop moves on.
                            MyResult<Guid> moduleId = AddModuleToTail(rackId, (int)deviceId, true);
                            if (moduleId.Result)
                            {
                                GetModuleBase(rackId, moduleId.ReturnValue).FieldBus.HardwareConfiguration.ModuleState = ModuleState.Extra;
                            }
                            else
                            {
                                Log.Write(Level.Warn, moduleId.ErrorMessage);
                            }
                            // The freshly added module needs no code comparison, so this slot is
                            // finished.
                            continue;
                        }
                        // 如果該BID, SID的ModuleId與目標相同，
                        // 則依照ModuleErrorCode設定ModuleState (Extra狀態不變更)，
                        // 如果slot.AsSlotConfigData.ModuleErrorCode是Run狀態，則ModuleState會被設置為Normal
                        // 如果slot.AsSlotConfigData.ModuleErrorCode是Alarm狀態，則ModuleState會被設置為Alarm
                        // 如果slot.AsSlotConfigData.ModuleErrorCode是Error狀態，則ModuleState會被設置為Fault
                        // 其他的狀態，則ModuleState會被設置為Normal
                        if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16() == slot.AsSlotConfigData.ModuleId)
                        {
                            // The three named codes keep an Extra state, but the default branch
                            // writes Normal unconditionally.
                            switch (slot.AsSlotConfigData.ModuleErrorCode)
                            {
                                case ModuleErrorCode.Run:
                                    if (moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.Extra)
                                    {
                                        moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Normal;
                                    }
                                    break;
                                case ModuleErrorCode.Alarm:
                                    if (moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.Extra)
                                    {
                                        moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Alarm;
                                    }
                                    break;
                                case ModuleErrorCode.Error:
                                    if (moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.Extra)
                                    {
                                        moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Fault;
                                    }
                                    break;
                                default:
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Normal;
                                    break;
                            }
                        }
                        else
                        {
                            // 如果該BID, SID的ModuleId與目標不相同，
                            // 則標記為Mismatch (Extra狀態不變更)
                            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.Extra)
                            {
                                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Mismatch;
                            }
                        }
                    }
                }
            }

            // The second pass runs the other way and covers local modules in racks the first pass
            // never visited. A local slot with no module is skipped. A module whose rack or slot
            // is missing on the device, or whose code differs from the device's, becomes Mismatch
            // unless it is Extra.
            foreach (var rack in localSoftwareInfo.RackInfoList)
            {
                foreach (var slot in rack.SlotInfoList)
                {
                    var module = GetModuleByLocation(rack.BID, slot.SID);
                    // 如果該BID, SID沒有對應的module，則無動作
                    if (module == null) continue;
                    // 如果目標沒有對應的rack，則將狀態標記為Mismatch
                    var targetRack = destinationHardwareInfo.RackInfoList.FirstOrDefault(x => x.BID == rack.BID);
                    if (targetRack == null)
                    {
                        if (module.FieldBus.HardwareConfiguration.ModuleState != ModuleState.Extra)
                        {
                            module.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Mismatch;
                        }
                        continue;
                    }
                    var targetModule = targetRack.SlotInfoList.FirstOrDefault(x => x.SID == slot.SID);
                    // 如果目標rack沒有對應的slot，則標記為Mismatch
                    if (targetModule == null)
                    {
                        if (module.FieldBus.HardwareConfiguration.ModuleState != ModuleState.Extra)
                        {
                            module.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Mismatch;
                        }
                        continue;
                    }
                    // 比對目標Slot的ModuleId與本地Slot的ModuleId
                    // 如果ModuleId不相同，則ModuleState為Mismatch
                    if (module.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16() != targetModule.AsSlotConfigData.ModuleId)
                    {
                        // 如果ModuleState屬於Extra；則不變更
                        // 否則變更為Mismatch
                        if (module.FieldBus.HardwareConfiguration.ModuleState != ModuleState.Extra)
                        {
                            module.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Mismatch;
                        }
                    }
                }
            }
        }

        #region IHwCommunication members ///////////////////////////////////////
        /// <summary>
        /// Picks the protocol logic from the main module's configuration type and binds it to the
        /// connector. The type tests run in this order and the first match wins. Any other
        /// configuration throws InvalidOperationException, so Scan, Download and Upload stop there
        /// for it.
        /// </summary>
        public AsSeriesBusinessLogic GetAsSeriesBusinessLogic()
        {
            HardwareConfiguration hc = GetMainModuleBase().FieldBus.HardwareConfiguration;
            // The connector is read from ConnectorSetting on every call, so each logic object uses
            // the setting current at that moment.
            IConnector connector = ConnectorSetting.GetConnector();
            if (hc is As300Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.AS300_VARIANT, connector);
            }
            else if (hc is As200Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.AS200_VARIANT, connector);
            }
            else if (hc is As100Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.AS100_VARIANT, connector);
            }
            else if (hc is As524cVariantCpuBase)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.AS524c, connector);
            }
            throw new InvalidOperationException("Not an AS Series PLC");
        }
        #endregion

        /// <summary>
        /// Both forward to the node model, which builds the AsSeriesInfo for download and for
        /// online use respectively; neither call talks to the device here.
        /// </summary>
        public AsSeriesInfo AsPacketHWCONFIGDownload()
        {
            return _nodeInfo.AsPacketHWCONFIGDownload();
        }

        public AsSeriesInfo AsPacketHWCONFIGOnline()
        {
            return _nodeInfo.AsPacketHWCONFIGOnline();
        }

        /// <summary>
        /// Bundles the main module's identity for the download check: CPU code, product name,
        /// current DDF version and label name. It also carries the label parameter number, with
        /// both the DDF parameter definition and the stored value for that number. Either lookup
        /// yields null when no entry has that number.
        /// </summary>
        public AsStructureGetDeviceDataAndCheck GetAsStructureDeviceDataAndCheck(ModuleBase moduleBase)
        {
            return new AsStructureGetDeviceDataAndCheck(
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()));
        }

        /// <summary>
        /// Carries the same identity fields as the download check, plus the function card box type.
        /// The configuration must implement IFunctionCardBehavior; otherwise the as-cast gives null
        /// and reading FunctionCardBox throws.
        /// </summary>
        public AsStructureScan GetAsStructureScan(ModuleBase moduleBase)
        {
            var hc = moduleBase.FieldBus.HardwareConfiguration;
            return new AsStructureScan(
                hc.DdfInfo.UserDefine.MachineCode.CpuCode,
                hc.ProductInfo.Name,
                hc.CurrentDdfVersion,
                hc.ProductInfo.GetModuleLabelName(),
                hc.ParameterBehavior.GetPLCLabelParamN(),
                hc.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == hc.ParameterBehavior.GetPLCLabelParamN()),
                hc.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == hc.ParameterBehavior.GetPLCLabelParamN()),
                (hc as IFunctionCardBehavior).FunctionCardBox.Type);
        }

        /// <summary>
        /// Extends the identity fields with the DDF's parameter read/write list, its data exchange
        /// list and the module's full stored parameter value list, all of which the upload logic
        /// receives.
        /// </summary>
        public AsStructureUpload GetAsStructureUpload(ModuleBase moduleBase)
        {
            return new AsStructureUpload(
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamRWList,
                moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.DataExchangeList,
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList);
        }

        /// <summary>
        /// Collects input and output data types and the fill word counts narrowed to ushort. The
        /// register start addresses are computed in 16-bit units for the module's product series.
        /// </summary>
        public AsStructureModuleStatus GetAsStructureModuleStatus(ModuleBase moduleBase)
        {
            var inputType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
            var outputType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
            var wordCountFillSizeInput = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
            var wordCountFillSizeOutput = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
            var inputRegisterStartAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.GetRegisterAddress(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries, DataUnit.Bit_16);
            var outputRegisterStartAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.GetRegisterAddress(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries, DataUnit.Bit_16);
            return new AsStructureModuleStatus(inputType, inputRegisterStartAddress, wordCountFillSizeInput, outputType, outputRegisterStartAddress, wordCountFillSizeOutput);
        }

        /// <summary>
        /// Delegates to the node model the decision whether a parameter value is taken over from an
        /// AS-series project, given whether the CPU changed.
        /// </summary>
        public bool ShouldParamImportedFromAsSeriesProject(IDdfParameterValue ddfParam, bool cpuChanged)
        {
            return _nodeInfo.ShouldParamImportedFromAsSeriesProject(ddfParam, cpuChanged);
        }

        /// <summary>
        /// Copy, cut and paste are refused in online mode with Result false and no message. A
        /// non-null physical port id routes the call to the function card slot path; a null id
        /// routes it to the whole module.
        /// </summary>
        public MyResult CopyDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            if (IsOnlineMode()) return new MyResult { Result = false };
            return functionCardPhysicalPortId != null ? CopyCutFunctionCardSlot(false, rackId, moduleId, functionCardPhysicalPortId) : CopyCutModule(false, rackId, moduleId);
        }

        /// <summary>
        /// Same routing as CopyDevice with isCut true. A cut function card slot is emptied at its
        /// source when it is pasted (see PasteFunctionCardSlot).
        /// </summary>
        public MyResult CutDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            if (IsOnlineMode()) return new MyResult { Result = false };
            return functionCardPhysicalPortId != null ? CopyCutFunctionCardSlot(true, rackId, moduleId, functionCardPhysicalPortId) : CopyCutModule(true, rackId, moduleId);
        }

        /// <summary>
        /// With forReal false the call only checks whether the paste would succeed; with true it
        /// performs the paste. direction is used for modules only, and function card pastes ignore
        /// it.
        /// </summary>
        public MyResult<BuildingBlock> PasteDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, AppendDirection direction, bool forReal)
        {
            if (IsOnlineMode()) return new MyResult<BuildingBlock> { Result = false };
            return functionCardPhysicalPortId != null ? PasteFunctionCardSlot(rackId, moduleId, functionCardPhysicalPortId, forReal) : PasteModule(rackId, moduleId, direction, forReal);
        }

        /// <summary>
        /// Unlike copy, cut and paste, deletion is not blocked in online mode.
        /// </summary>
        public MyResult DeleteDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            return functionCardPhysicalPortId != null ? DeleteFunctionCardSlot(rackId, moduleId, functionCardPhysicalPortId) : DeleteModule(rackId, moduleId);
        }

        /// <summary>
        /// Swaps a non-main module for a new device at the same position. It deletes the old
        /// module, then adds the new device at the rack front or after the old left neighbour. If
        /// the add fails, the original ModuleInfo object is put back. With forReal false a
        /// successful add is undone the same way, so Result tells whether the swap would fit.
        /// </summary>
        public MyResult<Guid> ReplaceModule(BuildingBlock buildingBlock, int deviceId, bool forReal)
        {
            ModuleInfo old = _nodeInfo.GetModuleInfo(buildingBlock.RackId, buildingBlock.ModuleId);
            // The main module is never replaced, and this result carries no message.
            if (old.IsMainModule)
            {
                return new MyResult<Guid> { Result = false };
            }
            // Id and SyncId are captured before deletion and written back after each re-insert of
            // the old ModuleInfo, so the restored module keeps them. For example, an old Id G with
            // SyncId 7 ends up as G and 7 again, whatever the re-insert assigned.
            int syncIdSnapshot = old.SyncId.Value;
            var idSnapshot = old.Id;
            var deleteResult = DeleteModule(buildingBlock.RackId, buildingBlock.ModuleId);
            if (deleteResult.Result == false)
            {
                return new MyResult<Guid> { Result = false, ErrorMessage = deleteResult.ErrorMessage };
            }
            // A null Left means the old module stood first in the rack, so the replacement goes to
            // the front. Otherwise the new device is inserted after the left neighbour.
            var left = old.Left;
            if (left == null)
            {
                // forceInstall is false, so the normal placement checks apply to the new device.
                var result = AppendModule(buildingBlock.RackId, deviceId, AppendDirection.Front, false);
                if (!result.Result)
                {
                    // Failure path: the old module goes back to the front. result.Result stays
                    // false, and ReturnValue becomes the id from that re-insert.
                    result.ReturnValue = AppendModule(buildingBlock.RackId, old, AppendDirection.Front, false).ReturnValue;
                    old.Id = idSnapshot;
                    old.SyncId.Value = syncIdSnapshot;
                }
                // A dry run that fits deletes the trial module and restores the old one, while
                // result still reports success.
                if (!forReal && result.Result)
                {
                    deleteResult = DeleteModule(buildingBlock.RackId, result.ReturnValue);
                    result.ReturnValue = AppendModule(buildingBlock.RackId, old, AppendDirection.Front, false).ReturnValue;
                    old.Id = idSnapshot;
                    old.SyncId.Value = syncIdSnapshot;
                }
                return result;
            }
            // Resolves the left neighbour's rack and module ids so the new device can be inserted
            // directly after it.
            var bb = GetBuildingBlockByModuleBase(left.Modulebase);
            var ret = InsertAfterModule(bb.RackId, bb.ModuleId, deviceId);
            if (!ret.Result)
            {
                // If the insert failed, the old ModuleInfo goes back after the same neighbour with
                // its identifiers restored; ret.Result stays false.
                ret.ReturnValue = InsertAfterModule(bb.RackId, bb.ModuleId, old).ReturnValue;
                old.Id = idSnapshot;
                old.SyncId.Value = syncIdSnapshot;
            }
            else if (!forReal && ret.Result)
            {
                // Dry run: the trial module is removed and the old one reinserted in its place.
                deleteResult = DeleteModule(buildingBlock.RackId, ret.ReturnValue);
                ret.ReturnValue = InsertAfterModule(bb.RackId, bb.ModuleId, old).ReturnValue;
                old.Id = idSnapshot;
                old.SyncId.Value = syncIdSnapshot;
            }
            // A real, successful replacement on this path clears the copy/cut source.
            if (ret.Result && forReal)
            {
                GetCopyCutSource().Clear();
            }
            return ret;
        }

        /// <summary>
        /// Searches every rack for the ModuleInfo whose Modulebase is the given one. For Back it
        /// returns the right neighbour's id, and for Front the left neighbour's, together with this
        /// node's id and the rack id. If the module is missing or has no neighbour on that side,
        /// the result keeps default fields, so ModuleId is Guid.Empty.
        /// </summary>
        public BuildingBlock GetNextBuildingBlockByModuleBase(ModuleBase moduleBase, AppendDirection direction)
        {
            BuildingBlock ret = new BuildingBlock();
            foreach (var rackId in _nodeInfo.GetAllRackId())
            {
                foreach (var module in _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoList())
                {
                    if (module.Modulebase != moduleBase) continue;
                    if (direction == AppendDirection.Back)
                    {
                        if (module.Right == null) continue;
                        ret.NodeId = _nodeInfo.Id;
                        ret.RackId = rackId;
                        ret.ModuleId = module.Right.Id;
                    }
                    else if (direction == AppendDirection.Front)
                    {
                        if (module.Left == null) continue;
                        ret.NodeId = _nodeInfo.Id;
                        ret.RackId = rackId;
                        ret.ModuleId = module.Left.Id;
                    }
                }
            }
            return ret;
        }

        public ModuleBase GetRackMainModuleBase(Guid rackId)
        {
            return _nodeInfo.GetRackMainModuleBase(rackId);
        }

        public bool RemoveRack(Guid rackId)
        {
            return _nodeInfo.RemoveRackInfo(rackId);
        }

        /// <summary>
        /// Both listing methods return the rack's modules in the order the node model derives from
        /// direction.
        /// </summary>
        public IEnumerable<ModuleBase> GetModuleBaseListByDirection(Guid rackId, AppendDirection direction)
        {
            return _nodeInfo.GetModuleBaseListByDirection(rackId, direction);
        }

        public IEnumerable<ModuleInfo> GetModuleInfoListByDirection(Guid rackId, AppendDirection direction)
        {
            return _nodeInfo.GetModuleInfoListByDirection(rackId, direction);
        }

        /// <summary>
        /// Availability checks for adding a new device id at the tail or front; the node model's
        /// MyResult is returned unchanged.
        /// </summary>
        public MyResult CanAddModuleToTailForShowAvailable(Guid rackId, int deviceId)
        {
            return _nodeInfo.CanAppendModule(rackId, deviceId, AppendDirection.Back);
        }

        public MyResult CanAddModuleToFrontForShowAvailable(Guid rackId, int deviceId)
        {
            return _nodeInfo.CanAppendModule(rackId, deviceId, AppendDirection.Front);
        }

        /// <summary>
        /// Checks dragging an existing module. Within its own rack, the tail is offered only when
        /// the module's install position is LastGroupOnly; any other module gets a failure with an
        /// empty message. Across racks, the node model's append check decides.
        /// </summary>
        public MyResult CanAddModuleToTailForShowAvailable(Guid dstRackId, Guid srcRackId, ModuleBase srcModulebase)
        {
            if (dstRackId == srcRackId)
            {
                if (srcModulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.Position == ModulePosition.LastGroupOnly)
                {
                    return MyResult.OK();
                }
                return MyResult.Failure(string.Empty);
            }
            return _nodeInfo.CanAppendModule(dstRackId, srcModulebase, AppendDirection.Back);
        }
        /// <summary>
        /// Mirror of the tail check: within the same rack, only FirstGroupOnly modules are offered
        /// the front position.
        /// </summary>
        public MyResult CanAddModuleToFrontForShowAvailable(Guid dstRackId, Guid srcRackId, ModuleBase srcModulebase)
        {
            if (dstRackId == srcRackId)
            {

                if (srcModulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.Position == ModulePosition.FirstGroupOnly)
                {
                    return MyResult.OK();
                }
                return MyResult.Failure(string.Empty);
            }
            return _nodeInfo.CanAppendModule(dstRackId, srcModulebase, AppendDirection.Front);

        }

        /// <summary>
        /// Virtual, so derived operators can change how a device is added. It passes string.Empty
        /// as the last node-model argument.
        /// </summary>
        public virtual MyResult<Guid> AddModuleToTail(Guid rackId, int deviceId, bool forceInstall)
        {
            return _nodeInfo.AddModuleToTail(rackId, deviceId, forceInstall, string.Empty);
        }

        public virtual MyResult<Guid> AddModuleToFront(Guid rackId, int deviceId, bool forceInstall)
        {
            return _nodeInfo.AddModuleToFront(rackId, deviceId, forceInstall);
        }

        public MyResult<Guid> InsertSameModule(Guid rackId, Guid moduleId, AppendDirection direction)
        {
            return _nodeInfo.InsertSameModule(rackId, moduleId, direction);
        }

        public MyResult CanAppendModuleForPreAddModule(Guid rackId, AppendDirection direction)
        {
            return _nodeInfo.CanAppendModuleForPreAddModule(rackId, direction);
        }

        /// <summary>
        /// Back adds at the tail; every other direction value adds at the front. ReplaceModule
        /// calls this with forceInstall false.
        /// </summary>
        public MyResult<Guid> AppendModule(Guid rackId, int deviceId, AppendDirection direction, bool forceInstall)
        {
            if (direction == AppendDirection.Back)
            {
                return AddModuleToTail(rackId, deviceId, forceInstall);
            }
            return AddModuleToFront(rackId, deviceId, forceInstall);
        }

        /// <summary>
        /// The insert overloads take a device id. The private ModuleInfo overloads further down
        /// reinsert an existing module object instead.
        /// </summary>
        public MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, int deviceId)
        {
            return _nodeInfo.InsertAfterModule(rackId, moduleId, deviceId);
        }

        public MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, int deviceId)
        {
            return _nodeInfo.InsertBeforeModule(rackId, moduleId, deviceId);
        }

        public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, AppendDirection direction, bool forReal)
        {
            return _nodeInfo.MoveModule(srcRackId, srcModuleId, dstRackId, dstModuleId, direction, forReal);
        }

        /// <summary>
        /// Returns null when the rack does not exist and also when the rack does not implement
        /// IVirtualRackNotify.
        /// </summary>
        public IVirtualRackNotify GetVirtualRackNotify(Guid rackId)
        {
            IRackInfo rack = GetRackInfo(rackId);
            if (rack == null) return null;
            return rack as IVirtualRackNotify;
        }

        public ModuleBase GetNextGroupMaster(Guid rackId)
        {
            return _nodeInfo.GetNextGroupMaster(rackId);
        }

        /// <summary>
        /// Returns true when the node model accepts the given RTU rack count. Otherwise it returns
        /// false, and errorMessage holds the model's reason.
        /// </summary>
        public bool CheckCanAppendRtuCount(uint rackCount, out string errorMessage)
        {
            if (!_nodeInfo.CanSetRtu(rackCount, out errorMessage)) return false;
            return true;
        }


        /// <summary>
        /// With forReal true the card type is added to the slot; with false the module is only
        /// asked whether the slot supports that type. A missing module gives false. The
        /// configuration must implement IFunctionCardBehavior, because the as-cast result is
        /// dereferenced directly.
        /// </summary>
        public bool ReplaceFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, FunctionCardSlotType type, bool forReal)
        {
            var module = _nodeInfo.GetModuleInfo(rackId, moduleId);
            if (module == null) return false;
            if (forReal)
            {
                return (module.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).AddFunctionCardSlot(functionCardPhysicalPortId, type);
            }
            return (module.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).SupportFunctionCardSlot(functionCardPhysicalPortId, type);
        }

        /// <summary>
        /// Changes the module's function card box type; a missing module is ignored without any
        /// result.
        /// </summary>
        public void ReplaceFunctionCardBox(Guid rackId, Guid moduleId, FunctionCardBoxType type)
        {
            var module = _nodeInfo.GetModuleInfo(rackId, moduleId);
            if (module == null) return;
            (module.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).ChangeBoxType(type);
        }

        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            return _nodeInfo.GetProjectVirtualRackInfoList();
        }

        /// <summary>
        /// The node's temporary file holds the IsStopPlc flag and AccessCode that Download passes
        /// to its stages.
        /// </summary>
        public TemporaryFile GetTemporaryFile()
        {
            return _nodeInfo.TemporaryFile;
        }

        /// <summary>
        /// Writes default tag names. Device tags follow "{DetailModuleType}_AS_{BID}_{SID}", so
        /// detail type T at BID 2, SID 3 gets "T_AS_2_3". DigitalInput tags go only to process-data
        /// IO-Link devices on As04Sil modules, with the port id appended, as in "T_AS_2_3_1". Other
        /// tag types throw NotImplementedException.
        /// </summary>
        public override bool SetDefaultTagName(Guid nodeId, TagType tagType, bool skipAlreadyExist)
        {
            switch (tagType)
            {
                case TagType.Device:
                    foreach (var module in GetAllModuleBaseList())
                    {
                        int bid;
                        int sid;
                        // BID and SID come from the module's current position, so each name
                        // reflects where the module sits when this runs.
                        GetModuleLocation(module, out bid, out sid);
                        var hardwareConfiguration = module.FieldBus.HardwareConfiguration;
                        var tagName = string.Format("{0}_AS_{1}_{2}", hardwareConfiguration.ProductInfo.DetailModuleType, bid, sid);
                        hardwareConfiguration.TagBehavior.SetDefaultName(tagName, skipAlreadyExist, _nodeInfo.AutoCorrectTagName);
                    }
                    break;
                case TagType.DigitalInput:
                    foreach (var module in GetAllModuleBaseList())
                    {
                        var hardwareConfiguration = module.FieldBus.HardwareConfiguration;
                        int bid;
                        int sid;
                        GetModuleLocation(module, out bid, out sid);
                        if (hardwareConfiguration is As04Sil)
                        {
                            var as04Sil = hardwareConfiguration as As04Sil;
                            foreach (var iolinkDevice in as04Sil.IoLinkMaster.DeviceList)
                            {
                                if (iolinkDevice is IIOLinkDeviceProcessData)
                                {
                                    var iolinkData = iolinkDevice as IIOLinkDeviceProcessData;
                                    var tagName = string.Format("{0}_AS_{1}_{2}_{3}", hardwareConfiguration.ProductInfo.DetailModuleType, bid, sid, iolinkDevice.PortId);
                                    iolinkData.SetDefaultName(tagName, skipAlreadyExist, _nodeInfo.AutoCorrectTagName);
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
        #region implement methods
        /// <summary>
        /// Marks a function card slot for copy or cut through the node model and wraps the returned
        /// bool in a MyResult with no message.
        /// </summary>
        protected virtual MyResult CopyCutFunctionCardSlot(bool isCut, Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            bool ret = _nodeInfo.CopyFunctionCardSlot(isCut, rackId, moduleId, functionCardPhysicalPortId);
            return new MyResult { Result = ret };
        }

        /// <summary>
        /// Pastes the module held in the copy/cut source. A copied module goes to PasteCopyModule.
        /// A cut module is checked with CanPasteCutModule in a dry run, or moved with
        /// PasteCutModule for real. Pasting a cut module onto its own position is refused
        /// specially, as handled below.
        /// </summary>
        protected virtual MyResult<BuildingBlock> PasteModule(Guid rackId, Guid moduleId, AppendDirection direction, bool forReal, int? slotIndex = null)
        {
            var source = GetCopyCutSource();
            // Fails with an empty message for a missing source or element, or for a source that is
            // a function card slot (port id set).
            if (source == null || source.Element == null || source.Element.FunctionCardPhysicalPortId != null) return MyResult<BuildingBlock>.Failure(string.Empty);
            var sourceModuleBase = GetModuleBase(source.Element.RackId, source.Element.ModuleId);

            // Clears the cut state: module state back to None, IsCut off on every function card
            // slot, and the copy/cut source emptied. It is only called after the null check below
            // has passed.
            void ClearState()
            {
                sourceModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.None;
                (sourceModuleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                    .FunctionCardBox
                    .FunctionCardSlotList.ForEach(x => { x.IsCut = false; });
                source.Clear();
            }

            if (sourceModuleBase == null)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            // A module whose device type is Controller is treated as a group master, which widens
            // which targets count as its own position.
            bool isGroupMaster = (sourceModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.Controller);
            if (source.IsCut)
            {
                // special case for plugin all IOModules from front or back of the controller
                if (isGroupMaster && direction == AppendDirection.Front)
                {
                    // For a cut controller pasted with Front, both the controller itself and the
                    // module directly behind it count as its own position. With nothing behind it,
                    // temp carries Guid.Empty, so only the controller itself matches.
                    BuildingBlock temp = GetNextBuildingBlockByModuleBase(sourceModuleBase, AppendDirection.Back);
                    if (moduleId == source.Element.ModuleId || moduleId == temp.ModuleId)
                    {
                        if (forReal)
                        {
                            ClearState();
                            return MyResult<BuildingBlock>.Failure(Message.PasteCutModuleFail);
                        }
                        return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = source.Element.NodeId, RackId = source.Element.RackId, ModuleId = source.Element.ModuleId });
                    }
                }
                else if (!isGroupMaster && moduleId == source.Element.ModuleId)
                {
                    // A cut non-controller pasted onto itself fails for real after its cut marks
                    // are cleared. A dry run instead reports success with the source location. A
                    // controller pasted with Back never reaches these checks.
                    if (forReal)
                    {
                        ClearState();
                        return MyResult<BuildingBlock>.Failure(Message.PasteCutModuleFail);
                    }
                    return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = source.Element.NodeId, RackId = source.Element.RackId, ModuleId = source.Element.ModuleId });
                }
                // The dry run only asks the node model whether the cut module can go there; the
                // real paste lets the node model move it.
                if (!forReal)
                {
                    return _nodeInfo.CanPasteCutModule(rackId, moduleId, direction);
                }
                return _nodeInfo.PasteCutModule(rackId, moduleId, direction);
            }
            // A copied module takes a single node-model call that handles both the dry run and the
            // real paste.
            return _nodeInfo.PasteCopyModule(rackId, moduleId, direction, forReal);
        }

        /// <summary>
        /// Pastes the card type held in the copy/cut source into the target slot. A dry run returns
        /// only whether the target supports it. A real paste returns the target location on success
        /// and the source location on failure. The copy/cut source is cleared only after a cut, so
        /// a copied card can be pasted repeatedly.
        /// </summary>
        protected virtual MyResult<BuildingBlock> PasteFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, bool forReal)
        {
            BuildingBlock newElement = null;
            var copyPaste = GetCopyCutSource();
            // Requires a source that names a slot type other than None, plus a location that has a
            // physical port id.
            if (copyPaste == null || copyPaste.FunctionCardSlotType == FunctionCardSlotType.None || copyPaste.Element == null || copyPaste.Element.FunctionCardPhysicalPortId == null)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            var firstModule = GetModuleBase(copyPaste.Element.RackId, copyPaste.Element.ModuleId);
            // The source module must exist, and a group master that is not the main module cannot
            // act as the source.
            if (firstModule == null || (!firstModule.IsMainModule && firstModule.IsGroupMaster))
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            // Same node, rack, module and port as the source: a real paste clears the cut marks
            // and fails with PasteCutModuleFail. A dry run continues to the support check below.
            if (copyPaste.Element.NodeId == _nodeInfo.Id && copyPaste.Element.RackId == rackId && copyPaste.Element.ModuleId == moduleId && copyPaste.Element.FunctionCardPhysicalPortId == functionCardPhysicalPortId)
            {
                // possibility that paste[FunctionCardInfo] to same location
                if (forReal)
                {
                    firstModule.FieldBus.HardwareConfiguration.ModuleState = ModuleState.None;
                    (firstModule.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                        .FunctionCardBox
                        .FunctionCardSlotList.ForEach(x => { x.IsCut = false; });
                    return MyResult<BuildingBlock>.Failure(Message.PasteCutModuleFail);
                }
            }
            var ret = ReplaceFunctionCardSlot(rackId, moduleId, functionCardPhysicalPortId, copyPaste.FunctionCardSlotType, forReal);
            if (!forReal)
            {
                return new MyResult<BuildingBlock> { Result = ret };
            }
            if (!ret)
            {
                newElement = new BuildingBlock { NodeId = copyPaste.Element.NodeId, RackId = copyPaste.Element.RackId, ModuleId = copyPaste.Element.ModuleId, FunctionCardPhysicalPortId = copyPaste.Element.FunctionCardPhysicalPortId };
            }
            else
            {
                newElement = new BuildingBlock { NodeId = _nodeInfo.Id, RackId = rackId, ModuleId = moduleId, FunctionCardPhysicalPortId = functionCardPhysicalPortId };
            }
            // After a cut, the source slot is set to None once the target holds the card, which
            // completes the move.
            if (ret && copyPaste.IsCut)
            {
                ReplaceFunctionCardSlot(copyPaste.Element.RackId, copyPaste.Element.ModuleId, copyPaste.Element.FunctionCardPhysicalPortId, FunctionCardSlotType.None, forReal);
            }
            // Looks up the source module again to reset its state and the IsCut flag of the slot
            // at the source port. A slot with that port must exist, or fc is null and the
            // assignment throws.
            var sourceModuleBase = GetModuleBase(copyPaste.Element.RackId, copyPaste.Element.ModuleId);
            var fc =
                (sourceModuleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                .FunctionCardBox
                .FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == copyPaste.Element.FunctionCardPhysicalPortId);
            sourceModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.None;
            fc.IsCut = false;
            if (copyPaste.IsCut)
            {
                copyPaste.Clear();
            }
            return new MyResult<BuildingBlock> { Result = ret, ReturnValue = newElement };
        }

        /// <summary>
        /// The ModuleInfo overloads re-add an existing module object instead of a new device id;
        /// ReplaceModule uses them to put the original module back.
        /// </summary>
        private MyResult<Guid> AddModuleToTail(Guid rackId, ModuleInfo moduleInfo, bool forceInstall)
        {
            return _nodeInfo.AddModuleToTail(rackId, moduleInfo, forceInstall);
        }

        private MyResult<Guid> AddModuleToFront(Guid rackId, ModuleInfo moduleInfo, bool forceInstall)
        {
            return _nodeInfo.AddModuleToFront(rackId, moduleInfo, forceInstall);
        }

        private MyResult<Guid> AppendModule(Guid rackId, ModuleInfo moduleInfo, AppendDirection direction, bool forceInstall)
        {
            if (direction == AppendDirection.Back)
            {
                return AddModuleToTail(rackId, moduleInfo, forceInstall);
            }
            return AddModuleToFront(rackId, moduleInfo, forceInstall);
        }

        private MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, ModuleInfo moduleInfo)
        {
            return _nodeInfo.InsertAfterModule(rackId, moduleId, moduleInfo);
        }

        private MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, ModuleInfo moduleInfo)
        {
            return _nodeInfo.InsertBeforeModule(rackId, moduleId, moduleInfo);
        }

        /// <summary>
        /// Returns this operator as its own IHwCommunication.
        /// </summary>
        public IHwCommunication GetHwCommunication()
        {
            return this;
        }

        #region IHWCommunication member implementation

        /// <summary>
        /// Applies CPU-level scan results per CPU family. GetStrategy returns the AS524c variant
        /// for As524cVariantCpuBase configurations and the AS300 variant for every other one,
        /// including AS100 and AS200 configurations. The strategies keep no state, so a new
        /// instance per call changes nothing.
        /// </summary>
        private abstract class ScanResultImplementStrategy
        {
            internal abstract void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);
            internal abstract void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);
            internal abstract void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);

            public static ScanResultImplementStrategy GetStrategy(ModuleBase moduleBase)
            {
                if (moduleBase.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                {
                    return new AS524cVariantScanResultImplementStrategy();
                }
                return new AS300VariantScanResultImplementStrategy();
            }
        }

        private sealed class AS300VariantScanResultImplementStrategy : ScanResultImplementStrategy
        {
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                // The firmware version string comes from the last two bytes of CPUModuleVer and
                // selects the closest compatible DDF version. A firmware older than that DDF
                // version, or a string not in NN.NN.NN form, produces the warning text.
                string currentCpuDdfVersion = DataConvert.GetDdfVersionFromLast2Bytes((int)asSeriesScanInfo.AsSystemData.CPUModuleVer);
                mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(currentCpuDdfVersion);
                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(mainModuleBase, currentCpuDdfVersion))
                {
                    SetModuleDdfVersionWarningText(mainModuleBase, currentCpuDdfVersion);
                }
            }

            internal override void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                // Both COM slots are first reset to None, COM2 then COM1, before the scanned card
                // types are written, so no earlier card remains.
                var bb = op.GetBuildingBlockByModuleBase(mainModuleBase);
                var fcbox = op.GetFunctionCardBox(bb.RackId, bb.ModuleId);
                op.AddFunctionCardSlot(bb.RackId, bb.ModuleId, fcbox.GetFunctionCardPortId(FunctionCardBoxSlot.COM2), FunctionCardSlotType.None);
                op.AddFunctionCardSlot(bb.RackId, bb.ModuleId, fcbox.GetFunctionCardPortId(FunctionCardBoxSlot.COM1), FunctionCardSlotType.None);
                op.SetFunctionCard(bb.RackId, bb.ModuleId, FunctionCardBoxSlot.COM1, asSeriesScanInfo.CpuSlotInfo.FunctionCard1Type);
                op.SetFunctionCard(bb.RackId, bb.ModuleId, FunctionCardBoxSlot.COM2, asSeriesScanInfo.CpuSlotInfo.FunctionCard2Type);
            }

            internal override void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetWorkingModeParameterNo((int)asSeriesScanInfo.CpuSlotInfo.FcopmMode);
                // The remote module count is the highest scanned BID minus one, so racks with BID
                // 1, 2 and 4 give 3. RackInfoList must not be empty, because Max throws on an
                // empty sequence.
                mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount((int)asSeriesScanInfo.CpuSlotInfo.FcopmMode, asSeriesScanInfo.RackInfoList.Max(x => x.BID) - 1);
            }
        }

        /// <summary>
        /// The AS524c variant leaves the CPU DDF version, function cards and RTU settings unchanged
        /// after a scan.
        /// </summary>
        private sealed class AS524cVariantScanResultImplementStrategy : ScanResultImplementStrategy
        {
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                return;
            }

            internal override void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                return;
            }

            internal override void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// Reads the device layout and returns without changing the project; the caller applies it
        /// later by invoking implementResult. The family logic scans first, then IO-Link ports are
        /// scanned if the user confirms. implementResult adds modules from the captured data. It
        /// returns false after calling ClearAllModule(true) when any module or parameter set fails.
        /// </summary>
        MyResult IHwCommunication.Scan(Action<int> progressNotify,
            out Func<bool> implementResult,
            ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            var result = false;
            implementResult = null;
            // The slave id from the connector setting, narrowed to short, addresses the device in
            // every call of this scan.
            var slaveId = (short)ConnectorSetting.SlaveID;
            var mainModuleBase = GetMainModuleBase();
            AsStructureScan aSStructureScan = GetAsStructureScan(mainModuleBase);
            AsSeriesBusinessLogic asLogic = GetAsSeriesBusinessLogic();
            AsSeriesInfo asSeriesScanInfo;
            // The scan fills asSeriesScanInfo. On failure the logic's last error message is
            // returned and implementResult stays null.
            result = asLogic.Scan(slaveId, aSStructureScan, progressNotify, out asSeriesScanInfo, isTaskCanceled, compareControllerFwAndDdfVersion);
            if (!result)
            {
                return MyResult.Failure(asLogic.LastErrorMessage);
            }

            // Builds one IO-Link master entry per scanned slot for which IsSupoortIoLinkFromFile
            // is true. Each entry gets one port entry per reported port, indexed from 0, so a slot
            // with 4 ports gets entries 0 to 3.
            var iolinkMasterList = new List<Common.Communication.Protocol.IO_Link.ScanMasterInfo>();
            foreach (var rackInfo in asSeriesScanInfo.RackInfoList)
            {
                foreach (var slotInfo in rackInfo.SlotInfoList)
                {
                    var isExist = DiaReader.IsSupoortIoLinkFromFile(slotInfo.AsSlotConfigData.ModuleId.ToString("X4"));
                    if (isExist)
                    {
                        var portCount = (byte)DiaReader.GetIoLinkSensorCountFromFile(slotInfo.AsSlotConfigData.ModuleId.ToString("X4"));
                        var masterInfo = new Common.Communication.Protocol.IO_Link.ScanMasterInfo((int)rackInfo.BID, (int)slotInfo.SID, slaveId, portCount);
                        for (byte i = 0; i < portCount; i++)
                        {
                            var portInfo = new Common.Communication.Protocol.IO_Link.ScanPortInfo(i);
                            masterInfo.ScanPortInfoList.Add(portInfo);
                        }
                        iolinkMasterList.Add(masterInfo);
                    }
                }
            }
            var implementIoLink = false;
            // The confirmation dialog appears only when at least one IO-Link master was found.
            // Answering No skips the IO-Link scan and leaves implementIoLink false, so no sensors
            // are applied later.
            if (iolinkMasterList.Any() && MyRestrictMessageBox.ShowDialog(Obledex.PLC.Common.Communication.Language.IOLinkScanConfirm, Obledex.PLC.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // The IO-Link scan updates the master list in place. A failure aborts the whole
                // scan before implementResult is set.
                MyResult communicateResult = asLogic.IOLinkScan(ref iolinkMasterList, progressNotify, isTaskCanceled);
                if (!communicateResult.Result)
                {
                    result = false;
                    return MyResult.Failure(communicateResult.ErrorMessage);
                }
                implementIoLink = true;
            }

            // Deferred apply step. It captures asSeriesScanInfo, the IO-Link master list and
            // setDefaultParameter, so it applies this scan's data whenever it runs.
            implementResult = () =>
            {
                if (!result)
                {
                    return true;
                }

                // ClearAllModule(false) runs first. The three strategy calls then update the main
                // module before any rack modules are added.
                ClearAllModule(false);
                ScanResultImplementStrategy.GetStrategy(mainModuleBase).SetCpuDdfVersion(mainModuleBase, asSeriesScanInfo);
                ScanResultImplementStrategy.GetStrategy(mainModuleBase).SetCpuFunctionCard(this, mainModuleBase, asSeriesScanInfo);
                ScanResultImplementStrategy.GetStrategy(mainModuleBase).SetCpuRtuParameters(mainModuleBase, asSeriesScanInfo);
                // Notifications are suspended while modules are added and resumed in finally, even
                // when a step returns false or throws.
                GlobalMyEventHandlerNotify.SuspendNotify();
                try
                {
                    for (int i = 0; i < asSeriesScanInfo.RackInfoList.Count; ++i)
                    {
                        long deviceId = 0;
                        Guid rackId = GetRackIdByBid(asSeriesScanInfo.RackInfoList[i].BID);
                        // Racks whose BID maps to no project rack, and racks that report no slots,
                        // are skipped.
                        if (rackId == default(Guid) || !asSeriesScanInfo.RackInfoList[i].SlotInfoList.Any())
                        {
                            continue;
                        }
                        // A nonzero PowerModuleId adds the power module at the rack front before
                        // any slot modules are added.
                        if (asSeriesScanInfo.RackInfoList[i].PowerModuleId != 0)
                        {
                            deviceId = DiaReader.GetDeviceIdByMachineCode(asSeriesScanInfo.RackInfoList[i].PowerModuleId.ToString("X4"), "AS");
                            MyResult<Guid> psresult = AddModuleToFront(rackId, (int)deviceId, true);
                            if (!psresult.Result)
                            {
                                ClearAllModule(true);
                                Log.Write(Level.Error, psresult.ErrorMessage);
                                return false;
                            }
                        }
                        for (int j = 0; j < asSeriesScanInfo.RackInfoList[i].SlotInfoList.Count; ++j)
                        {
                            var slotInfo = asSeriesScanInfo.RackInfoList[i].SlotInfoList[j];
                            // Null slots and slots with module id 0 are skipped.
                            if (slotInfo == null || slotInfo.AsSlotConfigData.ModuleId == 0) continue;

                            // Slot versions come from the last three bytes of the version field,
                            // whereas the CPU version uses two.
                            var ddfVersion = DataConvert.GetDdfVersionFromLast3Bytes(slotInfo.AsSlotConfigData.Version);
                            // On racks with BID above 1, SID 0 is the rack's main module, which
                            // already exists. It receives the version handling and, when allowed,
                            // the scanned parameters, but no new module is added.
                            if (asSeriesScanInfo.RackInfoList[i].BID > 1 && asSeriesScanInfo.RackInfoList[i].SlotInfoList[j].SID == 0)
                            {
                                var rackMainModuleBase = GetRackMainModuleBase(rackId);
                                rackMainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(ddfVersion);
                                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(rackMainModuleBase, ddfVersion))
                                {
                                    SetModuleDdfVersionWarningText(rackMainModuleBase, ddfVersion);
                                }
                                // Parameters are skipped when the slot sent none or defaults were
                                // requested. They are also skipped with a logged warning when the
                                // firmware is older than the chosen DDF version.
                                if (!slotInfo.ConfigData.Any() || setDefaultParameter)
                                {
                                    continue;
                                }
                                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(rackMainModuleBase, ddfVersion))
                                {
                                    ShowModuleParameterNotScannedWarning(rackMainModuleBase, ddfVersion);
                                    continue;
                                }
                                // A failed parameter set calls ClearAllModule(true), logs the
                                // error and makes implementResult return false.
                                var setResult = rackMainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Scan, slotInfo.ConfigData);
                                if (!setResult.Result)
                                {
                                    ClearAllModule(true);
                                    Log.Write(Level.Error, setResult.ErrorMessage);
                                    return false;
                                }
                                continue;
                            }

                            string deviceCode = slotInfo.AsSlotConfigData.ModuleId.ToString("X4");
                            deviceId = DiaReader.GetDeviceIdByMachineCode(deviceCode, "AS");
                            // Each remaining slot appends its module to the tail in slot order,
                            // forced past placement checks, so the rack follows the scan order.
                            MyResult<Guid> moduleIdResult = AddModuleToTail(rackId, (int)deviceId, true);
                            if (!moduleIdResult.Result)
                            {
                                ClearAllModule(true);
                                Log.Write(Level.Error, moduleIdResult.ErrorMessage);
                                return false;
                            }
                            // An unknown device id is still added; only a warning with rack name,
                            // SID and code is logged.
                            if (DiaReader.IsUnknownDevice(deviceId))
                            {
                                Log.Write(Level.Warn, string.Format(Message.UnknownDeviceInfo, GetRackName(rackId), slotInfo.SID, deviceCode));
                            }
                            var moduleBase = GetModuleBase(rackId, moduleIdResult.ReturnValue);
                            moduleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(ddfVersion);
                            if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(moduleBase, ddfVersion))
                            {
                                SetModuleDdfVersionWarningText(moduleBase, ddfVersion);
                            }

                            // A slot without config data also skips the function card step below.
                            if (!slotInfo.ConfigData.Any())
                            {
                                continue;
                            }
                            // With setDefaultParameter true the module keeps its default
                            // parameters, but its function cards are still applied.
                            if (!setDefaultParameter)
                            {
                                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(moduleBase, ddfVersion))
                                {
                                    ShowModuleParameterNotScannedWarning(moduleBase, ddfVersion);
                                    continue;
                                }
                                var setResult = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Scan, slotInfo.ConfigData);
                                if (!setResult.Result)
                                {
                                    ClearAllModule(true);
                                    Log.Write(Level.Error, setResult.ErrorMessage);
                                    return false;
                                }
                            }
                            // Only slots that report function card support get their COM1 and COM2
                            // types.
                            if (slotInfo.IsSupportFunctionCard)
                            {
                                SetFunctionCard(rackId, moduleIdResult.ReturnValue, FunctionCardBoxSlot.COM1, slotInfo.FunctionCard1Type);
                                SetFunctionCard(rackId, moduleIdResult.ReturnValue, FunctionCardBoxSlot.COM2, slotInfo.FunctionCard2Type);
                            }
                        }
                    }
                    // The hardware configuration is compiled after all modules are in place and
                    // before IO-Link sensors are attached.
                    this._nodeInfo.CompileHardwareConfiguration();
                    if (implementIoLink)
                    {
                        foreach (var iolinkMaster in iolinkMasterList)
                        {
                            // Each IO-Link master is found again by BID and SID, and its
                            // configuration must implement IIoLinkInfo.
                            var ioLinkModuleBase = GetModuleByLocation(iolinkMaster.BID, iolinkMaster.SID);
                            IOLinkMaster ioLinkMaster = (ioLinkModuleBase.FieldBus.HardwareConfiguration as IIoLinkInfo).IoLinkMaster;
                            foreach (var communicateParameters in iolinkMaster.ScanPortInfoList)
                            {
                                switch (communicateParameters.ScanStatus.DeviceStatus)
                                {
                                    case ScanDeviceStatus.StatusOk:
                                        {
                                            // StatusOk ports get a sensor from the scan
                                            // information. A rejected sensor is logged and shown
                                            // to the user with a one-based port number (PortIndex
                                            // 0 appears as 1). The rest of the scan still applies.
                                            var addSensorResult = ioLinkMaster.AddSensor(communicateParameters.ScanInformation);
                                            if (!addSensorResult.Result)
                                            {
                                                string rackName = GetRackName(GetRackIdByBid(iolinkMaster.BID));
                                                string warningMessageIO = string.Format(Message.UnsupportedVersion, rackName, iolinkMaster.SID, communicateParameters.PortIndex + 1, addSensorResult.ErrorMessage);
                                                Log.Write(Level.Warn, warningMessageIO);
                                                MyRestrictMessageBox.ShowDialog(warningMessageIO + "\n" + Message.DeviceNotBeAdded, Obledex.PLC.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                            }
                                            else
                                            {
                                                IOLinkDeviceBase deviceBase = ioLinkMaster.DeviceList.FirstOrDefault(x => x.PortIndex == communicateParameters.PortIndex);
                                                if (deviceBase != null)
                                                {
                                                    // An accepted but unknown device only logs a
                                                    // warning. Rack index 0 uses the main-port message;
                                                    // other racks use the RTU message with the rack
                                                    // index.
                                                    if (deviceBase is IOLinkDeviceIsUnknown iolinkUnknown)
                                                    {
                                                        Guid rackId = this.GetRackIdByBid(iolinkMaster.BID);
                                                        int rackIndex = this.GetRackIndexByRackId(rackId);
                                                        if (rackIndex == 0)
                                                        {
                                                            Log.Write(Level.Warn, string.Format(Message.MainPortNotMappingIoddFile, iolinkMaster.SID, deviceBase.PortId, iolinkUnknown.ProductId));
                                                        }
                                                        else
                                                        {
                                                            Log.Write(Level.Warn, string.Format(Message.RTUPortNotMappingIoddFile, rackIndex, iolinkMaster.SID, deviceBase.PortId, iolinkUnknown.ProductId));
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    // Ports with no device are ignored. Any other status throws
                                    // InvalidOperationException out of implementResult after
                                    // notifications are resumed.
                                    case ScanDeviceStatus.StatusNotFound:
                                        break;
                                    default:
                                        throw new InvalidOperationException();
                                }
                            }
                        }
                    }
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
        /// Writes the project to the device in up to three stages: an optional pre-download, the
        /// hardware download and an optional post-download. The IsStopPlc flag and AccessCode from
        /// the node's temporary file go to the stages. The first failing stage returns the logic's
        /// last error message.
        /// </summary>
        MyResult IHwCommunication.Download(Action<int> progressNotify,
            object downloadData,
            ReferenceBool isTaskCanceled,
            bool compareFirmwareAndDdfVersion,
            bool isNeedPreDownload,
            bool isNeedPostDownload)
        {
            var slaveId = (short)ConnectorSetting.SlaveID;
            // downloadData must be an AsSeriesInfo; for any other object the as-cast gives null
            // and the tag assignment below throws.
            var asSeriesInfo = downloadData as AsSeriesInfo;
            ModuleBase moduleBase = GetMainModuleBase();
            var downloadCheck = GetAsStructureDeviceDataAndCheck(moduleBase);
            AsSeriesBusinessLogic asLogic = GetAsSeriesBusinessLogic();
            // The tag raw data of all nodes, and whether every tag is empty, are gathered through
            // the node's delegates and stored before any stage runs.
            asSeriesInfo.TagRawData.TotalTagRawData = _nodeInfo.GetAllNodeRecentTagRawData.Invoke();
            asSeriesInfo.TagRawData.IsAllTagEmpty = _nodeInfo.IsAllNodeTagEmpty.Invoke();
            var temporaryFile = _nodeInfo.TemporaryFile;

            if (isNeedPreDownload)
            {
                // The stop flag is reset to false before the pre-download stage. That stage
                // receives it with the access code and the main module's compare setting.
                temporaryFile.IsStopPlc.Value = false;
                if (!asLogic.PreHwDownload(slaveId,
                    downloadCheck,
                    asSeriesInfo,
                    progressNotify,
                    isTaskCanceled,
                    temporaryFile.IsStopPlc,
                    temporaryFile.AccessCode,
                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion))
                {
                    return MyResult.Failure(asLogic.LastErrorMessage);
                }
            }

            if (!asLogic.HwDownload(
                slaveId,
                downloadCheck,
                asSeriesInfo,
                temporaryFile.AccessCode,
                progressNotify,
                isTaskCanceled))
            {
                return MyResult.Failure(asLogic.LastErrorMessage);
            }

            // The post stage runs only when requested, and it receives the same stop flag and
            // access code.
            if (isNeedPostDownload && !asLogic.PostHwDownload(slaveId, temporaryFile.IsStopPlc, temporaryFile.AccessCode))
            {
                return MyResult.Failure(asLogic.LastErrorMessage);
            }

            // Progress is set to 100 only after every requested stage has succeeded.
            if (progressNotify != null)
            {
                progressNotify.Invoke(100);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Reads the full configuration back from the device, then returns implementResult to
        /// rebuild the project from it. The main upload and every IO-Link master upload must
        /// succeed before implementResult is set. The firmware/DDF compare setting is taken from
        /// the main module's version info.
        /// </summary>
        MyResult IHwCommunication.Upload(Action<int> progressNotify,
            out Func<bool> implementResult,
            ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            var result = false;
            implementResult = null;
            AsSeriesBusinessLogic asLogic = GetAsSeriesBusinessLogic();
            var slaveId = (short)ConnectorSetting.SlaveID;
            var mainModuleBase = GetMainModuleBase();
            AsStructureUpload aSStructureUpload = GetAsStructureUpload(mainModuleBase);
            AsSeriesInfo asSeriesUploadInfo;
            result = asLogic.Upload(slaveId, aSStructureUpload, progressNotify, out asSeriesUploadInfo, isTaskCanceled,
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion);
            if (!result)
            {
                return MyResult.Failure(asLogic.LastErrorMessage);
            }

            // Collects one IO-Link master per slot whose module code supports IO-Link, each with
            // its port count. The masters are then uploaded in list order, and the first failure
            // aborts the upload.
            var ioLinkUploadMasterList = new List<Common.Communication.Protocol.IO_Link.UploadMasterInfo>();
            foreach (var rackInfo in asSeriesUploadInfo.RackInfoList)
            {
                foreach (var slotInfo in rackInfo.SlotInfoList)
                {
                    var shouldImplementIoLink = DiaReader.IsSupoortIoLinkFromFile(slotInfo.AsSlotConfigData.ModuleId.ToString("X4"));
                    if (shouldImplementIoLink)
                    {
                        var portCount = (byte)DiaReader.GetIoLinkSensorCountFromFile(slotInfo.AsSlotConfigData.ModuleId.ToString("X4"));
                        var masterInfo = new Common.Communication.Protocol.IO_Link.UploadMasterInfo((int)rackInfo.BID, (int)slotInfo.SID, slaveId, portCount);
                        ioLinkUploadMasterList.Add(masterInfo);
                    }
                }
            }
            if (ioLinkUploadMasterList.Any())
            {
                for (int i = 0; i < ioLinkUploadMasterList.Count; i++)
                {
                    var masterInfo = ioLinkUploadMasterList[i];
                    var ioLinkSubResult = asLogic.IOLinkUpload(aSStructureUpload, ref masterInfo, progressNotify, isTaskCanceled);
                    if (!ioLinkSubResult.Result)
                    {
                        result = false;
                        return MyResult.Failure(ioLinkSubResult.ErrorMessage);
                    }
                }
            }
            // Deferred apply step. It first handles the CPU (DDF version, COM slots, parameters,
            // data exchange, CAN working mode, tags). It then adds rack modules, attaches IO-Link
            // sensors and applies uploaded tags, returning false on the checked failures.
            implementResult = () =>
            {
                if (!result)
                {
                    return true;
                }
                ClearAllModule(true);
                UploadResultImplementStrategy implementStrategy = UploadResultImplementStrategy.GetStrategy(mainModuleBase);
                implementStrategy.SetCpuDdfVersion(mainModuleBase, asSeriesUploadInfo);
                //設定function card slot
                var temp = GetBuildingBlockByModuleBase(mainModuleBase);
                IFunctionCardBox fc = GetFunctionCardBox(temp.RackId, temp.ModuleId);
                // Both COM slots are emptied; the upload path sets no card types here.
                AddFunctionCardSlot(temp.RackId, temp.ModuleId, fc.GetFunctionCardPortId(FunctionCardBoxSlot.COM1), FunctionCardSlotType.None);
                AddFunctionCardSlot(temp.RackId, temp.ModuleId, fc.GetFunctionCardPortId(FunctionCardBoxSlot.COM2), FunctionCardSlotType.None);

                // cpu data
                SetMpuParameter(mainModuleBase, asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList);
                mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(asSeriesUploadInfo.CpuSlotInfo.DataExchangeList);

                // The CAN working mode is set after the CPU parameters, because the AS300 variant
                // reads the mode back from those parameter values.
                implementStrategy.SetMpuCanPortWorkingMode(mainModuleBase, asSeriesUploadInfo);

                // CPU tags are cleared here and refilled later from the uploaded tag data when the
                // firmware supports tags.
                mainModuleBase.FieldBus.HardwareConfiguration.TagBehavior.ClearAllTag();
                //slot data
                try
                {
                    GlobalMyEventHandlerNotify.SuspendNotify();
                    for (int i = 0; i < asSeriesUploadInfo.RackInfoList.Count; ++i)
                    {
                        long deviceId = 0;
                        Guid rackId = GetRackIdByBid(asSeriesUploadInfo.RackInfoList[i].BID);
                        // Racks without a project rack for their BID, or without slots, are
                        // skipped, as in Scan.
                        if (rackId == default(Guid) || !asSeriesUploadInfo.RackInfoList[i].SlotInfoList.Any())
                        {
                            continue;
                        }
                        if (asSeriesUploadInfo.RackInfoList[i].PowerModuleId != 0)
                        {
                            deviceId = DiaReader.GetDeviceIdByMachineCode(asSeriesUploadInfo.RackInfoList[i].PowerModuleId.ToString("X4"), "AS");
                            MyResult<Guid> psresult = AddModuleToFront(rackId, (int)deviceId, true);
                            if (!psresult.Result)
                            {
                                ClearAllModule(true);
                                Log.Write(Level.Error, psresult.ErrorMessage);
                                return false;
                            }
                        }
                        for (int j = 0; j < asSeriesUploadInfo.RackInfoList[i].SlotInfoList.Count; ++j)
                        {
                            if (asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j] == null)
                            {
                                continue;
                            }

                            // Unlike Scan, module id 0 does not skip the slot: a warning is logged
                            // and the slot is still processed.
                            if (asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].AsSlotConfigData.ModuleId == 0)
                            {
                                Log.Write(Level.Warn, Message.UnknowDeviceType);
                            }

                            var ddfVersion = DataConvert.GetDdfVersionFromLast3Bytes(asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].AsSlotConfigData.Version);
                            // On racks with BID above 1, SID 0 is the rack's main module. Its
                            // device range is always set. When config data exists, its DDF version
                            // is set exactly and its parameters are applied.
                            if (asSeriesUploadInfo.RackInfoList[i].BID > 1 && asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].SID == 0)
                            {
                                ModuleBase psModulebase = GetRackMainModuleBase(rackId);
                                psModulebase.SetDeviceRange(asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].AsSlotConfigData);
                                if (!asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].ConfigData.Any())
                                {
                                    continue;
                                }

                                psModulebase.FieldBus.HardwareConfiguration.ChangeDdfVersion(ddfVersion);
                                var setResult = psModulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Upload, asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].ConfigData);
                                if (!setResult.Result)
                                {
                                    ClearAllModule(true);
                                    Log.Write(Level.Error, setResult.ErrorMessage);
                                    return false;
                                }
                                continue;
                            }
                            var moduleCode = asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].AsSlotConfigData.ModuleId;
                            string deviceCode = moduleCode.ToString("X4");
                            deviceId = DiaReader.GetDeviceIdByMachineCode(deviceCode, "AS");
                            // Added at the tail in slot order with forceInstall true.
                            MyResult<Guid> moduleIdResult = AddModuleToTail(rackId, (int)deviceId, true);
                            if (!moduleIdResult.Result)
                            {
                                ClearAllModule(true);
                                Log.Write(Level.Error, moduleIdResult.ErrorMessage);
                                return false;
                            }

                            if (DiaReader.IsUnknownDevice(deviceId))
                            {
                                Log.Write(Level.Warn, string.Format(Message.UnknownDeviceInfo, GetRackName(rackId), asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].SID, deviceCode));
                            }
                            var moduleBase = GetModuleBase(rackId, moduleIdResult.ReturnValue);
                            // The DDF version goes through the upload strategy, so the AS524c
                            // variant can replace a "00.00.00" version with the latest one.
                            implementStrategy.SetModuleDdfVersion(moduleBase, ddfVersion);
                            moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Upload, asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].ConfigData);
                            moduleBase.SetDeviceRange(asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].AsSlotConfigData);
                            // The data exchange table is written only when the module's DDF
                            // defines data exchange entries.
                            if (moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.Any())
                            {
                                //如果讀取的通訊組態表量不為0筆，才進行初始化
                                moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].DataExchangeList);
                            }
                            // For BID 1 modules on a CPU with module enable in ConfigurationMask
                            // mode, Enabled is taken from the uploaded mask at index SID minus
                            // one; SID 3 reads element 2.
                            if (asSeriesUploadInfo.RackInfoList[i].BID == 1 && mainModuleBase.FieldBus.HardwareConfiguration is IModuleEnable
                                && (mainModuleBase.FieldBus.HardwareConfiguration as IModuleEnable).GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.ConfigurationMask)
                            {
                                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled = asSeriesUploadInfo.ModuleEnable.ModuleConfigurationEnable[asSeriesUploadInfo.RackInfoList[i].SlotInfoList[j].SID - 1];
                            }
                        }
                    }
                    // Compiled once before IO-Link sensors and tags are applied, and again at the
                    // end.
                    this._nodeInfo.CompileHardwareConfiguration();

                    foreach (var iolinkMaster in ioLinkUploadMasterList)
                    {
                        var ioLinkModuleBase = GetModuleByLocation(iolinkMaster.BID, iolinkMaster.SID);
                        IOLinkMaster ioLinkMaster = (ioLinkModuleBase.FieldBus.HardwareConfiguration as IIoLinkInfo).IoLinkMaster;
                        foreach (var data in iolinkMaster.UploadPortInfoList)
                        {
                            // A rejected sensor is logged and shown with a one-based port number,
                            // and the remaining ports continue.
                            var addSensorResult = ioLinkMaster.AddSensor(data.DeviceSetting);
                            if (!addSensorResult.Result)
                            {
                                Guid rackId = GetRackIdByBid(iolinkMaster.BID);
                                string rackName = GetRackName(rackId);
                                string warningMessageIO = string.Format(Message.UnsupportedVersion, rackName, iolinkMaster.SID, data.PortIndex + 1, addSensorResult.ErrorMessage);
                                Log.Write(Level.Warn, warningMessageIO);
                                MyRestrictMessageBox.ShowDialog(warningMessageIO + "\n" + Message.DeviceNotBeAdded, Obledex.PLC.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                // The device is looked up by position, taking element PortIndex of
                                // the device list, so the list order must match the port indices.
                                var deviceBase = ioLinkMaster.DeviceList.ToList()[(int)data.DeviceSetting.PortIndex];
                                if (deviceBase != null)
                                {
                                    if (deviceBase is IOLinkDeviceIsUnknown iolinkUnknown)
                                    {
                                        Guid rackId = this.GetRackIdByBid(iolinkMaster.BID);
                                        int rackIndex = this.GetRackIndexByRackId(rackId);
                                        if (rackIndex == 0)
                                        {
                                            Log.Write(Level.Warn, string.Format(Message.MainPortNotMappingIoddFile, iolinkMaster.SID, deviceBase.PortIndex, iolinkUnknown.ProductId));
                                        }
                                        else
                                        {
                                            Log.Write(Level.Warn, string.Format(Message.RTUPortNotMappingIoddFile, rackIndex, iolinkMaster.SID, deviceBase.PortIndex, iolinkUnknown.ProductId));
                                        }
                                    }
                                }
                            }
                        }
                        // For As04Sil masters, the tags of every process-data IO-Link device are
                        // cleared after the sensors are added.
                        var isDigitalInput = ioLinkModuleBase.FieldBus.HardwareConfiguration as As04Sil;
                        if (isDigitalInput != null)
                        {
                            foreach (IOLinkDeviceBase iolinkDevice in isDigitalInput.IoLinkMaster.DeviceList)
                            {
                                if (iolinkDevice is IIOLinkDeviceProcessData)
                                {
                                    var iolinkData = iolinkDevice as IIOLinkDeviceProcessData;
                                    iolinkData.ClearAllTag();
                                }
                            }
                        }
                    }

                    // Tag data is applied only when the CPU firmware version is at least the
                    // tag-support version. A failure calls the node's ClearAllModule(true) and
                    // returns false.
                    if (asSeriesUploadInfo.AsSystemData.CPUModuleVer >= AsSeriesBusinessLogic.PLC_Support_TAG_FW_VERSION)
                    {
                        var resultOfTag = _nodeInfo.ImplementAllNodeUploadTagInfo.Invoke(asSeriesUploadInfo.TagRawData.TotalTagRawData);
                        if (!resultOfTag.Result)
                        {
                            _nodeInfo.ClearAllModule(true);
                            Log.Write(Level.Error, Message.ImplementTagResult);
                            return false;
                        }
                    }
                    // Compiled again after the tags have been applied.
                    this._nodeInfo.CompileHardwareConfiguration();
                }
                finally
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                }

                return true;

            };
            // Progress reaches 100 when the read phase ends, before the caller invokes
            // implementResult.
            if (progressNotify != null)
            {
                progressNotify.Invoke(100);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Turns each uploaded parameter block into a hex string with four uppercase digits per
        /// data word, then passes it to the family strategy with the block. Words 0x0001 and 0x00FF
        /// become "000100FF".
        /// </summary>
        private void SetMpuParameter(ModuleBase mainModuleBase, List<ParameterInfo> parameterInfoList)
        {
            UploadResultImplementStrategy implementStrategy = UploadResultImplementStrategy.GetStrategy(mainModuleBase);
            foreach (ParameterInfo info in parameterInfoList)
            {
                var param = string.Empty;
                foreach (var sec in info.DataList)
                {
                    param += sec.ToString("X4");
                }
                implementStrategy.SetMpuParameter(mainModuleBase, info, param);
            }
        }

        /// <summary>
        /// Applies upload results that differ by CPU family. Selection matches
        /// ScanResultImplementStrategy: AS524c configurations get their own variant and all others
        /// get the AS300 one.
        /// </summary>
        private abstract class UploadResultImplementStrategy
        {
            internal abstract void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesUploadInfo);
            internal abstract void SetModuleDdfVersion(ModuleBase moduleBase, string moduleDdfVersion);
            internal abstract void SetMpuCanPortWorkingMode(ModuleBase cpuModuleBase, AsSeriesInfo asSeriesInfo);
            internal abstract void SetMpuParameter(ModuleBase cpuModuleBase, ParameterInfo parameterInfo, string data);

            public static UploadResultImplementStrategy GetStrategy(ModuleBase moduleBase)
            {
                if (moduleBase.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                {
                    return new AS524cVariantUploadResultImplementStrategy();
                }
                return new AS300VariantUploadResultImplementStrategy();
            }
        }

        private sealed class AS300VariantUploadResultImplementStrategy : UploadResultImplementStrategy
        {
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesUploadInfo)
            {
                string currentCpuDdfVersion = DataConvert.GetDdfVersionFromLast2Bytes((int)asSeriesUploadInfo.AsSystemData.CPUModuleVer);
                mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(currentCpuDdfVersion);
                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(mainModuleBase, currentCpuDdfVersion))
                {
                    SetModuleDdfVersionWarningText(mainModuleBase, currentCpuDdfVersion);
                }
            }

            /// <summary>
            /// AS300 modules take the uploaded DDF version exactly, with no compatibility search.
            /// </summary>
            internal override void SetModuleDdfVersion(ModuleBase moduleBase, string moduleDdfVersion)
            {
                moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(moduleDdfVersion);
            }

            internal override void SetMpuCanPortWorkingMode(ModuleBase cpuModuleBase, AsSeriesInfo asSeriesInfo)
            {
                // The working mode is the CPU parameter value whose Param_N equals the RTU
                // working-mode parameter number, parsed from hex. That value must exist. The
                // remote module count is the uploaded rack count minus one, so 3 racks give 2.
                int parameterNo = cpuModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                int workingMode = cpuModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == parameterNo).Value.ConvertHexStringToInt32();
                cpuModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(workingMode, asSeriesInfo.RackInfoList.Count - 1);
            }

            /// <summary>
            /// Writes the block by its start address in hex without padding, so 0x1A0 becomes
            /// "1A0".
            /// </summary>
            internal override void SetMpuParameter(ModuleBase cpuModuleBase, ParameterInfo parameter, string data)
            {
                (cpuModuleBase.FieldBus.HardwareConfiguration as IAsCpuParameter).SetCpuParameterByAddress(parameter.BeginAddr.ToString("X"), data, null);
            }
        }

        /// <summary>
        /// AS524c CPUs skip the CPU DDF version and CAN working-mode steps.
        /// </summary>
        private sealed class AS524cVariantUploadResultImplementStrategy : UploadResultImplementStrategy
        {
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesUploadInfo)
            {
                return;
            }

            internal override void SetModuleDdfVersion(ModuleBase moduleBase, string moduleDdfVersion)
            {
                // An uploaded "00.00.00" version is not applied. The latest DDF version is chosen
                // instead and an info entry is logged.
                if (moduleDdfVersion == "00.00.00")
                {
                    moduleBase.FieldBus.HardwareConfiguration.ChangeToLatestDdfVersion();
                    Log.Write(Level.Info, "Upload data said the DDF version is " + moduleDdfVersion + ", change to latest version instead.");
                    return;
                }
                moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(moduleDdfVersion);
            }

            internal override void SetMpuCanPortWorkingMode(ModuleBase cpuModuleBase, AsSeriesInfo asSeriesInfo)
            {
                return;
            }

            internal override void SetMpuParameter(ModuleBase cpuModuleBase, ParameterInfo parameter, string data)
            {
                // Writes the block by area code through IAhCpuParameter, formatted as "0x" plus
                // four hex digits, so area 0x12 becomes "0x0012".
                var area = "0x" + parameter.AreaCode.ToString("X4");
                (cpuModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).SetCpuParameterByAreaCode(area, data);
            }
        }

        #endregion

        // 工具子程序檢查韌體版本。
        // 後面若韌體版小於工具本身的DDF版本則警告。
        // 否則就正常。
        protected static bool IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(ModuleBase moduleBase, string firmwareVersion)
        {
            // Both strings must contain an NN.NN.NN pattern; the pattern is not anchored, so
            // surrounding text still matches. A failed match returns false, which callers treat
            // the same as an older firmware.
            if (!Regex.IsMatch(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}") ||
                !Regex.IsMatch(firmwareVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}"))
            {
                return false;
            }
            // With equal-width two-digit fields, string order follows version order. Firmware
            // "01.10.00" against DDF "01.09.99" differs first at the fourth character, '1' over
            // '0', so the firmware counts as newer or equal.
            return string.Compare(firmwareVersion, moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion) >= 0;
        }

        /// <summary>
        /// Logs the firmware-too-old message prefixed by the product name. It also stores the
        /// message in the module's ProductInfo.Comment, replacing any comment there.
        /// </summary>
        protected static void SetModuleDdfVersionWarningText(ModuleBase moduleBase, string firmwareVersion)
        {
            string productName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            string message = string.Format(Message.LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion, firmwareVersion);
            Log.Write(Level.Warn, productName + ": " + message);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = message;
        }

        /// <summary>
        /// Only writes a warning log entry naming the firmware and current DDF versions; nothing is
        /// shown in a dialog or stored on the module.
        /// </summary>
        protected static void ShowModuleParameterNotScannedWarning(ModuleBase moduleBase, string firmwareVersion)
        {
            string ddfVersion = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
            string productName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            string message = string.Format(Message.ModuleParameterNotScannedBecauseFirmwareIsTooOld, firmwareVersion, ddfVersion);
            Log.Write(Level.Warn, productName + ": " + message);
        }
    }
}
