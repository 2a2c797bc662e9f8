/*
 * Holds one node's hardware configuration as a list of virtual racks and turns it into an
 * AS-series download packet. The constructor and ClearAll both go through Parser, which resets the
 * shared auto-sync counter and adds one rack with a main module built from a device id.
 * IfdPacketHWCONFIGDownload follows each module's Left and Right links to build rack, slot,
 * checksum, data-exchange, enable and IO-table-code fields, and later fields read earlier ones.
 * GetProjectNode writes the racks into project objects, and LoadNodeProjectAndReturnMessage copies
 * a project's values back onto the racks, matching them by position. The legacy-load and file-save
 * overrides report success without touching the path.
 */
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyResult = Obledex.PLC.Common.Utility.MyResult;
using ParameterInfo = Obledex.PLC.Common.Communication.Protocol.AS.ParameterInfo;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// Node type whose racks are VirtualRack instances; every rack and module lookup in this class
    /// goes through RackInfoList, and new modules are created through CreateModuleInfo.
    /// </summary>
    internal class NodeInfo_IFD : NodeInfoBase
    {
        /// <inheritdoc />
        public NodeInfo_IFD(Guid selfId, int deviceId, Func<string, string, bool> askYesNoQuestion, bool isMasterNode, RoughProductSeries hostDevice)
            : base(selfId, deviceId, askYesNoQuestion, isMasterNode, hostDevice)
        {
            // The list must exist before Parser runs, because Parser appends the first rack to it
            // through AddRackInfo.
            RackInfoList = new List<VirtualRack>();

            // The device id passed in is used directly as the DIA device id for the main module;
            // ClearAll instead looks one up from the product code.
            Parser(deviceId);
        }

        /// <inheritdoc cref="NodeInfo_IFD.Clone" />
        private NodeInfo_IFD(NodeInfo_IFD nodeInfo)
            : base(nodeInfo)
        {
            // The clone gets its own list instance, so adding or removing racks on the clone
            // leaves the source's list unchanged.
            RackInfoList = new List<VirtualRack>();
            CopyRackInfoList(nodeInfo.RackInfoList, RackInfoList);
        }
        /// <summary>
        /// Rack information list.
        /// </summary>
        public List<VirtualRack> RackInfoList { get; }

        /// <inheritdoc cref="NodeInfo_IFD.Clone" />
        public override NodeInfoBase Clone()
        {
            // Copying goes through the private constructor, which copies base state and then fills
            // a fresh rack list from this node's racks.
            return new NodeInfo_IFD(this);
        }

        /// <inheritdoc cref="NodeInfoBase.ClearAll" />
        public override void ClearAll()
        {
            // Clear copy cut source.
            CopyCutSource = new CopyCutSource();

            // Reset AutoSyncId.
            _AutoSyncId.Value = -1;

            // Re-generate rack and module.
            // Try to get IFD DIA device id.
            MyResult<long> result = DiaReader.GetDiaDeviceIdByProdCode(GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
            // When no DIA device id is found for the main module's product code, the error is
            // logged and the racks are kept as they are, but the copy/cut source and AutoSyncId
            // have already been reset above.
            if (result.Result == false)
            {
                Log.Write(Level.Error, result.ErrorMessage);
                return;
            }
            // The lookup returns a long; it is narrowed to int because Parser and CreateModuleInfo
            // take int device ids.
            int diaDeviceId = (int)result.ReturnValue;

            // Modules are removed from each rack before the list is emptied, so that Parser then
            // starts again from exactly one rack holding one main module.
            RackInfoList.ForEach(x => x.RemoveAllModule());
            RackInfoList.Clear();

            // Start to parser.
            Parser(diaDeviceId);
        }

        /// <inheritdoc cref="NodeInfoBase.ClearAllModule" />
        public override void ClearAllModule(bool isClearCpuParameter)
        {
            // 清除CopyCut的來源.
            CopyCutSource = new CopyCutSource();
            // Reset CPU parameters.
            if (isClearCpuParameter)
            {
                // Only CPU parameters are reset here; no rack or module is removed, unlike
                // ClearAll.
                var mainModuleInfo = GetMainModuleInfo();
                // A main module without a hardware configuration has no parameters to reset, so it
                // is skipped rather than dereferenced.
                if (mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
                }
            }
        }

        /// <inheritdoc cref="NodeInfoBase.GetRackInfoList" />
        public override IEnumerable<RackInfo> GetRackInfoList()
        {
            // Returns the live list typed as RackInfo, so callers see later changes made by
            // ClearAll or Parser.
            return RackInfoList;
        }

        /// <inheritdoc cref="NodeInfoBase.LoadLegacyHwProject" />
        public override MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
        {
            // Legacy hardware projects are not read for this node type; success is reported with
            // no changes.
            return MyResult.OK();
        }

        /// <inheritdoc cref="NodeInfoBase.SaveDlhwFile" />
        public override MyResult<bool> SaveDlhwFile(string path)
        {
            // Reports success with true while writing nothing to the given path; the other save
            // overrides below behave the same way.
            return MyResult<bool>.OK(true);
        }

        /// <inheritdoc cref="NodeInfoBase.SaveExFile(string)" />
        public override MyResult<bool> SaveExFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <inheritdoc cref="NodeInfoBase.SaveIniFile" />
        public override MyResult<bool> SaveIniFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <inheritdoc cref="NodeInfoBase.SaveHwFile" />
        public override MyResult<bool> SaveHwFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <inheritdoc cref="NodeInfoBase.SaveParaFile" />
        public override MyResult<bool> SaveParaFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 取得AsSeries封包所需資訊
        /// </summary>
        /// <returns></returns>
        public AsSeriesInfo IfdPacketHWCONFIGDownload()
        {
            // Calculate remote module amount.
            AsSeriesInfo asSeriesInfo = new AsSeriesInfo();
            // Get all rack ids.
            IEnumerable<Guid> rackList = GetAllRackId();
            // Get all module ids.
            List<Guid> moduleList = GetAllModuleIdByRackId(rackList.First());

            // Calc power module amount, cause power module is not calculate in.
            int guardCount = moduleList.Count(x =>
            {
                // Counts power modules in the first rack only; First() throws
                // InvalidOperationException if the node has no rack.
                return GetModuleBase(rackList.First(), x).FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerModule;
            });

            // Setup label name.
            asSeriesInfo.LabelName = GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
            // Setup MpuModuleAmount = (MPU number amount) - (one MPU) - (power module amount).
            asSeriesInfo.MpuModuleAmount = Convert.ToByte(moduleList.Count() - 1 - guardCount);
            // Setup RemoteModuleAmount = PowerModule (not include gateway module, and first rack)
            asSeriesInfo.RemoteModuleAmount = CreateRemoteModuleAmount(rackList);
            // Setup asSeriesInfo.IOConfigQuantity.
            asSeriesInfo.IOConfigQuantity = (ushort)(GetAllModuleId().Count - 1 - guardCount);
            // Setup asSeriesInfo.RackInfoList
            asSeriesInfo.RackInfoList = CreateRackInfoList(rackList);
            // Calculate CRC16.
            asSeriesInfo.IOConfigChecksum = CalculateAllModuleCheckSum(asSeriesInfo.RackInfoList);
            // The CPU slot is built from the main module, which takes the main-module branch of
            // CreateAsSeriesSlotInfo: zero checksum and length, plus CPU parameter info and its
            // data exchanges.
            asSeriesInfo.CpuSlotInfo = CreateAsSeriesSlotInfo(GetMainModuleBase());
            // Must be set before CalculateIOTableCode, which reads ModuleEnable to add the packed
            // enable bits.
            asSeriesInfo.ModuleEnable = GetModuleConfigurationEnable(GetMainModuleBase(), rackList);
            // Runs last because it reads both RackInfoList and ModuleEnable from the object being
            // filled.
            asSeriesInfo.IOTableCode = (uint)CalculateIOTableCode(asSeriesInfo);

            return asSeriesInfo;
        }

        /// <inheritdoc cref="NodeInfoBase.LoadNodeProjectAndReturnMessage" />
        public override List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            // The node takes the saved project's Guid and remark before any rack values are
            // applied.
            Id = nodeProject.Guid;
            Remark = nodeProject.Remark;
            // Record infromations.
            List<string> warningMessages = new List<string>();

            // Move virtual rack info.
            foreach (var projectVirtualRack in nodeProject.VirtualRackInfoList)
            {
                // Find out rack position.
                int rackPosition = nodeProject.VirtualRackInfoList.IndexOf(projectVirtualRack);
                // Find out rack id via rack position.
                Guid rackId = GetRackInfoList().ToList()[rackPosition].Id;
                // Setup rack.
                VirtualRack virtualRack = GetRackInfoByRackId(rackId);
                // The project rack at index n is applied to the n-th rack of RackInfoList, so
                // RackInfoList needs at least as many racks as the project; only the three
                // device-range start addresses are copied onto the rack itself.
                virtualRack.DeviveRangeStartAddressTypeD = projectVirtualRack.DeviveRangeStartAddressTypeD;
                virtualRack.DeviveRangeStartAddressTypeY = projectVirtualRack.DeviveRangeStartAddressTypeY;
                virtualRack.DeviveRangeStartAddressTypeX = projectVirtualRack.DeviveRangeStartAddressTypeX;

                // Only the entry marked as main module is applied; all other saved module entries
                // are passed over here.
                foreach (var module in projectVirtualRack.ModuleInfoList)
                {
                    if (module.IsMainModule)
                    {
                        // Generate first module on projectRack. (Move to VirtualRack.Ctor.)
                        ModuleBase previousModuleBase = GetMainModuleBase();
                        // Without a main module on this node there is nothing to write the saved
                        // values onto, so that entry is skipped.
                        if (previousModuleBase == null)
                        {
                            continue;
                        }
                        // Setup device range.
                        SetDeviceRange(module, previousModuleBase);

                        // Setup product info.
                        previousModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.Comment;
                        // Setup DdfVersion.
                        previousModuleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(module.DdfVersion);
                        // Setup module parameter.
                        SetParameter(module, previousModuleBase, confirmLoadModuleParam);
                        // Setup data exchange.
                        SetDataExchange(module, previousModuleBase);
                        // Setup guid.
                        previousModuleBase.Id = module.Guid;
                        // Setup sync id;
                        previousModuleBase.SyncId.Value = module.SyncId.Value;
                    }
                }
            }
            return warningMessages;
        }

        /// <inheritdoc />
        public override string GetRackName(Guid rackId)
        {
            // A default Guid or an id not in RackInfoList gives null here and an empty name below.
            VirtualRack virtualRack = GetRackInfoByRackId(rackId);
            if (virtualRack == null)
            {
                return string.Empty;
            }

            // Every known rack gets the same localized text; the rack id only decides between this
            // text and an empty string.
            return UserInterface.BluetoothGateway;
        }

        /// <inheritdoc />
        public override string GetNodeName(Guid rackId)
        {
            VirtualRack virtualRack = GetRackInfoByRackId(rackId);

            string name = string.Empty;
            // The index in RackInfoList becomes the name suffix for racks that are not the main
            // module group.
            int position = RackInfoList.IndexOf(virtualRack);

            // This call needs rackId to be a rack of this node, since GetRackInfoByRackId returns
            // null otherwise.
            if (virtualRack.IsMainModuleGroup())
            {
                name = virtualRack.ShowName;
            }
            else
            {
                // Example: a rack at index 2 with ShowName "R" is named "R_2"; a main module group
                // rack keeps its plain ShowName.
                name = $"{virtualRack.ShowName}_{position}";
            }

            return name;
        }

        /// <inheritdoc cref="NodeInfoBase.GetProjectNode" />
        public override ProjectNode GetProjectNode()
        {
            // Racks are built first so the project node takes a finished list; IsNeedRack is
            // always saved as false for this node type.
            List<ProjectVirtualRack> projectVirtualRackInfoList = GetProjectVirtualRackInfoList();
            return new ProjectNode()
            {
                Guid = Id,
                IsMaster = IsMaster,
                IsNeedRack = false,
                Name = Name,
                Remark = Remark,
                HostDevice = HostDevice,
                VirtualRackInfoList = projectVirtualRackInfoList
            };
        }

        /// <inheritdoc cref="NodeInfoBase.SaveAttachDescriptionFile" />
        public override void SaveAttachDescriptionFile(string descriptionFileFolderPath)
        {
            // do nothing, no need to save attach description file
        }

        /// <summary>
        /// Returns the first rack whose Id matches, or null.
        /// </summary>
        public VirtualRack GetRackInfoByRackId(Guid rackId)
        {
            // The default Guid is never treated as a rack id, so no search is made for it.
            if (rackId == default(Guid))
            {
                return null;
            }

            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// Converts every rack and each of its modules into project objects, keeping RackInfoList
        /// order and each rack's GetModuleInfoList order.
        /// </summary>
        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            // One ProjectVirtualRack is added per VirtualRack, including racks whose module list
            // is empty.
            List<ProjectVirtualRack> projectVirtualRackInfoList = new List<ProjectVirtualRack>();
            foreach (VirtualRack virtualRack in RackInfoList)
            {
                List<ProjectModule> projectModuleInfoList = new List<ProjectModule>();
                // Each module's parameters, data exchanges and identity are gathered below into
                // one ProjectModule.
                foreach (ModuleInfo moduleInfo in virtualRack.GetModuleInfoList())
                {
                    // 取得模組的參數.
                    List<ProjectDdfParameterValue> ddfParameterValues = new List<ProjectDdfParameterValue>();
                    // Only some parameters are saved: those changed from their default or carrying
                    // a comment, so a loader has to treat missing entries as default values.
                    foreach (var parameter in moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList)
                    {
                        // 以下條件任一符合：
                        // 1.數值不相同
                        // 2.描述的內容不是空字串
                        var hasCommentValue = parameter.UserComments != null &&
                                              parameter.UserComments.Any(x => !string.IsNullOrWhiteSpace(x));
                        // Example: a parameter whose value equals its default and whose comments
                        // are all blank or whitespace is not saved; the same parameter with one
                        // non-blank comment is saved with its current Value.
                        if ((parameter.GetValue() != parameter.Default) || hasCommentValue)
                        {
                            // Doulpe copy comments.
                            string[] comments = new string[parameter.UserComments?.Count ?? 0];
                            for (int i = 0; i < comments.Length; i++)
                            {
                                comments[i] = parameter.UserComments[i];
                            }

                            var projectDdfParameter = new ProjectDdfParameterValue()
                            {
                                Param_N = parameter.Param_N,
                                Value = parameter.Value,
                                UserComments = comments
                            };
                            ddfParameterValues.Add(projectDdfParameter);
                        }
                    }

                    // 取得模組的DataExchange.
                    List<ProjectDdfDataExchange> ddfDataExchangeList = new List<ProjectDdfDataExchange>();
                    // Sorting by Id keeps the saved data-exchange order independent of the order
                    // in the live list.
                    foreach (var ddfDataExchange in moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.OrderBy(x => x.Id))
                    {
                        ddfDataExchangeList.Add(GetLatestProjectDdfDataExchange(ddfDataExchange));
                    }

                    // IsPowerModule is worked out from DetailModuleType here instead of being
                    // stored on the module; DeviceRange is converted by GetProjectDeviceRange.
                    var projectModule = new ProjectModule()
                    {
                        SyncId = moduleInfo.SyncId,
                        IsGroupMaster = moduleInfo.IsGroupMaster,
                        IsMainModule = moduleInfo.IsMainModule,
                        IsMasterNode = moduleInfo.IsMasterNode,
                        HostDevice = moduleInfo.HostDevice,
                        Guid = moduleInfo.Modulebase.Id,
                        Name = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                        Comment = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment,
                        DdfVersion = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                        ProdCode = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode,
                        DeviceRange = GetProjectDeviceRange(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange),
                        Enable = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Enabled,
                        IsPowerModule = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerModule,
                        DdfParameterValues = ddfParameterValues,
                        DdfDataExchangeList = ddfDataExchangeList
                    };
                    projectModuleInfoList.Add(projectModule);
                }

                // The rack's position, name and three device-range start addresses are saved with
                // its module list.
                var projectVirtualRack = new ProjectVirtualRack()
                {
                    Guid = virtualRack.Id,
                    Name = virtualRack.Name,
                    Position = virtualRack.Position,
                    DeviveRangeStartAddressTypeX = virtualRack.DeviveRangeStartAddressTypeX,
                    DeviveRangeStartAddressTypeY = virtualRack.DeviveRangeStartAddressTypeY,
                    DeviveRangeStartAddressTypeD = virtualRack.DeviveRangeStartAddressTypeD,
                    ModuleInfoList = projectModuleInfoList
                };

                projectVirtualRackInfoList.Add(projectVirtualRack);
            }

            return projectVirtualRackInfoList;
        }

        /// <summary>
        /// 開啟新檔時解析ProdCode來建立起始節點
        /// </summary>
        /// <param name="diaDeviceId">
        /// The device id from DiaReader.
        /// </param>
        private void Parser(int diaDeviceId)
        {
            // The shared auto-sync counter is reset before the rack and module are created, so ids
            // handed out during creation start from the reset value.
            _AutoSyncId.Value = -1;
            // The same _AutoSyncId instance is passed to the new rack.
            VirtualRack virtualRack = new VirtualRack(diaDeviceId, this._AutoSyncId);
            // Creates the main module (isMainModule true, not a group master) using this node's
            // master flag.
            ModuleInfo moduleInfo = CreateModuleInfo(diaDeviceId, true, false, IsMaster);
            // The rack is added to RackInfoList and announced, and then the main module becomes
            // its first module.
            AddRackInfo(virtualRack, moduleInfo);
        }

        /// <summary>
        /// Add first rack and module.
        /// </summary>
        /// <param name="rackInfo">
        /// </param>
        /// <param name="moduleInfo">
        /// </param>
        /// <returns>
        /// Get virtual rack id. If not exist, will return empty.
        /// </returns>
        private Guid AddRackInfo(VirtualRack rackInfo, ModuleInfo moduleInfo)
        {
            // The rack is listed before AddedRackNotify is raised, so handlers can already find it
            // by id, though it holds no module yet.
            RackInfoList.Add(rackInfo);
            AddedRackNotify.Invoke(new AddedRackEventArgs() 
            {
                RackId = rackInfo.Id
            });
            // The module is added after the notification; code that reacts to the event sees the
            // rack still empty.
            rackInfo.AddFirstModule(moduleInfo);

            // Returns the id of the rack just added; nothing here returns Guid.Empty.
            return rackInfo.Id;
        }

        /// <summary>
        /// Request device id from DIA and create module info.
        /// </summary>
        /// <param name="deviceId">
        /// </param>
        /// <param name="isMainModule">
        /// </param>
        /// <param name="isGroupMaster">
        /// </param>
        /// <param name="deviceName">
        /// </param>
        /// <returns>
        /// </returns>
        private ModuleInfo CreateModuleInfo(int deviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, string deviceName = "")
        {
            // Every module created by this method goes through this helper, which builds the
            // ModuleInfo with this node's HostDevice and subscribes Compile to slot changes when a
            // hardware configuration exists.
            ModuleInfo GetModuleInfo(int localDeviceId)
            {
                var result = new ModuleInfo(localDeviceId, isMasterNode, isMainModule, isGroupMaster, HostDevice);
                // Modules without a hardware configuration are returned without the slot-changed
                // subscription.
                if (result.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    // Add device status notify event.
                    result.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, Compile);
                }
                return result;
            }


            // Main modules skip the DDF check and are always created from the given id.
            if (!isMainModule)
            {
                // A non-main module whose id has no DDF is replaced only when the main module has
                // a hardware configuration; otherwise the id is used unchanged.
                if (!DiaReader.HasDdf(deviceId) && GetMainModuleBase().FieldBus.HardwareConfiguration != null)
                {
                    // With no device name the warning reports an unknown device type; with a name
                    // the name is put into the not-supported message.
                    if (string.IsNullOrWhiteSpace(deviceName))
                    {
                        Log.Write(Level.Warning, string.Format(Message.UnknowDeviceType));
                    }
                    else
                    {
                        Log.Write(Level.Warning, string.Format(Message.NotSupportDevice, deviceName));
                    }
                    // The unsupported id is replaced by the id found for a fixed machine code, so
                    // a module is still created in that slot.
                    deviceId = (int)DiaReader.GetDeviceIdByMachineCode("0000", "AS");
                    return GetModuleInfo(deviceId);
                }
                else
                {
                    // A non-main module with a DDF, or one created while the main module has no
                    // hardware configuration, is built from the id it was given.
                    return GetModuleInfo(deviceId);
                }
            }

            // Create main or new module.
            return GetModuleInfo(deviceId);
        }

        #region Packet相關

        /// <summary>
        /// 取得Remote module amount
        /// </summary>
        /// <param name="rackList"></param>
        /// <returns></returns>
        private byte[] CreateRemoteModuleAmount(IEnumerable<Guid> rackList)
        {
            // The array size comes from the main module's maximum remote module count; entry i - 1
            // holds the module count of rack i, and entries for absent racks stay zero.
            byte[] remoteModuleAmount = new byte[GetMainModuleBase().FieldBus.HardwareConfiguration.RtuBehavior.GetMaxRemoteModuleCount()];
            Array.Clear(remoteModuleAmount, 0, remoteModuleAmount.Length);
            // Starts at 1, so the first rack is not counted. Example: racks [A, B, C] where B has
            // 3 modules and C has 2 give [3, 2, 0, ...].
            for (int i = 1; i < rackList.Count(); i++)
            {
                Guid rackId = rackList.ToArray()[i];
                List<Guid> moduleList = GetAllModuleIdByRackId(rackId);
                // Convert.ToByte throws OverflowException if a rack holds more than 255 modules.
                remoteModuleAmount[i - 1] = Convert.ToByte(moduleList.Count);
            }

            return remoteModuleAmount;
        }

        /// <summary>
        /// 取得RackInfoList
        /// </summary>
        /// <param name="rackList"></param>
        /// <returns></returns>
        private List<AsSeriesRackInfo> CreateRackInfoList(IEnumerable<Guid> rackList)
        {
            // Racks whose BID cannot be found are left out, so the list can be shorter than
            // rackList.
            List<AsSeriesRackInfo> rackInfoList = new List<AsSeriesRackInfo>();
            foreach (Guid rackId in rackList)
            {
                bool isMainModuleRack = IsMainModuleRack(rackId);
                var bidResult = GetBidByRackId(rackId);
                if (bidResult.Result)
                {
                    int bid = bidResult.ReturnValue;
                    var leftModuleBaseList = GetModuleBaseListByDirection(rackId, AppendDirection.Left);
                    var rightModuleBaseList = GetModuleBaseListByDirection(rackId, AppendDirection.Right);
                    // The right-hand walk includes the rack's own main module or group master.
                    // Example: a main rack with the main module plus 3 right modules gives 4 - 1 =
                    // 3; another rack with a group master plus 2 right modules gives 3.
                    int slotAmountMinusOne = 0;
                    if (isMainModuleRack)
                    {
                        slotAmountMinusOne = rightModuleBaseList.Count() - 1;
                    }
                    else
                    {
                        slotAmountMinusOne = rightModuleBaseList.Count();
                    }
                    AsSeriesRackInfo asSeriesRackInfo = new AsSeriesRackInfo(bid, slotAmountMinusOne);
                    // The left-hand walk also includes the main module or group master, so only a
                    // module that is neither counts as this rack's power module.
                    if (leftModuleBaseList.Any(x => x.IsMainModule == false && x.IsGroupMaster == false))
                    {
                        // The power module id is the first such left module's machine-code module
                        // code, read as a hex string into a UInt16.
                        asSeriesRackInfo.PowerModuleId = leftModuleBaseList.FirstOrDefault(x => x.IsGroupMaster == false && x.IsMainModule == false).FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        // Racks with no left module other than the main module or group master
                        // report power module id 0.
                        asSeriesRackInfo.PowerModuleId = 0;
                    }

                    List<AsSeriesSlotInfo> slotInfoList = new List<AsSeriesSlotInfo>();
                    foreach (var rightModuleBase in rightModuleBaseList)
                    {
                        // Main modules are left out because the CPU slot is sent separately as
                        // CpuSlotInfo; a group master on another rack does get a slot entry.
                        if (rightModuleBase.IsMainModule == false)
                        {
                            slotInfoList.Add(CreateAsSeriesSlotInfo(rightModuleBase));
                        }
                    }

                    asSeriesRackInfo.SlotInfoList = slotInfoList;
                    rackInfoList.Add(asSeriesRackInfo);
                }
            }
            return rackInfoList;
        }
        /// <summary>
        /// 取得CheckSum, 沒有GateWayModule
        /// </summary>
        /// <param name="asSeriesRackInfos"></param>
        /// <returns></returns>
        private ushort CalculateAllModuleCheckSum(List<AsSeriesRackInfo> asSeriesRackInfos)
        {
            // Each slot's checksum is byte-reversed before the CRC, and the CRC runs over racks
            // and slots in list order, so changing either order changes the result.
            List<UInt16> renewDataChecksumList = new List<UInt16>();
            foreach (AsSeriesRackInfo asSeriesRackInfo in asSeriesRackInfos)
            {
                foreach (AsSeriesSlotInfo asSeriesSlotInfo in asSeriesRackInfo.SlotInfoList)
                {
                    renewDataChecksumList.Add(asSeriesSlotInfo.ConfigDataChecksum.ReverseBytes());
                }
            }
            // The CPU is not part of this CRC, because CreateRackInfoList never puts the main
            // module in a slot list.
            return (ushort)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(renewDataChecksumList));
        }
        /// <summary>
        /// 建立AsSeriesSlotInfo
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <returns></returns>
        private AsSeriesSlotInfo CreateAsSeriesSlotInfo(ModuleBase moduleBase)
        {
            AsSeriesSlotInfo asSeriesSlotInfo = new AsSeriesSlotInfo();
            // Only SID is used here; Convert.ToByte throws OverflowException if the slot id is
            // above 255.
            GetModuleLocation(moduleBase, out int BID, out int SID);
            asSeriesSlotInfo.SID = Convert.ToByte(SID);
            // The CPU slot sends no config data; it carries CPU parameter info and always gets a
            // data-exchange list, even an empty one.
            if (moduleBase.IsMainModule)
            {

                asSeriesSlotInfo.ConfigDataChecksum = 0;
                asSeriesSlotInfo.ConfigDataLength = 0;
                asSeriesSlotInfo.IsSupportFunctionCard = false;
                asSeriesSlotInfo.FunctionCard1Type = 0;
                asSeriesSlotInfo.FunctionCard2Type = 0;
                asSeriesSlotInfo.FcopmMode = 0;
                asSeriesSlotInfo.ParameterInfoList = CreateAsParameterInfoList(moduleBase);
                asSeriesSlotInfo.DataExchangeList = CreateDataExchangeList(moduleBase);
            }
            else
            {
                // The module's parameter words are sent as ConfigData, with ConfigDataLength as
                // the word count and a CRC over those same words.
                var paramterList = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetAllParameter();
                asSeriesSlotInfo.ConfigDataChecksum = (ushort)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(paramterList));
                asSeriesSlotInfo.ConfigData = paramterList;
                asSeriesSlotInfo.ConfigDataLength = (ushort)paramterList.Count;
                // The hardware configuration of a non-main module must implement
                // IFunctionCardBehavior, since the result of each cast is used without a null
                // check; a function card box type of 0 means no function card support.
                asSeriesSlotInfo.IsSupportFunctionCard = (uint)(moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.Type != 0x00;
                asSeriesSlotInfo.FunctionCard1Type = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).GetFunctionCard(FunctionCardBoxSlot.Slot1);
                asSeriesSlotInfo.FunctionCard2Type = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).GetFunctionCard(FunctionCardBoxSlot.Slot2);
                asSeriesSlotInfo.FcopmMode = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).GetCanPortWorkingMode();
                // The slot's config data starts from the module's device range; the As04Sil case
                // below then overwrites its two buffer start numbers.
                asSeriesSlotInfo.AsSlotConfigData = moduleBase.GetDeviceRange();
                // A non-main module with no data-exchange tables leaves DataExchangeList
                // unassigned.
                if (moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.Any())
                {
                    asSeriesSlotInfo.DataExchangeList = CreateDataExchangeList(moduleBase);
                }
            }
            // As04Sil modules take their buffer start numbers from the process-data input and
            // output start values, narrowed to ushort.
            if (moduleBase.FieldBus.HardwareConfiguration is As04Sil as04Sil)
            {
                asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = (ushort)as04Sil.ProcessDataDeviceRange.InputStartValue;
                asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = (ushort)as04Sil.ProcessDataDeviceRange.OutputStartValue;
            }

            return asSeriesSlotInfo;
        }

        /// <summary>
        /// 取得模組組態致能資訊
        /// </summary>
        /// <param name="mainModuleBase"></param>
        /// <param name="rackList"></param>
        /// <returns></returns>
        private AsSeriesModuleEnable GetModuleConfigurationEnable(ModuleBase mainModuleBase, IEnumerable<Guid> rackList)
        {
            // Enable data is sent only when the main module supports IModuleEnable and its
            // power-on IO allocation mode is ModuleConfigFromPg; in every other case
            // HasModuleConfiguationEnable is false and no flags are set.
            var moduleConfigurationEnble = new AsSeriesModuleEnable();
            if (!(mainModuleBase.FieldBus.HardwareConfiguration is IModuleEnable))
            {
                moduleConfigurationEnble.HasModuleConfiguationEnable = false;
                return moduleConfigurationEnble;
            }

            if ((mainModuleBase.FieldBus.HardwareConfiguration as IModuleEnable).GetIoAllocationSettingWhenPowerOnMode() !=
                     IoAllocationSettingWhenPowerOnMode.ModuleConfigFromPg)
            {
                moduleConfigurationEnble.HasModuleConfiguationEnable = false;
                return moduleConfigurationEnble;
            }


            var moduleConfigurationEnbleList = new List<bool>();
            foreach (var rackId in rackList)
            {
                // Only the main module rack adds flags, in its right-hand walk order, starting
                // with the main module itself.
                if (IsMainModuleRack(rackId))
                {
                    var moduleBaseListByDirection = GetModuleBaseListByDirection(rackId, AppendDirection.Right);
                    // Get enable from each module.
                    foreach (var moduleBase in moduleBaseListByDirection)
                    {
                        // Modules whose Enabled is null add no flag, which shifts the positions of
                        // all later flags down by one.
                        if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.HasValue)
                        {
                            moduleConfigurationEnbleList.Add(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value);
                        }
                    }
                }
            }
            // The flags are packed into bits by CalculateIOTableCode, which needs no more than 32
            // of them.
            moduleConfigurationEnble.HasModuleConfiguationEnable = true;
            moduleConfigurationEnble.ModuleConfigurationEnable = moduleConfigurationEnbleList.ToArray();

            return moduleConfigurationEnble;
        }

        /// <summary>
        /// 計算擴充IO模組代碼
        /// </summary>
        /// <param name="asSeriesInfo"></param>
        /// <returns></returns>
        private int CalculateIOTableCode(AsSeriesInfo asSeriesInfo)
        {
            // d is the weight of the current counted module: 1 for the first, then raised by one
            // after each module that is found. Every value from that module is multiplied by d and
            // added to the total.
            int iOTableCode = 0;
            int d = 1;
            foreach (var rackInfo in asSeriesInfo.RackInfoList)
            {
                foreach (var slotInfo in rackInfo.SlotInfoList)
                {
                    // Check this is a module or not.
                    if (slotInfo.AsSlotConfigData.ModuleId != 0)
                    {
                        ModuleBase moduleBase = GetModuleByLocation(rackInfo.BID, slotInfo.SID);
                        if (moduleBase != null)
                        {
                            var inputDeviceRangeDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                            var outputDeviceRangeDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                            ushort inputFillWordCount = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                            ushort outputFillWordCount = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                            // The location part adds d * (BID - 1) plus d for SID 0, or d * (SID +
                            // 1) otherwise. Example: BID 1, SID 3, d = 2 gives 0 + 4 + 4 = 8.
                            iOTableCode += d * (rackInfo.BID - 1);
                            if (slotInfo.SID == 0)
                            {
                                iOTableCode += d;
                            }
                            else
                            {
                                iOTableCode += d * 2;
                                iOTableCode += d * (slotInfo.SID - 1);
                            }

                            string prodCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                            // The last seven characters of the product code are read as hex, so
                            // ProdCode must be at least seven characters long, or Substring
                            // throws.
                            iOTableCode += d * prodCode.Substring(prodCode.Length - 7, 7).ConvertHexStringToInt32();
                            iOTableCode += d * (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                            iOTableCode += d * (int)inputDeviceRangeDataType;
                            iOTableCode += d * (int)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                            iOTableCode += d * inputFillWordCount;
                            iOTableCode += d * (int)outputDeviceRangeDataType;
                            iOTableCode += d * (int)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                            iOTableCode += d * outputFillWordCount;

                            int weight = 1;
                            // Parameters are taken in Param_N order, each hex value times d times
                            // a running weight 1, 2, 3 and so on. Example: d = 2 with values "A"
                            // then "3" adds 2*1*10 + 2*2*3 = 32.
                            foreach (var parameter in moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N))
                            {
                                int b = int.Parse(parameter.Value, System.Globalization.NumberStyles.HexNumber);
                                // 64 bits will occur overflow.
                                iOTableCode += d * weight * b;
                                weight++;
                            }

                            // IO-Link master configurations also add their total device checksum,
                            // times d.
                            if (moduleBase.FieldBus.HardwareConfiguration is IIoLinkInfo ioLinkInfo)
                            {
                                var ioLinkMaster = ioLinkInfo.IoLinkMaster;
                                iOTableCode += (int)(d * ioLinkMaster.TotalDeviceChecksum);
                            }
                            // Next module weight.
                            d ++;
                        }
                    }
                }
            }

            if (asSeriesInfo.ModuleEnable.HasModuleConfiguationEnable)
            {
                // The enable flags are copied into a 32-entry array; Array.Copy throws if there
                // are more than 32, and missing entries stay false.
                bool[] boolArray = new bool[32];
                // Copy enable value to bool array.
                Array.Copy(asSeriesInfo.ModuleEnable.ModuleConfigurationEnable, 0, boolArray, 0, asSeriesInfo.ModuleEnable.ModuleConfigurationEnable.Length);
                // BitArray maps index 0 to the lowest bit of the int. Example: flags [true, false,
                // true] become 5, which is added to the code.
                BitArray bits = new BitArray(boolArray);

                int[] array = new int[1];
                bits.CopyTo(array, 0);
                iOTableCode += array[0];
            }

            return iOTableCode;
        }

        /// <summary>
        /// 取得指定方向模組資訊列表
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private IEnumerable<ModuleInfo> GetModuleInfoListByDirection(Guid rackId, AppendDirection direction)
        {
            // A rack with neither main module nor group master gives a null start, so the list
            // comes back empty.
            var mainModuleInfo = GetRackMainModuleInfo(rackId);
            List<ModuleInfo> moduleInfoList = new List<ModuleInfo>();
            bool result = GetModuleInfoListByDirection(mainModuleInfo, direction, ref moduleInfoList);
            if (result)
            {
                return moduleInfoList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 取得下一個模組資訊
        /// </summary>
        /// <param name="mainModuleInfo"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private ModuleInfo GetModuleInfoByDirection(ModuleInfo mainModuleInfo, AppendDirection direction)
        {
            // Any direction other than Left or Right has no neighbour, which ends the walk.
            switch (direction)
            {
                case AppendDirection.Left:
                    return mainModuleInfo.Left;
                case AppendDirection.Right:
                    return mainModuleInfo.Right;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 取得指定方向的所有模組資訊
        /// </summary>
        /// <param name="mainModuleInfo"></param>
        /// <param name="direction"></param>
        /// <param name="resultList"></param>
        /// <returns></returns>
        private bool GetModuleInfoListByDirection(ModuleInfo mainModuleInfo, AppendDirection direction, ref List<ModuleInfo> resultList)
        {
            bool result = true;
            // A null start leaves resultList as it is and still reports true.
            if (mainModuleInfo == null)
            {
                return result;
            }
            else
            {
                // The list is passed by ref, so a null list is replaced here and that new instance
                // reaches the caller.
                if (resultList == null)
                {
                    resultList = new List<ModuleInfo>();
                }
            }

            // A main module or group master is added by this check when it is reached; any other
            // neighbour is added before the recursive call, so the walk continues until a module
            // has no neighbour in that direction and none is added twice.
            if (mainModuleInfo.IsMainModule || mainModuleInfo.IsGroupMaster)
            {
                resultList.Add(mainModuleInfo);
            }

            var nextModuleInfo = GetModuleInfoByDirection(mainModuleInfo, direction);
            if (nextModuleInfo != null)
            {
                if (!(nextModuleInfo.IsMainModule || nextModuleInfo.IsGroupMaster))
                {
                    resultList.Add(nextModuleInfo);
                }
                // Recursion goes one level deeper per module in the chain. Example: main M with
                // right neighbours A then B gives [M, A, B] for Right.
                result = GetModuleInfoListByDirection(nextModuleInfo, direction, ref resultList);
            }

            return result;
        }

        /// <summary>
        /// 取得指定方向模組資訊列表
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private IEnumerable<ModuleBase> GetModuleBaseListByDirection(Guid rackId, AppendDirection direction)
        {
            // Get list and convert into moduleBase.
            return GetModuleInfoListByDirection(rackId, direction).Select(x => x.Modulebase);
        }

        /// <summary>
        /// 取得模組架的主模組資訊
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        private ModuleInfo GetRackMainModuleInfo(Guid rackId)
        {
            // Unknown or default rack ids have no main module and give null.
            VirtualRack VirtualRackInfo = GetRackInfoByRackId(rackId);
            if (VirtualRackInfo == null)
            {
                return null;
            }

            var moduleList = VirtualRackInfo.GetModuleInfoList();
            // A rack's main module is preferred; a group master is used only when the rack has no
            // main module.
            var resultInfo = moduleList.FirstOrDefault(x => x.IsMainModule);
            if (resultInfo != null)
            {
                return resultInfo;
            }

            resultInfo = moduleList.FirstOrDefault(x => x.IsGroupMaster);
            if (resultInfo != null)
            {
                return resultInfo;
            }

            return null;
        }
        /// <summary>
        /// SecurityLevel 用來比對CPU, Module不比對, 所以給0
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <returns></returns>
        private List<ParameterInfo> CreateAsParameterInfoList(ModuleBase moduleBase)
        {
            // AS and AH CPU configurations each supply their own list; any other hardware
            // configuration throws NotImplementedException.
            if (moduleBase.FieldBus.HardwareConfiguration is IAsCpuParameter asCpu)
            {
                return asCpu.GetCpuParameterInfoList();
            }
            if (moduleBase.FieldBus.HardwareConfiguration is IAhCpuParameter ahCpu)
            {
                return ahCpu.GetAsCpuParameterInfoList();
            }
            throw new NotImplementedException();
        }

        private List<AsDataExchange> CreateDataExchangeList(ModuleBase moduleBase)
        {
            // One AsDataExchange is built for each table that has a matching menu entry; tables
            // without one are left out of the result.
            List<AsDataExchange> resultAsDataExchanges = new List<AsDataExchange>();
            foreach (var dataExchangeTable in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList)
            {

                AsDataExchange asDataExchange = new AsDataExchange();
                // The table Id is converted to a byte for the menu lookup; Convert.ToByte throws
                // OverflowException for ids above 255.
                var dataExchangeMenu = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id));
                if (dataExchangeMenu != null)
                {
                    // Protocol type and connection count come from the menu entry matched by the
                    // same Id as dataExchangeMenu.
                    asDataExchange.ProtocolType = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.ProtocolType;
                    asDataExchange.Id = Convert.ToByte(dataExchangeTable.Id);
                    asDataExchange.Name = dataExchangeTable.Name;
                    asDataExchange.OpMode = (byte)dataExchangeTable.DataExchangeMode;
                    asDataExchange.AutoScanEnable = Convert.ToByte(dataExchangeTable.AutoScanFirstTime);
                    asDataExchange.Connections = Convert.ToUInt16(moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.Connections);
                    // The table's begin address is the menu entry's address, read as a hex string.
                    asDataExchange.BeginAddress = dataExchangeMenu.DataExchange.Address.ConvertHexStringToUInt32();


                    // Each configured connection becomes one item; padding items are appended
                    // after this loop.
                    foreach (var dataExchangeInfo in dataExchangeTable.DdfDataExchangeInfoList)
                    {
                        // CreateDataExchangeItem
                        AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem()
                        {
                            Enabled = dataExchangeInfo.IsEnabled ? (ushort)1 : (ushort)0,
                            StationId = (ushort)dataExchangeInfo.SlaveAddress,
                        };

                        // Only Modbus TCP items carry a remote IP, converted to bytes in
                        // little-endian order; CreateDataExchangeByteArray writes the IP field
                        // only for that protocol.
                        if (asDataExchange.ProtocolType == ProtocolType.ModbusTcp)
                        {
                            asDataExchangeItem.RemoteIp = dataExchangeInfo.IpAddress.IpStringToByteArray(Common.Utility.Extension.ByteOrder.LittleEndian);
                        }

                        asDataExchangeItem.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeByteArrayByEnum(dataExchangeInfo.RemoteDeviceType);
                        asDataExchangeItem.RequestPacketInterval = (ushort)dataExchangeInfo.UpdateCycle;
                        asDataExchangeItem.Timeout = (ushort)dataExchangeInfo.ConnectionTimeout;

                        // Each connection needs both a read row and a write row, since both are
                        // used below without a null check.
                        var readInfoRow = dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.ReadInformation);
                        var writeInfoRow = dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.WriteInformation);
                        var readRemoteStartAddressType = readInfoRow.RemoteStartAddressType;
                        var writeRemoteStartAddressType = writeInfoRow.RemoteStartAddressType;

                        // Only Slave remote devices get an address type from the mapping table;
                        // every other device type sends 0.
                        if (dataExchangeInfo.RemoteDeviceType == DeviceType.Slave)
                        {
                            asDataExchangeItem.AddressType = DdfMappingTable.GetAddressTypeByRemoteDeviceType(readRemoteStartAddressType, writeRemoteStartAddressType);
                        }
                        else
                        {
                            asDataExchangeItem.AddressType = 0;
                        }

                        // The main module sends local start addresses as they are; function-card
                        // modules send them relative to the card's device range.
                        if (moduleBase.IsMainModule)
                        {
                            asDataExchangeItem.InAddress = readInfoRow.LocalStartAddressInteger;
                            asDataExchangeItem.OutAddress = writeInfoRow.LocalStartAddressInteger;
                        }
                        else
                        {
                            // The physical port owning this table's Id picks the function card, so
                            // such a port and card must exist.
                            var physicalPort= moduleBase.FieldBus.HardwareConfiguration.GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == dataExchangeTable.Id));
                            var functionCard = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);
                            int physicalId = functionCard.PhysicalPortId;
                            int? portID = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Slot1);
                            // Example with card input start 100 and local read address 150: the
                            // port of Slot1 gives InAddress 50, the other port gives 50 + 0x200.
                            // OutAddress subtracts start + INPUT_LENGTH and adds 0x100 or 0x300.
                            if (physicalId == portID)
                            {
                                asDataExchangeItem.InAddress = readInfoRow.LocalStartAddressInteger - functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                asDataExchangeItem.OutAddress = writeInfoRow.LocalStartAddressInteger-(functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 0x100;
                            }
                            else 
                            {
                                asDataExchangeItem.InAddress = readInfoRow.LocalStartAddressInteger - functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + 0x200;
                                asDataExchangeItem.OutAddress = writeInfoRow.LocalStartAddressInteger - (functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 0x300;
                            }
                        }

                        uint totalReadStartAddress = 0;
                        // The full remote read address is returned through the ref argument, built
                        // from the integer part and decimal point of the remote address.
                        DdfMappingTable.GetTotalAddress(dataExchangeInfo.RemoteDeviceType, readRemoteStartAddressType,
                            readInfoRow.RemoteStartAddressInteger, readInfoRow.RemoteStartAddressDecimalPoint, ref totalReadStartAddress);
                        asDataExchangeItem.ReadAddress = totalReadStartAddress;
                        asDataExchangeItem.ReadQuantity = readInfoRow.Quantity;
                        // The function code uses MyNet as the local device type, together with the
                        // remote type, row type and the address just worked out.
                        asDataExchangeItem.ReadFunctionCode = DdfMappingTable.GetFunctionCode(dataExchangeInfo.IsSupportReadWriteSynchronization,
                                                DeviceType.MyNet, dataExchangeInfo.RemoteDeviceType, readInfoRow.RemoteStartAddressType,
                                                readInfoRow.RowType, asDataExchangeItem.ReadAddress, readInfoRow.RemoteStartAddressInteger, readInfoRow.Quantity);


                        uint totalWriteStartAddress = 0;
                        DdfMappingTable.GetTotalAddress(dataExchangeInfo.RemoteDeviceType, writeRemoteStartAddressType,
                            writeInfoRow.RemoteStartAddressInteger, writeInfoRow.RemoteStartAddressDecimalPoint, ref totalWriteStartAddress);
                        asDataExchangeItem.WriteAddress = totalWriteStartAddress;
                        asDataExchangeItem.WriteQuantity = writeInfoRow.Quantity;
                        asDataExchangeItem.WriteFunctionCode = DdfMappingTable.GetFunctionCode(dataExchangeInfo.IsSupportReadWriteSynchronization,
                                                DeviceType.MyNet, dataExchangeInfo.RemoteDeviceType, writeInfoRow.RemoteStartAddressType,
                                                writeInfoRow.RowType, asDataExchangeItem.WriteAddress, writeInfoRow.RemoteStartAddressInteger, writeInfoRow.Quantity);
                        // Items are kept in configured order; serialization writes them in this
                        // order.
                        asDataExchange.DataExchangeItemList.Add(asDataExchangeItem);
                    }

                    // The list is padded with blank items up to the Connections count. Example:
                    // Connections 8 with 3 configured tables gives 5 blank items.
                    if (asDataExchange.Name.Contains("FEN02", StringComparison.InvariantCultureIgnoreCase))
                    {
                        asDataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(asDataExchange.ProtocolType, asDataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, true));
                    }
                    else
                    {
                        asDataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(asDataExchange.ProtocolType, asDataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, false));
                    }

                    // The checksum must come after padding, because serialization reads exactly
                    // Connections items; the LRC runs over the byte-swapped serialized bytes.
                    asDataExchange.Checksum = DataConvert.CalculateLRCCheckSum(CreateDataExchangeByteArray(asDataExchange).ByteArraySwap());
                    resultAsDataExchanges.Add(asDataExchange);
                }
            }
            return resultAsDataExchanges;
        }

        /// <summary>
        /// Builds defaultConnection blank items with default field values; zero or a negative count
        /// gives an empty list.
        /// </summary>
        private List<AsDataExchangeItem> CreateDefaultConnection(ProtocolType protocolType, int defaultConnection, bool isFEN02)
        {
            List<AsDataExchangeItem> result = new List<AsDataExchangeItem>();
            for (int i = 0; i < defaultConnection; i++)
            {
                AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem();
                result.Add(asDataExchangeItem);
            }
            return result;
        }

        private byte[] CreateDataExchangeByteArray(AsDataExchange asDataExchange)
        {
            // Modbus TCP changes the layout twice: each item gains a remote IP, and the trailing
            // byte is Reserved instead of AutoScanEnable.
            bool isModbusTcp = asDataExchange.ProtocolType == ProtocolType.ModbusTcp;

            using (MemoryStream mstr = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(mstr))
                {
                    // Reads items 0 to Connections - 1 by index, so the list must hold at least
                    // Connections items, which the padding in CreateDataExchangeList provides.
                    for (int i = 0; i < asDataExchange.Connections; i++)
                    {
                        AsDataExchangeItem asDataExchangeItem = asDataExchange.DataExchangeItemList[i];
                        // Multi-byte fields go through ReverseBytes before BinaryWriter, which
                        // writes them little-endian; field order here sets the checksummed byte
                        // layout.
                        writer.Write(asDataExchangeItem.Enabled.ReverseBytes());
                        writer.Write(asDataExchangeItem.StationId.ReverseBytes());

                        if (isModbusTcp)
                        {
                            writer.Write(asDataExchangeItem.RemoteIp);
                        }

                        writer.Write(asDataExchangeItem.RemoteDeviceType);
                        writer.Write(asDataExchangeItem.RemoteDeviceFirmwareVersion);
                        writer.Write(asDataExchangeItem.Reserved1.ReverseBytes());
                        writer.Write(asDataExchangeItem.Reserved2);
                        writer.Write(asDataExchangeItem.AddressType);
                        writer.Write(asDataExchangeItem.OutAddress.ReverseBytes());
                        writer.Write(asDataExchangeItem.WriteAddress.ReverseBytes());
                        writer.Write(asDataExchangeItem.InAddress.ReverseBytes());
                        writer.Write(asDataExchangeItem.ReadAddress.ReverseBytes());
                        writer.Write(asDataExchangeItem.WriteQuantity.ReverseBytes());
                        writer.Write(asDataExchangeItem.ReadQuantity.ReverseBytes());
                        writer.Write(asDataExchangeItem.WriteFunctionCode.ReverseBytes());
                        writer.Write(asDataExchangeItem.ReadFunctionCode.ReverseBytes());
                        writer.Write(asDataExchangeItem.RequestPacketInterval.ReverseBytes());
                        writer.Write(asDataExchangeItem.Timeout.ReverseBytes());
                    }

                    // The table-level operation mode follows the last item, then one
                    // protocol-dependent trailing field.
                    writer.Write(asDataExchange.OpMode);
                    if (isModbusTcp)
                    {
                        writer.Write(asDataExchange.Reserved);
                    }
                    else
                    {
                        writer.Write(asDataExchange.AutoScanEnable);
                    }

                    // The buffer is copied out while the writer is still open; the using blocks
                    // then dispose of the writer and the stream.
                    return mstr.ToArray();
                }
            }
        }
        #endregion

    }
}
