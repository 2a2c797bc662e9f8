/*
 * Keeps a flat, parent-linked project tree list in step with the station's hardware layout and
 * handles the station's tag IO mapping. Adding the station creates its root entries, then
 * subscribes to network, rack and module notifications; each handler adds, inserts, removes or
 * renames list entries, matched by station, network, node, rack and module ids. Racks and networks
 * that already exist are replayed through the same handlers, so startup and later edits follow one
 * path. Scan, download and upload go to the master node's hardware communication object. Tag names
 * are validated and auto-corrected, saved to INI text with a CRC checksum, sent as gzipped INI
 * text, and also shown as a parent-linked tag view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using System.Windows.Forms;

using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using static Obledex.PLC.Define.Constant.NetworkSetting;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Language;
using System.Text.RegularExpressions;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.Common.Utility.Extension;
using Message = Obledex.PLC.Language.Message;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// Station whose tree entries live in the inherited _ProjectList and _Networks collections; it
    /// keeps no fields of its own.
    /// </summary>
    public class Station_AS : StationBase, IStationTag
    {
        /// <summary>
        /// All arguments go to the base constructor; the class adds no state of its own.
        /// </summary>
        public Station_AS(Guid stationId, int masterDeviceId, Func<string,string,bool> askYesNoQuestion,
                         Func<Guid, string> getStationDirectoryPath,
                         BindingList<ProjectTreeCustomNode> projectList, Guid masterNodeIdFromFile) :
                         base(stationId, masterDeviceId, askYesNoQuestion, getStationDirectoryPath, projectList, masterNodeIdFromFile)
        {
        }
        /// <summary>
        /// 新增站台
        /// </summary>
        public override void AddStation(bool isStartUpFromISPSoft)
        {
            var name = Name;

            var masterNodeId = MasterNodeId;
            // Station root entry: its parent is InvalidNodeID, so it sits at the top, and it
            // carries only the station id with a network UI id of -1.
            var stationNode = new ProjectTreeCustomNode(InvalidNodeID, name, ProjectTreeNodeType.Station, Id, InvalidNodeGUID,
                                                            -1, InvalidNodeGUID, InvalidNodeGUID, InvalidNodeGUID);
            _ProjectList.Add(stationNode);
            // The PLC Tag entry is added only when the project was started from ISPSoft and the
            // master node's main module is not an As524cVariantCpuBase. The decision reads
            // ProjectInfo.StartupType, not the method parameter.
            if ((ProjectInfo.StartupType == AppStartupMethod.ISPSoft) &&
                (!(MasterNode.GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase)))
            {
                var tagNode = new ProjectTreeCustomNode(stationNode.ID, UserInterface.PLCTag,
                                                       ProjectTreeNodeType.PLCTag, Id, InvalidNodeGUID,
                                                       -1, masterNodeId, InvalidNodeGUID, InvalidNodeGUID);
                _ProjectList.Add(tagNode);
            }
            // The Local Modules entry has type Network and holds the master node id with network
            // id InvalidNodeGUID. AddVirtualRackFolder later looks up exactly this entry as the
            // parent of the master node's rack folders, so it must exist before AddNode runs.
            var networkNode = new ProjectTreeCustomNode(stationNode.ID, UserInterface.LocalModules,
                                                ProjectTreeNodeType.Network, Id, InvalidNodeGUID,
                                                -1, masterNodeId, InvalidNodeGUID, InvalidNodeGUID);
            _ProjectList.Add(networkNode);
            // Builds the rack folders and module entries of the master node under Local Modules,
            // and subscribes to their later changes.
            AddNode(Id, InvalidNodeGUID, new AddedNodeEventArgs { NodeId = masterNodeId });
            // onAddedNetwork is a local function so the same delegate can serve as the subscriber
            // and as the replay call in the loop below.
            AddedNetworkNotify.Subscribe(this, onAddedNetwork);
            RemovedNetworkNotify.Subscribe(this, n => RemoveNetwork(Id, n));
            void onAddedNetwork(AddedNetworkEventArgs n) => AddNetwork(Id, n);
            //network node
            foreach (var networkId in _Networks.Select(x => x.Id))
            {
                int networkUiId = GetNetworkOperator(networkId).Network.NetworkUiId;
                onAddedNetwork(new AddedNetworkEventArgs { NetworkId = networkId, NetworkUiId = networkUiId });
            }
        }
        /// <summary>
        /// Builds the purchase list from the master node's modules. Each module adds one item, and
        /// each function card slot whose type is not None adds one more. The main module also adds
        /// one fixed "UC-CMC000-01A" item per remote module reported by its RTU behavior. For
        /// example, a main module with one filled slot and 3 remote modules gives 1 + 1 + 3 = 5
        /// items.
        /// </summary>
        public override List<PurchasingItem> GetPurchasingList()
        {
            var purchasingLists = new List<PurchasingItem>();

            var moduleBaseList = MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase);
            foreach (var moduleBase in moduleBaseList)
            {
                // Modules are listed by ProductInfo.Name, while function cards below are listed by
                // their DDF ProdType.
                AddPurchasingItem(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                                    moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName,
                                    moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PurchaseList);
                foreach (var slot in moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList)
                {
                    if (slot.Type == FunctionCardSlotType.None)
                        continue;
                    AddPurchasingItem(slot.HardwareConfigurationWithoutFwValue.DdfInfo.Product.ProductInformation.ProdType,
                                    slot.HardwareConfigurationWithoutFwValue.DdfInfo.Product.ProductInformation.ProdDescrName,
                                    slot.HardwareConfigurationWithoutFwValue.DdfInfo.UserDefine.PurchaseList);
                }
                if (moduleBase.IsMainModule)
                {
                    moduleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out int slaveCount);
                    for (int i = 0; i < slaveCount; i++)
                        AddPurchasingItem("UC-CMC000-01A", UserInterface.UCCMC00001A, null);
                }
            }

            return purchasingLists;

            // Local function that appends to the list captured from the enclosing method; the
            // fixed remote-module item passes a null purchase list.
            void AddPurchasingItem(string name, string description, Common.Interface.DescriptionFile.IPurchaseList purchaseList)
            {
                var purchase = new PurchasingItem
                {
                    Name = name,
                    Description = description,
                    PurchaseList = purchaseList
                };
                purchasingLists.Add(purchase);
            }
        }

        /// <summary>
        /// The rack handler returned by SubscribeRackEvent only reacts to racks added later, so it
        /// is also called once for each rack the node already has.
        /// </summary>
        protected override void AddNode(Guid stationId, Guid networkId, AddedNodeEventArgs addNodeArgs)
        {
            var op = SubscribeRackEvent(stationId, networkId, addNodeArgs.NodeId);
            foreach (Guid rackId in GetNodeOperator(addNodeArgs.NodeId).GetAllRackId())
                op(new AddedRackEventArgs { RackId = rackId });
        }
        /// <summary>
        /// 處理 Node 的 AddedRackNotify RemovedRackNotify事件
        /// </summary>
        /// <param name="stationId">站台Id</param>
        /// <param name="networkId">網路Id</param>
        /// <param name="nodeId">節點Id</param>
        private Action<AddedRackEventArgs> SubscribeRackEvent(Guid stationId, Guid networkId, Guid nodeId)
        {
            // The operator and its NodeInfoNotify are captured by the handlers below, so every
            // later event for this node is resolved against this one operator.
            var nodeOperator = GetNodeOperatorAS(nodeId);
            var eventOwner = nodeOperator.Node.NodeInfoNotify;
            // Worked out once at subscription time and captured by the insert handler: -1 when
            // networkId is Guid.Empty, otherwise the network's NetworkUiId.
            int networkUiId;
            if (networkId == Guid.Empty)
                networkUiId = -1;
            else
            {
                NetworkOperator networkOperator = GetNetworkOperator(networkId);
                networkUiId = networkOperator.Network.NetworkUiId;
            }
            // For a new rack, the handler adds the rack folder first, because module entries use
            // it (or the node's first module entry) as their parent. It then adds the rack's
            // current modules in order: the main module goes under the node's rack folder, an
            // AS_D03RTU_MAIN module goes right after the rack's first entry, and every other
            // module goes to the end of the list. Last, it subscribes to the rack's module
            // notifications.
            Action<AddedRackEventArgs> addedRack = addedRackArgs =>
            {
                AddVirtualRackFolder(stationId, networkId, nodeId, addedRackArgs.RackId);
                foreach (ModuleBase moduleBase in nodeOperator.GetAllModuleBasesInRack(addedRackArgs.RackId))
                    if (moduleBase.IsMainModule)
                        AddMainModule(stationId, networkId, nodeId);
                    else if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AS_D03RTU_MAIN)
                        AppendModule(stationId, networkId, nodeId, addedRackArgs.RackId, moduleBase.Id, AppendDirection.Forward);
                    else
                        AppendModule(stationId, networkId, nodeId, addedRackArgs.RackId, moduleBase.Id, AppendDirection.Backward);

                var op = nodeOperator.GetVirtualRackNotify(addedRackArgs.RackId);
                Action<AddedFirstModuleEventArgs> addedFirst = args => AppendModule(stationId, networkId, nodeId, args.RackId, args.ModuleId, AppendDirection.Backward);
                op.AddedFirstModuleNotify.Subscribe(this, addedFirst);

                Action<AppendedModuleEventArgs> appendedModule = args => AppendModule(stationId, networkId, nodeId, args.RackId, args.ModuleId, args.Direction);
                op.AppendedModuleNotify.Subscribe(this, appendedModule);

                // Places the new module's entry as a sibling of the destination module's entry:
                // just before it for Forward, just after it for Backward. If the destination has
                // no entry, nothing is inserted.
                Action<InsertedModuleEventArgs> insertMOdule = args =>
                {
                    ProjectTreeCustomNode root = _ProjectList.FirstOrDefault(x => x.StationId == stationId
                                                                        && x.NetworkId == networkId
                                                                        && x.NodeId == nodeId
                                                                        && x.RackId == args.RackId
                                                                        && x.ModuleId == args.DstModuleId);
                    if (root == null)
                        return;
                    ModuleBase moduleBase = GetModuleBase(nodeId, args.RackId, args.SrcModuleId);
                    string product = GenerateModuleDisplayTextInTreeList(moduleBase);
                    var node = new ProjectTreeCustomNode(root.ParentID, product, ProjectTreeNodeType.ModuleBase,
                                                        stationId, networkId, networkUiId, nodeId, args.RackId, args.SrcModuleId);
                    int indexOfDst = _ProjectList.IndexOf(root);
                    switch (args.Direction)
                    {
                        case AppendDirection.Forward: _ProjectList.Insert(indexOfDst, node); break;
                        case AppendDirection.Backward: _ProjectList.Insert(indexOfDst + 1, node); break;
                    }
                };
                op.InsertedModuleNotifty.Subscribe(this, insertMOdule);

                // Removes only the entry that matches all five ids; a module with no entry is
                // ignored.
                Action<RemoveModuleEventArgs> removeModule = args =>
                {
                    ProjectTreeCustomNode node = _ProjectList.FirstOrDefault(x => x.StationId == stationId
                                                        && x.NetworkId == networkId
                                                        && x.NodeId == nodeId
                                                        && x.RackId == args.RackId
                                                        && x.ModuleId == args.ModuleId);
                    if (node == null)
                        return;
                    _ProjectList.Remove(node);
                };
                op.RemoveModuleNotifty.Subscribe(this, removeModule);
            };

            // Removes the rack's module entries first and its folder second. It then refreshes the
            // text of the node's remaining rack folders from GetNodeName. Each query is copied
            // with ToList before removing, because taking items out of the list while the lazy
            // Where still enumerates it would break the enumeration.
            Action<RemovedRackEventArgs> removedRack = args =>
            {
                foreach (ProjectTreeCustomNode node in _ProjectList.Where(x => (x.StationId == stationId &&
                                                                        x.NetworkId == networkId) &&
                                                                        x.NodeId == nodeId &&
                                                                        (x.RackId == args.RackId && x.Type == ProjectTreeNodeType.ModuleBase)).ToList())
                    _ProjectList.Remove(node);
                foreach (ProjectTreeCustomNode node in _ProjectList.Where(x => (x.StationId == stationId &&
                                                                        x.NetworkId == networkId) &&
                                                                        x.NodeId == nodeId &&
                                                                        (x.RackId == args.RackId && x.Type == ProjectTreeNodeType.VirtualRackFolder)).ToList())
                    _ProjectList.Remove(node);
                foreach (ProjectTreeCustomNode node in _ProjectList.Where(x => x.StationId == stationId &&
                                                                       x.NetworkId == networkId &&
                                                                       x.Type == ProjectTreeNodeType.VirtualRackFolder &&
                                                                       x.NodeId == nodeId).ToList())
                    UpdateVirtualRackForderName(stationId, networkId, node.NodeId, node.RackId);
            };

            // Besides the rack notifications, the node's tag validation, correction and tag
            // transfer requests are routed to this station's handlers, so they work across all
            // nodes of the station.
            eventOwner.AddedRackNotify.Subscribe(this, addedRack);
            eventOwner.RemovedRackNotify.Subscribe(this, removedRack);
            eventOwner.CheckTagNamelegal += CheckTagNamelegal;
            eventOwner.CheckTagCommentLegal += CheckTagCommentLegal;
            eventOwner.AutoCorrectTagName += AutoCorrectTagName;
            eventOwner.ImplementAllNodeUploadTagInfo += ImplementAllNodeUploadTagInfo;
            eventOwner.GetAllNodeRecentTagRawData += GetAllNodeRecentTagRawData;
            eventOwner.IsAllNodeTagEmpty += IsAllNodeTagEmpty;
            return addedRack;
        }

        /// <summary>
        /// Precondition: a Network-type entry for the same station, network and node must already
        /// exist. FirstOrDefault returns null when none matches, and reading ID from null throws.
        /// </summary>
        private void AddVirtualRackFolder(Guid stationId, Guid networkId, Guid nodeId, Guid rackIndex)
        {
            ProjectTreeCustomNode nodeFolder = _ProjectList.FirstOrDefault(x => x.StationId == stationId
                                                                       && x.NetworkId == networkId
                                                                       && x.NodeId == nodeId
                                                                       && x.Type == ProjectTreeNodeType.Network);
            // The folder text comes from the node operator for this rack, and the folder gets a
            // network UI id of -1 and no module id.
            string displayText = GetNodeOperator(nodeId).GetNodeName(rackIndex);
            var virtualRackNodeTree = new ProjectTreeCustomNode(nodeFolder.ID, displayText, ProjectTreeNodeType.VirtualRackFolder,
                                                                stationId, networkId, networkUiId: -1, nodeId, rackIndex, InvalidNodeGUID);

            _ProjectList.Add(virtualRackNodeTree);
        }

        /// <summary>
        /// Places the main module entry under the first rack folder found for this node. The entry
        /// is tagged with the rack at index 0, not with the rack that raised the event.
        /// </summary>
        private void AddMainModule(Guid stationId, Guid networkId, Guid nodeId)
        {
            NodeOperatorAS nodeOperator = GetNodeOperatorAS(nodeId);
            int networkUiId;
            if (networkId == Guid.Empty)
                networkUiId = -1;
            else
            {
                NetworkOperator networkOperator = GetNetworkOperator(networkId);
                networkUiId = networkOperator.Network.NetworkUiId;
                var protocal = networkOperator.Network.Protocol;
            }
            ModuleBase mainModuleBase = nodeOperator.GetMainModuleBase();
            Guid virtualRackIndex = nodeOperator.GetRackIdByRackIndex(0);
            Guid moduleId = mainModuleBase.Id;

            string productMainModule = GenerateModuleDisplayTextInTreeList(mainModuleBase);
            ProjectTreeNodeType vrType = ProjectTreeNodeType.VirtualRackFolder;
            var nodeMainModule = _ProjectList.FirstOrDefault(x => x.StationId == stationId &&
                                                                x.NetworkId == networkId &&
                                                                x.NodeId == nodeId &&
                                                                x.Type == vrType).ID;
            _ProjectList.Add(new ProjectTreeCustomNode(nodeMainModule, productMainModule, ProjectTreeNodeType.ModuleBase,
                                                        stationId, networkId, networkUiId, nodeId, virtualRackIndex, moduleId));
        }

        /// <summary>
        /// Display text is the module type name followed by the product name in brackets; for a
        /// type name "X" and a product name "Y" it gives "X (Y)".
        /// </summary>
        private string GenerateModuleDisplayTextInTreeList(ModuleBase moduleBase)
        {
            IProductInfo productInfo = moduleBase.FieldBus.HardwareConfiguration.ProductInfo;
            var productTypeName = productInfo.GetModuleTypeName();
            var productName = productInfo.Name;
            return productTypeName + " (" + productName + ")";
        }

        /// <summary>
        /// No entry is added if one with the same five ids already exists, which keeps replays and
        /// repeated notifications from creating duplicates.
        /// </summary>
        private void AppendModule(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, Guid moduleId, AppendDirection direction)
        {
            if (IsExistProjectList(stationId, networkId, nodeId, rackId, moduleId))
                return;
            ModuleBase moduleBase = GetModuleBase(nodeId, rackId, moduleId);
            ProjectTreeCustomNode root;
            // On a known network, the parent is the node's first ModuleBase entry. Otherwise, as
            // for the master node's local modules, the parent is the rack's own folder.
            if (_Networks.Any(x => x.Id == networkId))
                root = _ProjectList.FirstOrDefault(x => x.StationId == stationId &&
                                                                   x.NetworkId == networkId &&
                                                                   x.NodeId == nodeId &&
                                                                   x.Type == ProjectTreeNodeType.ModuleBase);
            else
                root = _ProjectList.FirstOrDefault(x => x.StationId == stationId &&
                                                                   x.NetworkId == networkId &&
                                                                   x.NodeId == nodeId &&
                                                                   x.RackId == rackId &&
                                                                   x.Type == ProjectTreeNodeType.VirtualRackFolder);
            ProjectTreeCustomNode node;
            switch (direction)
            {
                // Forward places the entry right after the first list entry that carries this rack
                // id.
                case AppendDirection.Forward:
                    node = _ProjectList.FirstOrDefault(x => x.StationId == stationId &&
                                      x.NetworkId == networkId &&
                                      x.NodeId == nodeId &&
                                      x.RackId == rackId);
                    break;
                case AppendDirection.Backward:
                    node = _ProjectList.LastOrDefault(x => x.StationId == stationId &&
                                     x.NetworkId == networkId &&
                                     x.NodeId == nodeId &&
                                     x.RackId == rackId);
                    break;
                default: throw new NotImplementedException("Unknown module appending direction");
            }
            int networkUiId;
            if (networkId == Guid.Empty)
                networkUiId = -1;
            else
                networkUiId = GetNetworkOperator(networkId).Network.NetworkUiId;
            string product = GenerateModuleDisplayTextInTreeList(moduleBase);
            var nodeModuleBase = new ProjectTreeCustomNode(root.ID, product, ProjectTreeNodeType.ModuleBase,
                                                           stationId, networkId, networkUiId, nodeId, rackId, moduleId);
            switch (direction)
            {
                case AppendDirection.Forward:
                    int indexOfSrc = _ProjectList.IndexOf(node);
                    _ProjectList.Insert(indexOfSrc + 1, nodeModuleBase);
                    break;
                case AppendDirection.Backward:
                    // Backward adds the entry at the end of the whole list.
                    _ProjectList.Add(nodeModuleBase);
                    break;
                default: throw new NotImplementedException("Unknown module appending direction");
            }
        }

        /// <summary>
        /// Tells whether an entry with exactly these five ids is already in the list; AppendModule
        /// uses it to skip duplicates.
        /// </summary>
        private bool IsExistProjectList(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, Guid moduleId)
        {
            return _ProjectList.Any(x => (x.StationId == stationId &&
                                         x.NetworkId == networkId &&
                                         x.NodeId == nodeId &&
                                         x.RackId == rackId) &&
                                         x.ModuleId == moduleId);
        }

        /// <summary>
        /// Does nothing when the rack has no folder entry; otherwise it rereads the name from the
        /// node operator.
        /// </summary>
        private void UpdateVirtualRackForderName(Guid stationId, Guid networkId, Guid nodeId, Guid rackIndex)
        {
            ProjectTreeCustomNode virtualRackFolder = _ProjectList.FirstOrDefault(x => (x.StationId == stationId &&
                                                          x.NetworkId == networkId) &&
                                                          x.NodeId == nodeId && x.RackId == rackIndex &&
                                                          x.Type == ProjectTreeNodeType.VirtualRackFolder);
            if (virtualRackFolder == null)
                return;
            var nodeOperator = GetNodeOperatorAS(nodeId);
            virtualRackFolder.Text = nodeOperator.GetNodeName(rackIndex);
        }

        /// <summary>
        /// Scan, download and upload all go to the master node's hardware communication object, so
        /// only the master node's connection is used.
        /// </summary>
        public override MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            implementResult = null;
            return GetNodeOperatorAS(MasterNodeId).GetHwCommunication().Scan(progressNotify, out implementResult, isTaskCanceled,
                                                                                compareControllerFwAndDdfVersion, setDefaultParameter);
        }

        public override MyResult Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload)
        {
            NodeOperatorAS nodeOperator = GetNodeOperatorAS(MasterNodeId);
            Int32 slaveId = nodeOperator.ConnectorSetting.SlaveID;
            return GetNodeOperatorAS(MasterNodeId).GetHwCommunication().Download(progressNotify, downloadData, isTaskCanceled,
                                                                                compareFirmwareAndDdfVersion, isNeedPreDownload, isNeedPostDownload);
        }

        public override MyResult Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            implementResult = null;
            return GetNodeOperatorAS(MasterNodeId).GetHwCommunication().Upload(progressNotify, out implementResult, isTaskCanceled, compareControllerFwAndDdfVersion);
        }
        /// <summary>
        /// Cancels the forced on/off state of all modules through the AS-series logic, addressing
        /// the master node's slave id cast to short.
        /// </summary>
        public override bool CleanAllModuleForceOnOffRetriction()
        {
            NodeOperatorAS nodeOperator = GetNodeOperatorAS(MasterNodeId);
            var asBus = nodeOperator.GetAsSeriesBusinessLogic();
            var slaveId = (short)nodeOperator.ConnectorSetting.SlaveID;

            return asBus.SetModuleStatusAllCancel(slaveId);
        }
        #region Tag IO Mapping
        /// <summary>
        /// Each node clears only the tags of the given type.
        /// </summary>
        public void ClearAllTag(TagType tagType)
        {
            foreach (var nodeId in GetAllNodeId())
                GetNodeOperator(nodeId).ClearAllTag(tagType);
        }
        /// <summary>
        /// Always reports true; the per-node calls give back no result.
        /// </summary>
        public bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
        {
            foreach (var nodeId in GetAllNodeId())
                GetNodeOperatorAS(nodeId).SetDefaultTagName(nodeId, tagType, skipAlreadyExist);
            return true;
        }

        /// <summary>
        /// Every node receives the whole list and picks its own tags from it; the method always
        /// returns true.
        /// </summary>
        public override bool LoadTag(List<TagInfo> tagInfoList)
        {
            foreach (var nodeId in GetAllNodeId())
                GetNodeOperator(nodeId).LoadTagInfo(tagInfoList);
            return true;
        }
        /// <summary>
        /// The Edited flag is written after SaveTagToIni has stored the checksum, so it is not part
        /// of the checksummed text.
        /// </summary>
        public override bool SaveTag(string path)
        {
            var ini = new Ini(path, false);
            SaveTagToIni(ini);
            ini.WriteString("IOMappingInfo", "Edited", "1");
            ini.SaveToFile();
            return true;
        }
        /// <summary>
        /// Saving is needed when the file is missing, when its stored checksum reads as 0, or when
        /// the checksum rebuilt from the current tags differs from the stored one. Only a nonzero,
        /// equal checksum skips the save.
        /// </summary>
        public override bool CheckNeedToSaveTag(string path)
        {
            if (!File.Exists(path))
                return true;
            var oldIni = new Ini(path);
            int oldCheckSum = oldIni.ReadInteger("IOMappingInfo", "CheckSum");
            if (oldCheckSum != 0)
            {
                var newIni = new Ini(path, false);
                SaveTagToIni(newIni);
                int newCheckSum = newIni.ReadInteger("IOMappingInfo", "CheckSum");
                if (oldCheckSum.Equals(newCheckSum))
                    return false;
                else
                    return true;
            }
            else
                return true;
        }
        /// <summary>
        /// Builds a flat tree of tag rows linked by parent id. Each node gets a Native root with
        /// parent 0. Each rack gets a group row: "CPU Group" for the main module's rack, otherwise
        /// "Group_" plus the rack index. Each module gets a row "Module:n Device: name", where n is
        /// the zero-based module index plus one, so index 2 shows "Module:3". The module's tags
        /// follow under that row.
        /// </summary>
        public BindingList<VM_PLCTag> GetPLCTagViewModel()
        {
            
            var result = new BindingList<VM_PLCTag>();
            foreach (var nodeId in GetAllNodeId())
            {
                int parent = 0;
                VM_PLCTag plcModuleTag = new VM_PLCTag(TagType.Native.GetDisplayName(), parent);
                result.Add(plcModuleTag);
                var op = GetNodeOperator(nodeId);
                foreach (var rackId in op.GetAllRackId())
                {
                    VM_PLCTag rackModuleTag;
                    if (op.IsMainModuleRack(rackId))
                        rackModuleTag = new VM_PLCTag("CPU Group", plcModuleTag.ID);
                    else
                        rackModuleTag = new VM_PLCTag($"Group_{op.GetRackIndexByRackId(rackId)}", plcModuleTag.ID);
                    result.Add(rackModuleTag);
                    foreach (var moduleBase in op.GetAllModuleBasesInRack(rackId))
                    {
                        op.GetModuleLocation(moduleBase, out int rackIndex, out int moduleIndex);
                        var hwConfiguration = moduleBase.FieldBus.HardwareConfiguration;
                        hwConfiguration.TagBehavior.SetTagInfo();
                        VM_PLCTag groupTag = new VM_PLCTag($"Module:{moduleIndex + 1}" + " Device: " + hwConfiguration.ProductInfo.Name, rackModuleTag.ID);
                        result.Add(groupTag);
                        foreach (var tag in hwConfiguration.TagBehavior.GetAllTagList())
                        {
                            VM_PLCTag deviceTag = new VM_PLCTag(op, $"{tag.TagDescription}", groupTag.ID, tag);
                            result.Add(deviceTag);
                        }
                        // AS04SIL modules get an extra IO-Link group, but only if at least one
                        // device carries process data. A port row is added only for a device that
                        // has at least one tag with a data type.
                        if (hwConfiguration is As04Sil s04Sil)
                        {
                            if (s04Sil.IoLinkMaster.DeviceList.Any(x => ((x is IIOLinkDeviceProcessData))))
                            {
                                VM_PLCTag ioLinkTag = new VM_PLCTag(TagType.IOLink.GetDisplayName(), groupTag.ID);
                                result.Add(ioLinkTag);
                                foreach (var device in s04Sil.IoLinkMaster.DeviceList)
                                    if (device is IIOLinkDeviceProcessData TagData)
                                    {
                                        TagData.SetTagInfo();
                                        if (TagData.GetAllTagList().Any(x => !string.IsNullOrWhiteSpace(x.TagDataType)))
                                        {
                                            VM_PLCTag portTag = new VM_PLCTag($"{TagType.IOLink.GetDisplayName()} Port:{device.PortId}", ioLinkTag.ID);
                                            result.Add(portTag);
                                            // A tag with both a data type and a description goes
                                            // under the port row and becomes the parent of the
                                            // following tags that lack either. For tags A(full),
                                            // b, C(full), d this gives A and C under the port, b
                                            // under A and d under C. Incomplete tags before the
                                            // first full one keep parent 0.
                                            int parentTag = 0;

                                            foreach (var tag in TagData.GetAllTagList())
                                            {
                                                VM_PLCTag deviceTag;
                                                if (string.IsNullOrWhiteSpace(tag.TagDataType) || string.IsNullOrWhiteSpace(tag.TagDescription))
                                                    deviceTag = new VM_PLCTag(op, $"{tag.TagDescription}", parentTag, tag);
                                                else
                                                {
                                                    deviceTag = new VM_PLCTag(op, $"{tag.TagDescription}", portTag.ID, tag);
                                                    parentTag = deviceTag.ID;
                                                }
                                                result.Add(deviceTag);
                                            }
                                        }
                                    }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// The two counters are shared by all nodes, so INI section numbering carries on from one
        /// node to the next. Nodes write named tags to numbered sections and others to NoName
        /// sections, and the final counts become IOMappingCount and IOMappingNoNameCount.
        /// </summary>
        private void SaveTagToIni(Ini ini)
        {
            ReferenceInt modulenumber = new ReferenceInt();
            modulenumber.Value = 0;
            ReferenceInt noNameNumber = new ReferenceInt();
            noNameNumber.Value = 0;
            foreach (var nodeId in GetAllNodeId())
                GetNodeOperator(nodeId).SaveTag(ini, modulenumber, noNameNumber);

            ini.WriteInteger("IOMappingInfo", "IOMappingCount", modulenumber.Value);
            ini.WriteInteger("IOMappingInfo", "IOMappingNoNameCount", noNameNumber.Value);
            ini.WriteString("IOMappingInfo", "Version", ProjectStructure.PROJECT_FILE_VERSION);
            
            // The CRC is computed over the INI text as it stands before CheckSum is written,
            // encoded with Encoding.Default. CheckNeedToSaveTag compares this value with the
            // stored one.
            string checkRawData = ini.GetFullText();
            int checkSum = (int)DataConvert.CalculateCRCCheckSum(Encoding.Default.GetBytes(checkRawData).ToList());
            ini.WriteInteger("IOMappingInfo", "CheckSum", checkSum);
        }

        /// <summary>
        /// Empty or whitespace names pass. Otherwise a name must be at most 40 characters, pass
        /// CheckTagNameRule, and not already be used by another tag, identified by tagGuid, in any
        /// module or any IO-Link device of an AS04SIL module on any node. The first failure returns
        /// its message.
        /// </summary>
        private MyResult CheckTagNamelegal(Guid tagGuid, string newName)
        {
            MyResult result = new MyResult();
            result.ErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(newName))
            {
                result.Result = true;
                return result;
            }

            // "." does not match a newline, so a name containing a line break also fails this
            // length test.
            Match match = Regex.Match(newName, "^.{0,40}$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                result.Result = false;
                result.ErrorMessage = string.Format(Message.TagNameTooLong, 40);
                return result;
            }
            string ErrorMessage = string.Empty;
            if (!string.IsNullOrWhiteSpace(newName) && !CheckTagNameRule(newName, ref ErrorMessage))
            {
                result.Result = false;
                result.ErrorMessage = Message.TagNameIllegal + "\n" + ErrorMessage;
                return result;
            }

            foreach (var nodeId in GetAllNodeId())
                foreach (ModuleBase module in GetNodeOperator(nodeId).GetAllModuleBaseList())
                {
                    var hwConfiguration = module.FieldBus.HardwareConfiguration;
                    if (hwConfiguration.TagBehavior.CheckTagNameDeplicate(tagGuid, newName))
                    {
                        result.Result = false;
                        result.ErrorMessage = Message.TagNameDuplicate;
                        return result;
                    }
                    if (hwConfiguration is As04Sil s04Sil)
                    {
                        //檢查是否變數名稱重複
                        foreach (var item in s04Sil.IoLinkMaster.DeviceList)
                            if (item is ITagBehavior Device2)
                                if (Device2.CheckTagNameDeplicate(tagGuid, newName))
                                {
                                    result.Result = false;
                                    result.ErrorMessage = Message.TagNameDuplicate;
                                    return result;
                                }
                    }
                }

            result.Result = true;
            return result;
        }
        /// <summary>
        /// Every module on every node receives all Native tags, and each tag-capable IO-Link device
        /// of an AS04SIL module receives all IOLink tags. Each target picks out its own tags. Any
        /// exception along the way makes the result false instead of being thrown.
        /// </summary>
        private MyResult ImplementTagInfo(List<TagInfo> tagInfoList)
        {
            MyResult result = new MyResult();
            
            try
            {
                foreach (var networkId in GetAllNodeId())
                {
                    NodeOperator nodeOperator = GetNodeOperator(networkId);
                    if (nodeOperator != null)
                    {
                        foreach(var rackId in nodeOperator.GetAllRackId())
                        foreach (var module in nodeOperator.GetAllModuleBasesInRack(rackId))
                        {
                            var gvlTagList = tagInfoList.Where(x => x.TagType == TagType.Native).ToList();
                            if (gvlTagList.Any())
                                module.FieldBus.HardwareConfiguration.TagBehavior.LoadTagFromFile(gvlTagList);

                            if (module.FieldBus.HardwareConfiguration is As04Sil s04Sil)
                                foreach (var device in s04Sil.IoLinkMaster.DeviceList)
                                    if (device is ITagBehavior TagData2)
                                    {
                                        var tagList = tagInfoList.Where(x => x.TagType == TagType.IOLink).ToList();
                                        if (tagList.Any())
                                            TagData2.LoadTagFromFile(tagList);
                                    }
                        }
                    }
                }

                result.Result = true;
                return result;
            }
            catch
            {
                result.Result = false;
                return result;
            }
        }

        /// <summary>
        /// An empty payload counts as success and changes nothing. Otherwise the bytes are
        /// un-gzipped, decoded with Encoding.Default and parsed as INI, reversing
        /// GetAllNodeRecentTagRawData. A parse failure or an unreadable tag list gives false before
        /// any tag is applied.
        /// </summary>
        private MyResult ImplementAllNodeUploadTagInfo(byte[] tagRawData)
        {
            MyResult result = new MyResult();
            if (tagRawData.Length == 0)
            {
                result.Result = true;
                return result;
            }
            var loadIniResult = Ini.LoadText(Encoding.Default.GetString(tagRawData.UnGZip()));
            if (!loadIniResult.Result)
            {
                result.Result = false;
                return result;
            }
            var tagInfoList = GetTagListFromIni(loadIniResult.ReturnValue);
            if (tagInfoList == null)
            {
                result.Result = false;
                return result;
            }
            return ImplementTagInfo(tagInfoList);
        }
        /// <summary>
        /// Builds the tag INI in memory only, with an empty path and without saving it, then gzips
        /// its text encoded with Encoding.Default.
        /// </summary>
        private byte[] GetAllNodeRecentTagRawData()
        {
            var ini = new Ini(string.Empty);
            SaveTagToIni(ini);
            string text = ini.GetFullText();
            return Encoding.Default.GetBytes(text.ToString()).GZip();
        }

        /// <summary>
        /// Returns true only when every node reports no tags, so a station with no nodes also gives
        /// true.
        /// </summary>
        private bool IsAllNodeTagEmpty()
        {
            foreach (var id in GetAllNodeId())
                if (!GetNodeOperator(id).IsAllTagEmpty())
                    return false;
            return true;
        }

        /// <summary>
        /// Reads the numbered sections first, then the NoName ones, using the counts from
        /// IOMappingInfo. For IOMappingCount 2 and IOMappingNoNameCount 1 it reads "0", "1" and
        /// "NoName_0". Any exception, such as a GUID that does not parse, returns null, which the
        /// caller treats as failure.
        /// </summary>
        private List<TagInfo> GetTagListFromIni(Ini ini)
        {
            try
            {
                List<TagInfo> tagInfoList = new List<TagInfo>();
                void SetTagInfoList(string section)
                {
                    string tagName = ini.ReadString(section, "TagName");
                    string tagComment = ini.ReadString(section, "TagComment");
                    string tagType = ini.ReadString(section, "TagType");
                    string tagDataType = ini.ReadString(section, "TagDataType");
                    int tagLength = ini.ReadInteger(section, "TagLength");
                    string tagAddress = ini.ReadString(section, "TagAddress");
                    string tagDescription = ini.ReadString(section, "TagDescription");
                    string tagLocation = ini.ReadString(section, "TagLocation");
                    string tagGuid = ini.ReadString(section, "TagGuid");
                    string targetGuid = ini.ReadString(section, "TargetGuid");
                    var tagInfo = new TagInfo()
                    {
                        TagName = tagName,
                        TagComment = tagComment,
                        TagType = tagType.GetEnumValueFromPrimaryKeyword<TagType>(),
                        TagDataType = tagDataType,
                        TagLength = tagLength,
                        TagAddress = tagAddress,
                        TagDescription = tagDescription,
                        TagLocation = tagLocation,
                        TagGuid = Guid.Parse(tagGuid),
                        TargetGuid = Guid.Parse(targetGuid),
                    };
                    tagInfoList.Add(tagInfo);
                }
                int keyCount = ini.ReadInteger("IOMappingInfo", "IOMappingCount");
                for (int i = 0; i < keyCount; i++)
                    SetTagInfoList(i.ToString());
                int keyNoNameCount = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount");
                for (int i = 0; i < keyNoNameCount; i++)
                    SetTagInfoList("NoName_" + i.ToString());

                return tagInfoList;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 確認此字串符合as規則
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="rule">不符合時的規則說明</param>
        /// <returns></returns>
        private bool CheckTagNameRule(string name, ref string rule)
        {
            // The length limit is counted in Big5 bytes. Since the loop below allows only ASCII
            // letters, digits and '_', a name that passes every check has at most 40 characters.
            if (Encoding.GetEncoding("big5").GetBytes(name).Length > 40)
            {
                rule = string.Format(Message.TagLengthCheck, 40);
                return false;
            }

            // Only ASCII letters, digits and '_' are allowed, and the first character may not be a
            // digit. For example, "2Pump" fails at index 0.
            for (int i = 0; i < name.Length; i++)
            {
                if (name[i] != '_' &&
                (name[i] < 'a' || name[i] > 'z') &&
                (name[i] < 'A' || name[i] > 'Z') &&
                (name[i] < '0' || name[i] > '9'))
                {
                    rule = Message.TagCharCheck;
                    return false;
                }
                if (i == 0 && name[i] >= '0' && name[i] <= '9')
                {
                    rule = Message.TagFirstNumberCheck;
                    return false;
                }
            }
            // Precondition: name is non-empty, since Last() throws on an empty sequence. No "__"
            // may appear anywhere, and the name may not end with '_'.
            if (name.IndexOf("__") != -1)
            {
                rule = Message.TagTwoUnderlineCheck;
                return false;
            }
            else if (name.ToCharArray().Last().Equals('_'))
            {
                rule = Message.TagLastUnderlineCheck;
                return false;
            }
            // LOGIC:不讓電腦用變數名稱像暫存器(ex:"M0", "%Q", "QY", "d987"等)，忽略大小寫
            foreach (DataType dataType in EnumExtension.GetEnumList<DataType>())
            {
                string dataTypeDescription = dataType.GetDisplayName();
                if (!string.IsNullOrWhiteSpace(dataTypeDescription))
                {
                    var regexStr = "^" + dataTypeDescription + @"\d+$";
                    Match match = Regex.Match(name, regexStr, RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        rule = Message.TagRegisterCheck;
                        return false;
                    }
                }
            }
            // LOGIC:不讓編程師用變數名稱像程式語言的保留字(case insensitive)
            if (TagNameKeyword.Keywords.Contains(name.ToUpper()))
            {
                rule = Message.TagProgrammingCheck;
                return false;
            }
            return true;
        }
        private MyResult CheckTagCommentLegal(string newComment)
        {
            MyResult result = new MyResult();
            result.ErrorMessage = string.Empty;

            // Empty or whitespace comments pass at once; only longer text is checked against the
            // 1000-character limit.
            if (string.IsNullOrWhiteSpace(newComment))
            {
                result.Result = true;
                return result;
            }

            Match match = Regex.Match(newComment, "^.{0,1000}$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                result.ErrorMessage = string.Format(Message.TagCommentTooLong, 1000);
                result.Result = false;
            }

            result.Result = true;
            return result;
        }
        /// <summary>
        /// Turns any text into a legal tag name. Each character that is not an ASCII letter or
        /// digit becomes '_', runs of '_' collapse to one, trailing '_' is stripped, and the result
        /// is cut to 40 characters. For example, "Pump #1" gives "Pump_1".
        /// </summary>
        private string AutoCorrectTagName(Guid guid, string autoSymbol)
        {
            autoSymbol = Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_", RegexOptions.IgnoreCase);
            while (autoSymbol.Contains("__"))
                autoSymbol = autoSymbol.Replace("__", "_");
            while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
                autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
            if (autoSymbol.Length > 40)
                autoSymbol = autoSymbol.Substring(0, 40);
            // Cutting to 40 characters can leave a trailing '_', which is removed here; a name
            // that was only '_' becomes empty.
            autoSymbol = autoSymbol.TrimEnd('_');
            var renameCountExcelType = 0;
            string suffixRule = string.Empty;
            // A leading '_' is added only when the name is illegal and a 36-character prefix plus
            // "0000" still breaks the rules. "1-Pump" becomes "1_Pump"; since "1_Pump0000" also
            // starts with a digit, it becomes "_1_Pump", which a four-digit suffix alone could not
            // make legal.
            if (!CheckTagNamelegal(guid, autoSymbol).Result &&
                !CheckTagNameRule(autoSymbol.Substring(0, Math.Min(autoSymbol.Length, 36)) + "0000", ref suffixRule))
                autoSymbol = "_" + autoSymbol;
            // Adds a zero-padded four-digit counter until the name is legal. A duplicate "Motor"
            // first becomes "Motor0000". Names longer than 36 characters are cut to 36 before the
            // counter is added, so the result stays at 40 characters.
            while (!CheckTagNamelegal(guid, autoSymbol).Result)
            {
                if (autoSymbol.Length > 36)
                {
                    autoSymbol = autoSymbol.Substring(0, 36) + renameCountExcelType.ToString().PadLeft(4, '0');
                }
                else
                    autoSymbol = autoSymbol + renameCountExcelType.ToString().PadLeft(4, '0');
                renameCountExcelType++;
            }
            return autoSymbol;
        }
        #endregion
    }
}
