/*
 * Wraps one node and gives callers a single facade over it. Most members forward to the wrapped
 * node, to a rack looked up by id, or to a module's FieldBus.HardwareConfiguration cast to
 * IFunctionCardBehavior for function-card work. Added logic decides whether copy, cut and delete
 * are enabled for a module or function-card slot. Tag methods walk every module, and the IO-Link
 * devices under any As04Sil master, to clear, load, save or test tags. The operator holds only the
 * node reference and a question callback, so operators built over the same node share its racks,
 * modules and copy-cut source.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using static Obledex.PLC.Language.Message;
using System.Diagnostics;

using MoreLinq;

using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.Common.Utility.Extension;


using static Obledex.PLC.Define.Constant.NetworkSetting;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.DescriptionFile;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Network.Structure.Connector;

namespace Obledex.PLC.Network.Operator
{
    public class NodeOperator
    {
        /// <summary>
        /// Callback that takes two strings and returns the user's yes or no as a bool; it is
        /// protected so derived operators can ask before acting.
        /// </summary>
        protected readonly Func<string, string, bool> _AskYesNoQuestion;


        /// <summary>
        /// The node that every member reads from and changes; nothing else is cached here.
        /// </summary>
        private readonly NodeInfoBase _nodeInfo;

        public NodeOperator(NodeInfoShell nodeInfo, Func<string, string, bool> askYesNoQuestion)
        {
            // The shell must actually be a NodeInfoBase, or the as-cast stores null and every
            // later member call on the node fails.
            _nodeInfo = nodeInfo as NodeInfoBase;
            _AskYesNoQuestion = askYesNoQuestion;
        }

        /// <summary>
        /// Lets callers in this assembly that already hold a NodeInfoBase skip the cast done by the
        /// public constructor.
        /// </summary>
        internal NodeOperator(NodeInfoBase nodeInfo, Func<string, string, bool> askYesNoQuestion)
        {
            _nodeInfo = nodeInfo;
            _AskYesNoQuestion = askYesNoQuestion;
        }

        #region Properties

        /// <summary>
        /// Each read of these properties builds a new helper around the same node.
        /// </summary>
        public NodeOperatorDeviceRange DeviceRange => new NodeOperatorDeviceRange(_nodeInfo);

        public NodeOperatorNode Node => new NodeOperatorNode(_nodeInfo);

        public virtual NodeOperatorStatistics ProductStatistics => new NodeOperatorStatistics(_nodeInfo);

        public ConnectorSetting ConnectorSetting => _nodeInfo.ConnectorSetting;

        /// <summary>
        /// Hands back the same node object given to the constructor, typed as its shell.
        /// </summary>
        public NodeInfoShell NodeInfoShell => _nodeInfo;
        #endregion

        #region Methods

        public BuildingBlock GetBuildingBlockByModuleBase(ModuleBase moduleBase)
        {
            return _nodeInfo.GetBuildingBlockByModuleBase(moduleBase);
        }
        /// <summary>
        /// Writes into the node's ConnectorSetting object, so the ConnectorSetting property shows
        /// the new source right away.
        /// </summary>
        public void SetConnectorSource(ConnectorSource setting)
        {
            _nodeInfo.ConnectorSetting.DataSource = setting;
        }
        public void SetOnlineMode(bool isOnlineMode)
        {
            _nodeInfo.SetOnlineMode(isOnlineMode);
        }

        public bool LockParameter()
        {
            return _nodeInfo.LockParameter();
        }

        public bool UnlockParameter()
        {
            return _nodeInfo.UnlockParameter();
        }

        public virtual bool IsOnlineMode()
        {
            return _nodeInfo.IsOnlineMode;
        }

        /// <summary>
        /// Paste availability comes from the node's shared copy-cut source, not from any one
        /// module.
        /// </summary>
        public bool ClipboardEnabled() => _nodeInfo.CopyCutSource.PasteButtonEnabled;
        /// <summary>
        /// Checks run in order and the first match decides. An entity rack that is not the main
        /// rack returns true. A missing module, a box with no port, or a group master's box returns
        /// false. With a port, the slot's card type decides. Otherwise AC503_CPU or AC504_CPU CPUs,
        /// group masters and the main module return false, and anything else returns true. Example:
        /// port 2 on an ordinary module whose slot type is None returns false.
        /// </summary>
        public bool CopyCutEnabled(Guid rackId, Guid moduleId,
                                    int? functionCardPhysicalPortId, bool isFunctionCardBox, bool isEntityRack = false)
        {
            // This runs before the module lookup, so moduleId is never consulted for such racks.
            if (!_nodeInfo.IsMainModuleRack(rackId) && isEntityRack)
            {
                return true;    //乙太九軸儀 , 乙太網路模組自動生成的機架可以由TreeNode直接複製貼上
            }
            //describes whether the Cut-Copy from contextMenu is enabled
            ModuleInfo module = _nodeInfo.GetModuleInfo(rackId, moduleId);

            if (module == null)
                return false;

            // A copy request for a box must name a port; the box with no port selected is not
            // copyable.
            if (functionCardPhysicalPortId == null && isFunctionCardBox == true)
                return false;

            if (module.IsGroupMaster && isFunctionCardBox)
                return false;

            // With a port id, the answer depends only on that slot, and the CPU and main-module
            // checks further down are skipped. The hardware must implement IFunctionCardBehavior
            // and have a slot with this physical port id.
            if (functionCardPhysicalPortId != null)
            {
                var functionCardSlot = (module.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                    .FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId == functionCardPhysicalPortId);
                // Only a DMC20_1 card on the main module is blocked; the same card on another
                // module falls through to the type check.
                if (functionCardSlot.Type == FunctionCardSlotType.DMC20_1 && module.IsMainModule)   //DMC20_1不允許複製貼上
                    return false;
                if (functionCardSlot.Type != FunctionCardSlotType.None)
                    return true;
                else
                    return false;
            }

            // In the AC503_CPU and AC504_CPU series only the module whose function name is CPU is
            // blocked; other modules of those series continue to the checks below.
            if (module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries == DeviceType.AC503_CPU
                || module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries == DeviceType.AC504_CPU)
            {
                if (module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPU)
                {
                    return false;
                }
            }

            // Group masters and the main module are never copied or cut; any other module that
            // reached here is.
            if (module.IsGroupMaster || module.IsMainModule)
                return false;

            return true;
        }

        /// <summary>
        /// Follows the same shape as CopyCutEnabled with three differences: there is no entity-rack
        /// shortcut, a box is deletable when any slot holds a card, and group masters are not
        /// excluded. Example: a box whose slots are None and a loaded card returns true.
        /// </summary>
        public bool DeleteEnabled(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, bool isFunctionCardBox)
        {
            var module = _nodeInfo.GetModuleInfo(rackId, moduleId);
            if (module == null)
                return false;

            if (isFunctionCardBox)
            {
                if ((module.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.Any(x => x.Type != FunctionCardSlotType.None))
                {
                    return true;
                }
                else
                    return false;
            }

            // With a port id only that slot matters: it is deletable when it holds a card, and a
            // None slot returns false.
            if (functionCardPhysicalPortId != null)
            {
                var functionCardSlot = (module.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId == functionCardPhysicalPortId);
                if (functionCardSlot.Type != FunctionCardSlotType.None)
                    return true;
                else
                    return false;
            }

            if (module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries == DeviceType.AC503_CPU
                || module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries == DeviceType.AC504_CPU)
            {
                if (module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPU)
                {
                    return false;
                }
            }

            // Only the main module is protected here; a group master reaches this line and returns
            // true.
            if (module.IsMainModule)
                return false;
            return true;
        }

        public List<Guid> GetAllModuleId(Guid rackId)
        {
            return _nodeInfo.GetAllModuleIdByRackId(rackId);
        }

        public List<ModuleBase> GetAllModuleBaseList()
        {
            // Projects each module info to its ModuleBase and builds a new list on every call.
            return _nodeInfo.GetAllModuleInfoList().Select(x => x.Modulebase).ToList();
        }

        public List<ModuleBase> GetAllModuleBasesInRack(Guid rackId)
        {
            // rackId must name an existing rack, because the lookup result is used directly.
            return _nodeInfo.GetRackInfoByRackId(rackId).GetModuleBaseList();
        }

        public List<Guid> GetAllModuleId()
        {
            return _nodeInfo.GetAllModuleId();
        }

        public ModuleBase GetMainModuleBase()
        {
            return _nodeInfo.GetMainModuleBase();
        }


        public ModuleBase GetModuleBase(Guid rackId, Guid moduleId)
        {
            return _nodeInfo.GetModuleBase(rackId, moduleId);
        }

        /// <summary>
        /// The -1 defaults are overwritten by the node call, which receives the same out variables;
        /// callers should check the returned bool before using bid and sid.
        /// </summary>
        public bool GetModuleLocation(ModuleBase moduleBase, out int bid, out int sid)
        {
            bid = -1;
            sid = -1;
            return _nodeInfo.GetModuleLocation(moduleBase, out bid, out sid);
        }


        public ModuleBase GetModuleByLocation(int bid, int sid)
        {
            return _nodeInfo.GetModuleByLocation(bid, sid);
        }

        public List<ModuleBase> GetModuleBaseListByRack(Guid rackId)
        {
            // ToList builds a separate list, so changing it does not change the rack's own module
            // list.
            return _nodeInfo.GetRackInfoByRackId(rackId).GetModuleBaseList().ToList();
        }

        public ModuleType GetModuleType(Guid rackId, Guid moduleId)
        {
            return _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).ModuleType;
        }

        /// <summary>
        /// The rack index is the position in the node's GetAllRackId order. An index below zero or
        /// past the end returns a default Guid instead of throwing.
        /// </summary>
        public Guid GetRackIdByRackIndex(int rackIndex)
        {
            if (rackIndex >= _nodeInfo.GetAllRackId().Count() || rackIndex < 0)
            {
                return new Guid();
            }

            return _nodeInfo.GetAllRackId().ElementAt(rackIndex);
        }

        public Guid GetRackIdByBid(int bid)
        {
            // bid is one-based and the index zero-based: bid 1 maps to index 0, the first rack,
            // and bid 3 to index 2. A bid of 0 gives -1, which yields the default Guid.
            int rackIndex = bid - 1;
            return GetRackIdByRackIndex(rackIndex);
        }

        public MyResult<int> GetBidByRackId(Guid rackId)
        {
            return _nodeInfo.GetBidByRackId(rackId);
        }

        /// <summary>
        /// Both outputs stay 0 when the rack is unknown or has no stored position, so callers
        /// cannot tell these cases from a rack placed at the origin.
        /// </summary>
        public void GetRackPosition(Guid rackId, out float x, out float y)
        {
            x = 0;
            y = 0;

            RackInfo rackInfo = _nodeInfo.GetRackInfoByRackId(rackId);
            if (rackInfo == null)
                return;

            if (!rackInfo.Position.HasValue)
                return;

            x = rackInfo.Position.Value.X;
            y = rackInfo.Position.Value.Y;           
        }

        public bool UpdateRackPosition(Guid rackId, float x, float y)
        {
            RackInfo rackInfo = _nodeInfo.GetRackInfoByRackId(rackId);
            if (rackInfo == null)
                return false;

            // The int casts truncate toward zero, so 12.9 becomes 12 and -3.7 becomes -3. Reading
            // the position back through GetRackPosition returns the truncated values.
            rackInfo.Position = new Point((int)x, (int)y);

            return true;
        }
        /// <summary>
        /// Returns a snapshot list, so later rack changes do not affect a caller that is looping
        /// over it.
        /// </summary>
        public IEnumerable<Guid> GetAllRackId()
        {
            return _nodeInfo.GetAllRackId().ToList();
        }

        public virtual IRackInfo GetRackInfo(Guid rackId)
        {
            RackInfo info = _nodeInfo.GetRackInfoByRackId(rackId);
            if (info == null) return null;
            return info;
        }

        public bool IsMainModuleRack(Guid rackId)
        {
            return _nodeInfo.IsMainModuleRack(rackId);
        }

        /// <summary>
        /// Returns -1 for an unknown rack. Otherwise it uses the same ordering as
        /// GetRackIdByRackIndex, so passing the result back to that method returns the same rack
        /// id.
        /// </summary>
        public int GetRackIndexByRackId(Guid rackId)
        {
            if (_nodeInfo.GetRackInfoByRackId(rackId) == null)
                return -1;
            return _nodeInfo.GetAllRackId().ToList().IndexOf(rackId);
        }

        /// <summary>
        /// This and the following function-card members find the module by rack id and then module
        /// id, and forward to its hardware configuration as IFunctionCardBehavior. Both ids must
        /// exist and the module must support function cards.
        /// </summary>
        public bool CanRemoveFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            return (module as IFunctionCardBehavior).CanRemoveFunctionCardSlot(functionCardPhysicalPortId);
        }

        public bool CanRemoveFunctionCardBox(Guid rackId, Guid moduleId)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            return (module as IFunctionCardBehavior).CanRemoveFunctionCardBox();
        }

        public int? GetFunctionCardPortId(Guid rackId, Guid moduleId, FunctionCardBoxSlot slot)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
                .FieldBus.HardwareConfiguration;
            return (module as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(slot);
        }

        public int? GetFunctionCardSlotCount(Guid rackId, Guid moduleId)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            // The int count is widened to int?, so this method itself never produces null.
            return (module as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.Count();


        }
        public IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxTypes(Guid rackId, Guid moduleId)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            return (module as IFunctionCardBehavior).GetSupportFunctionCardBoxType();
        }

        /// <summary>
        /// 取得該index可選的功能卡清單
        /// </summary>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="functionCardPhysicalPortId"></param>
        public IEnumerable<FunctionCardSlotType> GetFunctionCardSlotSupportList(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            // A null port id is passed through unchanged, and the behavior decides what it means.
            return (module as IFunctionCardBehavior).GetFunctionCardSlotSupportList(functionCardPhysicalPortId);

        }

        public bool SupportFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, FunctionCardSlotType functionCardSlotType)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            return (module as IFunctionCardBehavior).SupportFunctionCardSlot(functionCardPhysicalPortId, functionCardSlotType);
        }


        /// <summary>
        /// Returns the behavior's own success flag. Extra work happens only on success.
        /// </summary>
        public bool AddFunctionCardSlot(Guid rackId, Guid moduleId,
            int? functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            var moduleInfo = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId);
            var module = moduleInfo.Modulebase.FieldBus.HardwareConfiguration;
            bool ret = (module as IFunctionCardBehavior).AddFunctionCardSlot(functionCardPhysicalPortId, slotType);
            if (ret)
            {
                // As in DeleteFunctionCardSlot, a StandBy module has every slot in the box set to
                // IsCut after a successful add, not just the new one.
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StandBy)
                    ((module as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList).ForEach(x => x.IsCut = true);

            }

            return ret;
        }

        public bool SetFunctionCard(Guid rackId, Guid moduleId, FunctionCardBoxSlot slot, int cardNo)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            return (module as IFunctionCardBehavior).SetFunctionCard(slot, cardNo);
        }

        public void SetFunctionCardDetectionMode(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId,
            CardDetectMode cardDetectMode)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            (module as IFunctionCardBehavior).SetFunctionCardDetectionMode(functionCardPhysicalPortId, cardDetectMode);

        }

        public IFunctionCardBox GetFunctionCardBox(Guid rackId, Guid moduleId)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;
            return (module as IFunctionCardBehavior).FunctionCardBox;
        }

        public void ChangeFunctionCardBoxType(Guid rackId, Guid moduleId, FunctionCardBoxType functionCardBoxType)
        {
            var module = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId).Modulebase
            .FieldBus.HardwareConfiguration;

            (module as IFunctionCardBehavior).ChangeBoxType(functionCardBoxType);

        }

        /// <summary>
        /// Each file operation below forwards to the node, which owns paths, formats and errors;
        /// the MyResult from the node is returned unchanged.
        /// </summary>
        public MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
        {
            return _nodeInfo.LoadLegacyHwProject(filePath, ispIniInfo);
        }

        public MyResult<bool> SaveDlhwFile(string path)
        {
            return _nodeInfo.SaveDlhwFile(path);
        }
        public MyResult<bool> SaveHwFile(string path)
        {
            return _nodeInfo.SaveHwFile(path);
        }

        public MyResult<bool> SaveExFile(string path)
        {
            return _nodeInfo.SaveExFile(path);
        }

        public MyResult<bool> SaveIniFile(string path)
        {
            return _nodeInfo.SaveIniFile(path);
        }

        public MyResult<bool> SaveParaFile(string path)
        {
            return _nodeInfo.SaveParaFile(path);
        }

        public void SaveAttachDescriptionFile(string descriptionFileFolderPath)
        {
            // The environment setting is read from its singleton on every call, so changing it
            // affects the next save without rebuilding this operator.
            if (!Define.Project.EnvironmentSettingInfo.Instance.GeneralInfo.NeedToAttachmentFileWhenSaveing)
            {
                return;
            }

            _nodeInfo.SaveAttachDescriptionFile(descriptionFileFolderPath);
        }

        public List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            return _nodeInfo.LoadNodeProjectAndReturnMessage(nodeProject, confirmLoadModuleParam);
        }


        public string GetRackName(Guid rackId)
        {
            return _nodeInfo.GetRackName(rackId);
        }

        public string GetNodeName(Guid rackId)
        {
            return _nodeInfo.GetNodeName(rackId);
        }

        public ProjectNode GetProjectNode()
        {
            return _nodeInfo.GetProjectNode();
        }

        public void ClearAllModule(bool isClearCpuParameter)
        {
            _nodeInfo.ClearAllModule(isClearCpuParameter);
        }

        public MyResult CheckTagNameLegal(Guid tagGuid, string newName)
        {
            return _nodeInfo.CheckTagNamelegal(tagGuid, newName);
        }

        public MyResult CheckTagCommentLegal(string newComment)
        {
            return _nodeInfo.CheckTagCommentLegal(newComment);
        }

        /// <summary>
        /// Global clears each module's own tag behavior. IoLinkDevice clears only the devices under
        /// As04Sil masters that implement IIOLinkDeviceProcessData. Any other TagType throws
        /// NotImplementedException.
        /// </summary>
        public void ClearAllTag(TagType tagType)
        {
            //ClearAllTag利用ModelBase.FieldBus.HardwareConfiguration來處理掉所有子工程的資料
            switch (tagType)
            {
                case TagType.Global:
                    {
                        foreach (ModuleBase moduleBase in GetAllModuleBaseList())
                        {
                            moduleBase.FieldBus.HardwareConfiguration.TagBehavior.ClearAllTag();
                        }

                        return;
                    }

                case TagType.IoLinkDevice:
                    {
                        foreach (ModuleBase moduleBase in GetAllModuleBaseList())
                        {
                            if (moduleBase.FieldBus.HardwareConfiguration is As04Sil as04sil)
                            {
                                foreach (IOLinkDeviceBase item in as04sil.IoLinkMaster.DeviceList)
                                {
                                    //由於 As04Sil 同時為 PLC 與 Device之上層-Master
                                    //此處只對實作 IIOLinkDeviceProcessData 的子裝置清除 Tag

                                    if (item is IIOLinkDeviceProcessData iOLinkDeviceProcessData)
                                    {
                                        iOLinkDeviceProcessData.ClearAllTag();
                                    }
                                }
                            }
                        }

                        return;
                    }
                default:
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// The base version does nothing and reports success; derived operators override it to fill
        /// in default names.
        /// </summary>
        public virtual bool SetDefaultTagName(Guid nodeId, TagType tagType, bool skipAlreadyExist)
        {
            return true;
        }

        /// <summary>
        /// Entries are matched by TargetGuid and TagType. Global entries go to the module with that
        /// Id, and IoLinkDevice entries go to the device with that Guid under an As04Sil master.
        /// Entries that match nothing are ignored. A module or device with no matching entries is
        /// not passed to LoadTagFromFile, so its current tags stay as they are.
        /// </summary>
        public void LoadTagInfo(List<TagInfo> tagInfoList)
        {
            foreach (ModuleBase moduleBase in GetAllModuleBaseList())
            {
                List<TagInfo> actions = tagInfoList.Where(x => x.TargetGuid.Equals(moduleBase.Id)
                                                               && x.TagType == TagType.Global).ToList();
                if (actions.Any())
                {
                    moduleBase.FieldBus.HardwareConfiguration.TagBehavior.LoadTagFromFile(actions);
                }

                if (moduleBase.FieldBus.HardwareConfiguration is As04Sil as04sil)
                {
                    foreach (IOLinkDeviceBase device in as04sil.IoLinkMaster.DeviceList)
                    {
                        if (device is IIOLinkDeviceProcessData iOLinkDeviceProcessData)
                        {
                            List<TagInfo> actionsIoLink = tagInfoList.Where(x => x.TargetGuid.Equals(device.Guid)
                                                                                 && x.TagType == TagType.IoLinkDevice).ToList();
                            if (actionsIoLink.Any())
                            {
                                iOLinkDeviceProcessData.LoadTagFromFile(actionsIoLink);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// tagCount and noTagNameCount are shared reference counters, so their totals build up
        /// across every module and IO-Link device written in this pass. SetTagInfo is called on
        /// each behavior before SaveTagToFile so the written data is current.
        /// </summary>
        public void SaveTag(Ini ini, ReferenceInt tagCount, ReferenceInt noTagNameCount)
        {
            foreach (Guid rackId in GetAllRackId())
            {
                foreach (ModuleBase moduleBase in GetAllModuleBasesInRack(rackId))
                {
                    GetModuleLocation(moduleBase, out int bid, out int sid);
                    int rackIndex = GetRackIndexByRackId(rackId);

                    string sectionPrefix = string.Empty;
                    // Modules in bid 1 are labelled as the CPU group, and other racks use their
                    // zero-based rack index. Slot ids are shown one-based. Example: product X at
                    // bid 1, sid 0 gives "Device: X (CPU Group, Module:1)". At rack index 2, sid 3
                    // it gives "Device: X (Group_2, Module:4)".
                    if (bid == 1)
                    {
                        sectionPrefix = string.Format("CPU Group, Module:{0}", sid + 1);
                    }
                    else
                    {
                        sectionPrefix = $"Group_{rackIndex}, Module:{sid + 1}";
                    }
                    var module = moduleBase.FieldBus.HardwareConfiguration;
                    module.TagBehavior.SetTagInfo();
                    sectionPrefix = $"Device: {module.ProductInfo.Name}" + $" ({sectionPrefix})";

                    module.TagBehavior.SaveTagToFile(ini, sectionPrefix, tagCount, noTagNameCount, moduleBase.Id);


                    // IO-Link devices are chosen here by ITagBehavior, whereas loading, clearing
                    // and the empty check choose them by IIOLinkDeviceProcessData.
                    if (module is As04Sil as04sil)
                    {
                        foreach (IOLinkDeviceBase tempDevice in as04sil.IoLinkMaster.DeviceList)
                        {
                            if (tempDevice is ITagBehavior ioDevice)
                            {
                                // sectionPrefix already holds the full module section text, so
                                // with port 1 the result is "Device: X (Device: X (Group_2,
                                // Module:4) <display name> Port:1)".
                                var tempSectionPrefix = string.Format("Device: {0} ({1} {2} Port:{3})",
                                                                module.ProductInfo.Name,
                                                                sectionPrefix,
                                                                TagType.IoLinkDevice.GetDisplayName(), tempDevice.PortId);
                                ioDevice.SetTagInfo();
                                ioDevice.SaveTagToFile(ini, tempSectionPrefix, tagCount, noTagNameCount, tempDevice.Guid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A tag counts as filled when its name or its comment has any non-whitespace character, so
        /// a name of only spaces still counts as empty. The method returns false at the first
        /// filled tag, and true when there are no modules at all.
        /// </summary>
        public bool IsAllTagEmpty()
        {
            foreach (ModuleBase moduleBase in GetAllModuleBaseList())
            {
                if (moduleBase.FieldBus.HardwareConfiguration.TagBehavior.GetAllTagList().Any(x => !string.IsNullOrWhiteSpace(x.TagName)
                                                                                                || !string.IsNullOrWhiteSpace(x.TagComment)))
                {
                    return false;
                }

                if (moduleBase.FieldBus.HardwareConfiguration is As04Sil as04sil)
                {
                    foreach (IOLinkDeviceBase device in as04sil.IoLinkMaster.DeviceList)
                    {
                        if (device is IIOLinkDeviceProcessData iOLinkDeviceProcessData)
                        {
                            if (iOLinkDeviceProcessData.GetAllTagList().Any(x => !string.IsNullOrWhiteSpace(x.TagName)
                                                                                                   || !string.IsNullOrWhiteSpace(x.TagComment)))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public bool ExistedForceDevice()
        {
            return _nodeInfo.ExistedForceDevice();
        }

        /// <summary>
        /// Derived operators can override this step. The base version wraps the node's copy result
        /// in a MyResult with no error message. slotIndex is passed through unchanged, and null is
        /// the default.
        /// </summary>
        protected virtual MyResult CopyCutModule(bool isCut, Guid rackId, Guid moduleId, int? slotIndex = null)
        {
            bool success = _nodeInfo.CopyModule(isCut, rackId, moduleId, slotIndex);
            return new MyResult { Result = success };
        }

        /// <summary>
        /// Failure carries the RemoveModuleFail message. Success returns a default-constructed
        /// MyResult.
        /// </summary>
        protected virtual MyResult DeleteModule(Guid rackId, Guid moduleId)
        {
            bool success = _nodeInfo.GetRackInfoByRackId(rackId).RemoveModuleByModuleId(moduleId);
            if (!success)
                return new MyResult { Result = false, ErrorMessage = RemoveModuleFail };

            return new MyResult();
        }


        /// <summary>
        /// After a successful removal, this clears a copy-cut source that points at the removed
        /// slot, and marks all slots as IsCut when the module is in StandBy. Nothing changes when
        /// removal fails.
        /// </summary>
        protected virtual MyResult DeleteFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            var moduleInfo = _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoById(moduleId);
            var module = moduleInfo.Modulebase.FieldBus.HardwareConfiguration;
            bool ret = (module as IFunctionCardBehavior).RemoveFunctionCardSlot(functionCardPhysicalPortId);

            if (ret)
            {
                var copyCutSource = GetCopyCutSource();
                // 當刪除模型的位置與目前的 CcSrc 的位置相同時清除 src。
                if (copyCutSource.Element.ModuleId == moduleId && copyCutSource.Element.RackId == rackId
                    && copyCutSource.Element.FunctionCardPhysicalPortId == functionCardPhysicalPortId)
                {
                    copyCutSource.Clear();
                }
                //如果是參數鎖定狀態，則沒有下拉選單，故要在此將功能卡重新設定為可複製
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StandBy)
                    ((module as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList).ForEach(x => x.IsCut = true);
            }

            return new MyResult { Result = ret };
        }

        /// <summary>
        /// Exposes the copy-cut state held on the node, so derived operators share it with the
        /// paste button and with other operators on the same node.
        /// </summary>
        protected CopyCutSource GetCopyCutSource() => _nodeInfo.CopyCutSource;
        #endregion
    }
}
