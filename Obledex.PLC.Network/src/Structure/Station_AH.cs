/*
 * Builds the project tree, the purchasing list, hardware transfers and tag handling for one
 * AH-series station. AddStation adds a station node and a local-modules folder to the shared
 * _ProjectList, then AddNode subscribes to the master node's rack notifications. Each rack event
 * rebuilds rack folder nodes and their slot child nodes, and each rack's module events retitle
 * single slot nodes. Scan, Download, Upload and the force-cancel call all go through the master
 * node's operator. Tag members run over every node from GetAllNodeId and store tags in an
 * IOMappingInfo INI section guarded by a CRC checksum. The validation and upload hooks are handed
 * to each node's notifier, so a node can check its tags against the whole station.
 */
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.Communication.AhSeries;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// Station for AH-series controllers: keeps the tree nodes in _ProjectList in step with the
    /// racks and slots of its nodes, and carries the station-wide tag rules and tag storage.
    /// </summary>
    public class Station_AH : StationBase, IStationTag
    {
        /// <summary>
        /// All arguments go unchanged to StationBase, which holds the shared project list and the
        /// master node id used throughout this class.
        /// </summary>
        public Station_AH(
            Guid stationId,
            int masterDeviceId,
            Func<string, string, bool> askYesNoQuestion,
            Func<Guid, string> getStationDirectoryPath,
            BindingList<ProjectTreeCustomNode> projectList,
            Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, askYesNoQuestion, getStationDirectoryPath, projectList, masterNodeIdFromFile)
        {
        }

        public override void AddStation(bool isStartUpFromISPSoft)
        {
            var stationName = Name;
            var NDC_ID = this.MasterNodeId;

            // Parent id -1 makes the station node a tree root; its ID then becomes the parent of
            // the local-modules folder.
            var stationProjectNode = new ProjectTreeCustomNode(-1, stationName, ProjectTreeNodeType.Station, this.Id);
            _ProjectList.Add(stationProjectNode);

            // Local-modules folder tied to the master node id. AddEntityRackFolder later looks up
            // an AddonFolder by station, network and node id to parent each rack folder.
            var databaseProjectNode = new ProjectTreeCustomNode(stationProjectNode.ID, Language.UserInterface.LocalModules, ProjectTreeNodeType.AddonFolder, this.Id, masterNodeId: NDC_ID);
            _ProjectList.Add(databaseProjectNode);

            // Guid.Empty as the network id means no network lookup happens in SubscribeRackEvent.
            // AddNode also replays the racks the master node already has, so their folders exist
            // before this method returns.
            this.AddNode(this.Id, Guid.Empty, new AddedNodeEventArgs { NodeId = NDC_ID });

            // Subscriptions are keyed by this station, so later network add/remove notifications
            // update this station's tree.
            AddedNetworkNotify.Subscribe(this, onAddedNetwork);
            RemovedNetworkNotify.Subscribe(this, n => RemoveNetwork(this.Id, n));

            void onAddedNetwork(AddedNetworkEventArgs n)
            {
                this.AddNetwork(this.Id, n);
            }

            //初始化原本記錄在station底下的Network，因為NodeFolder是後續才加入的故必須再init一次
            foreach (var netId in _Networks.Select(x => x.Id))
            {
                // Each network's UI id is read from its operator, so the replayed event carries
                // the same values a live notification would.
                var uiId = GetNetworkOperator(networkId: netId).Network.NetworkUiId;
                onAddedNetwork(new AddedNetworkEventArgs { NetworkId = netId, NetworkUiId = uiId });
            }
        }

        public override List<PurchasingItem> GetPurchasingList()
        {
            // Each PurchasingItem is one unit, so duplicates are intended: two racks of one type
            // produce two entries with the same name.
            var purchasingLists = new List<PurchasingItem>();

            // Set when any extension-communication rack has an "R" in its product type; it drives
            // the single removal after the rack loop.
            var isAlreadyAddedExtensionCableCopyToList = false;

            void AddPurchasingItem(string name, string description, IPurchaseList purchaseList)
            {
                var id = new PurchasingItem
                {
                    Name = name,
                    Description = description,
                    PurchaseList = purchaseList,
                };
                purchasingLists.Add(id);
            }

            // Removes only the first entry with a matching name, or nothing when there is none.
            void RemoveFristPurchasingItem(string name)
            {
                var item = purchasingLists.Where(x => x.Name == name).FirstOrDefault();
                if (item != null)
                {
                    purchasingLists.Remove(item);
                }
            }

            // First pass: one entry per EntityRack of the master node. Rack entries of other kinds
            // are skipped.
            foreach (var item in MasterNode.GetRackInfoList())
            {
                if (item is EntityRack rackInfo)
                {
                    AddPurchasingItem(rackInfo.DdfInfo.Product.ProductInformation.ProdType, rackInfo.DdfInfo.Product.ProductInformation.ProdBriefName, rackInfo.DdfInfo.UserDefine.PurchaseList);
                }
            }

            // One entry per module across all racks of the master node, named from the module's
            // product info and described by its DDF description name.
            foreach (var item in MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase))
            {
                AddPurchasingItem(item.FieldBus.HardwareConfiguration.ProductInfo.Name, item.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName, item.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PurchaseList);
            }

            // Second rack pass adds extension cables. Each extension-communication rack adds one
            // cable, and a rack whose type contains "R" adds a second. If any "R" rack was seen,
            // one cable is taken off afterwards. Example: one "R" rack and one other extension
            // rack give 2 + 1 = 3 cables, minus 1, so 2.
            foreach (var item in MasterNode.GetRackInfoList())
            {
                if (item is EntityRack rackInfo && rackInfo.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.ExtensionCommunication)
                {
                    if (rackInfo.DdfInfo.Product.ProductInformation.ProdType.Contains("R"))
                    {
                        isAlreadyAddedExtensionCableCopyToList = true;
                        AddPurchasingItem(UserInterface.ExtensionCommunicationCableName, UserInterface.ExtensionCommunicationCableDescription, null);
                    }
                    AddPurchasingItem(UserInterface.ExtensionCommunicationCableName, UserInterface.ExtensionCommunicationCableDescription, null);
                }
            }

            // Runs once, whatever the number of "R" racks, so three "R" racks give 6 - 1 = 5
            // cables.
            if (isAlreadyAddedExtensionCableCopyToList)
            {
                RemoveFristPurchasingItem(UserInterface.ExtensionCommunicationCableName);
            }

            // Redundant mode adds the redundant rack, its modules, two SFP module entries, one
            // fiber line entry and, when the master node has more than one rack, one more
            // extension cable.
            if (this.MasterNode is NodeInfo_AH nodeInfoAh)
            {
                if (nodeInfoAh.IsRedundantModeEnabled() is true)
                {
                    var red = nodeInfoAh.RedundantRackInfo;
                    AddPurchasingItem(red.DdfInfo.Product.ProductInformation.ProdType, red.DdfInfo.Product.ProductInformation.ProdBriefName, red.DdfInfo.UserDefine.PurchaseList);

                    foreach (var item in red.GetModuleBaseList())
                    {
                        AddPurchasingItem(item.FieldBus.HardwareConfiguration.ProductInfo.Name, item.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName, item.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PurchaseList);
                    }

                    AddPurchasingItem(UserInterface.SFPModule, UserInterface.SFPModule, null);
                    AddPurchasingItem(UserInterface.SFPModule, UserInterface.SFPModule, null);

                    AddPurchasingItem(UserInterface.FiberLine, UserInterface.FiberLine, null);

                    if (MasterNode.GetRackInfoList().Count() > 1)
                    {
                        AddPurchasingItem(UserInterface.ExtensionCommunicationCableName, UserInterface.ExtensionCommunicationCableDescription, null);
                    }
                }
            }

            // Order of the list is racks, then modules, then cables, then the redundant set.
            return purchasingLists;
        }

        #region override support Node event

        /// <summary>
        /// Subscribes to the node's rack events, then calls the returned added-rack handler for
        /// every rack the node already has, so existing and later racks go through the same
        /// folder-building path.
        /// </summary>
        protected override void AddNode(Guid stationId, Guid networkId, AddedNodeEventArgs addNodeArgs)
        {
            // Returns the AddedRackNotify handler so the caller can replay existing racks through
            // it.
            var addRack = this.SubscribeRackEvent(stationId, networkId, addNodeArgs.NodeId);

            foreach (var rackId in this.GetNodeOperator(nodeId: addNodeArgs.NodeId).GetAllRackId())
            {
                addRack(new AddedRackEventArgs { RackId = rackId });
            }
        }

        /// <summary>
        /// Wires the node's rack, tag-validation and tag-upload notifications to this station.
        /// Every rack handler works by removing and re-adding the project-tree nodes of the racks
        /// it affects.
        /// </summary>
        private Action<AddedRackEventArgs> SubscribeRackEvent(Guid stationId, Guid networkId, Guid nodeId)
        {
            // Captured by every handler below, so they all act on this one node's operator.
            var nodeOperator = this.GetNodeOperatorAH(nodeId: nodeId);

            var notifier = nodeOperator.Node.NodeInfoNotify;

            var index = 0;

            if (networkId != Guid.Empty)
            {
                index = this.GetNetworkOperator(networkId).Network.NetworkUiId;
            }

            // With a RackIndex, the new rack and every rack after it are rebuilt in index order,
            // so folders stay in rack order in _ProjectList. Without an index the rack folder is
            // just added.
            Action<AddedRackEventArgs> AddedRackNotify = (AddedRackEventArgs addedRackArgs) =>
            {
                if(addedRackArgs.RackIndex is int _rackIndex)
                {
                    // 已加入的 rack id
                    var galvorioIdList = new List<Guid>();
                    galvorioIdList.Add(addedRackArgs.RackId);
                    // 此 rack 下方的 rack
                    var belowGalvorioRackIdList = new List<Guid>();
                    // Example: the node now has racks 0..3 and the new one sits at index 1. Racks
                    // 2 and 3 are removed, then 1, 2 and 3 are added back in that order.
                    for (int i = _rackIndex + 1; i < nodeOperator.GetAllRackId().Count(); i++)
                    {
                        belowGalvorioRackIdList.Add(nodeOperator.GetRackIdByRackIndex(i));
                        galvorioIdList.Add(nodeOperator.GetRackIdByRackIndex(i));
                    }

                    foreach (var rackId in belowGalvorioRackIdList)
                    {
                        this.RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, new RemovedRackEventArgs { RackId = rackId });
                    }

                    foreach (var id in galvorioIdList)
                    {
                        this.AddEntityRack(nodeOperator, stationId, networkId, nodeId, new AddedRackEventArgs { RackId = id });
                    }
                }
                else
                {
                    this.AddEntityRack(nodeOperator, stationId, networkId, nodeId, addedRackArgs);                    
                }

                
            };
            notifier.AddedRackNotify.Subscribe(this, AddedRackNotify);

            // After a removal, the remaining rack folders of this node are renamed, because the
            // number in each folder name comes from the rack's current index.
            Action<RemovedRackEventArgs> RemovedRackNotify = (args) =>
            {
                this.RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, args);

                var nodeForders = _ProjectList.Where(x => x.StationId == stationId && x.NetworkId == networkId && x.Type == ProjectTreeNodeType.Node && x.NodeId == nodeId).ToList();
                foreach (var node in nodeForders)
                {
                    // Each folder is renamed by its own RackId, so folders of racks that moved up
                    // get the lower number.
                    this.UpdateEntityRackForderName(stationId, networkId, node.NodeId, node.RackId);
                }
            };
            notifier.RemovedRackNotify.Subscribe(this, RemovedRackNotify);

            // Refreshes the folder name and slot list stored under SrcRackId, then follows module
            // changes through the rack notify of DstRackId.
            Action<ReplacedRackEventArgs> ReplacedRackNotify = (args) =>
            {
                this.UpdateEntityRackForderName(stationId, networkId, nodeId, args.SrcRackId);
                this.UpdateSlotList(stationId, networkId, nodeId, args.SrcRackId);

                var entityRackNotify = nodeOperator.GetEntityRackNotify(args.DstRackId);

                // Module add and remove events only retitle one slot node. UpdateSlotList above
                // already laid out the slot nodes for the new rack.
                Action<AddedModuleEventArgs> AddedModuleNotify = (addArgs) =>
                {
                    this.UpdateSlotByModuleId(stationId, networkId, nodeId, addArgs.RackId, addArgs.ModuleId);
                };
                entityRackNotify.AddedModuleNotify.Subscribe(this, AddedModuleNotify);

                Action<RemoveModuleEventArgs> RemoveModuleNotifty = (removeArgs) =>
                {
                    this.UpdateSlotByIndex(stationId, networkId, nodeId, removeArgs.RackId, removeArgs.SlotIndex);
                };
                entityRackNotify.RemoveModuleNotifty.Subscribe(this, RemoveModuleNotifty);
            };
            notifier.ReplacedRackNotify.Subscribe(this, ReplacedRackNotify);

            // A swap changes positions from the smaller of the two indices onward, so every rack
            // from there to the end is rebuilt. Example: swapping 3 and 1 rebuilds racks 1 through
            // the last. Both indices must have values.
            Action<SwappedRackEventArgs> SwappedRackNotify = (args) =>
            {
                var minIndex = args.SrcRackIndex.Value;
                if (args.DstRackIndex < args.SrcRackIndex)
                {
                    minIndex = args.DstRackIndex.Value;
                }

                var allrackIdList = new List<Guid>();
                // Rack ids are collected before anything is removed, so the removal and add loops
                // work on the same set.
                for (int i = minIndex; i < nodeOperator.GetAllRackId().Count(); i++)
                {
                    allrackIdList.Add(nodeOperator.GetRackIdByRackIndex(i));
                }

                foreach (var rackId in allrackIdList)
                {
                    this.RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, new RemovedRackEventArgs { RackId = rackId });
                }

                foreach (var rackId in allrackIdList)
                {
                    this.AddEntityRack(nodeOperator, stationId, networkId, nodeId, new AddedRackEventArgs { RackId = rackId });
                }
            };
            notifier.SwappedRackNotify.Subscribe(this, SwappedRackNotify);


            // Same rebuild as a swap, starting at the smaller of the rack's old and new index.
            Action<InsertedRackEventArgs> InsertedRackNotify = (args) =>
            {
                var minIndex = args.SrcRackOrgainalIndex.Value;
                if (args.SrcRackChangedIndex < args.SrcRackOrgainalIndex)
                {
                    minIndex = args.SrcRackChangedIndex.Value;
                }

                var allrackIdList = new List<Guid>();
                for (int i = minIndex; i < nodeOperator.GetAllRackId().Count(); i++)
                {
                    allrackIdList.Add(nodeOperator.GetRackIdByRackIndex(i));
                }

                foreach (var rackId in allrackIdList)
                {
                    this.RemoveEntityRack(nodeOperator, stationId, networkId, nodeId, new RemovedRackEventArgs { RackId = rackId });
                }

                foreach (var rackId in allrackIdList)
                {
                    this.AddEntityRack(nodeOperator, stationId, networkId, nodeId, new AddedRackEventArgs { RackId = rackId });
                }
            };

            // These delegates let the node ask the station about tags. Names are checked for
            // duplicates across all nodes, and upload, raw-data and emptiness checks cover every
            // node of the station.
            notifier.CheckTagNamelegal += CheckTagNamelegal;
            notifier.CheckTagCommentLegal += CheckTagCommentLegal;
            notifier.AutoCorrectTagName += AutoCorrectTagName;
            notifier.ImplementAllNodeUploadTagInfo += ImplementAllNodeUploadTagInfo;
            notifier.GetAllNodeRecentTagRawData += GetAllNodeRecentTagRawData;
            notifier.IsAllNodeTagEmpty += IsAllNodeTagEmpty;

            notifier.InsertedRackNotify.Subscribe(this, InsertedRackNotify);
            return AddedRackNotify;
        }

        /// <summary>
        /// Adds the rack's folder and slot nodes, then subscribes to that rack's module events so
        /// single slots are retitled when modules come or go.
        /// </summary>
        private void AddEntityRack(NodeOperatorAH nodeOperator, Guid stationId, Guid networkId, Guid nodeId, AddedRackEventArgs addedRackArgs)
        {
            this.AddEntityRackFolder(stationId, networkId, nodeId, addedRackArgs);

            var entityRackNotify = nodeOperator.GetEntityRackNotify(addedRackArgs.RackId);
            Action<AddedModuleEventArgs> AddedModuleNotify = (args) =>
            {
                this.UpdateSlotByModuleId(stationId, networkId, nodeId, args.RackId, args.ModuleId);
            };
            entityRackNotify.AddedModuleNotify.Subscribe(this, AddedModuleNotify);

            Action<RemoveModuleEventArgs> RemoveModuleNotifty = (args) =>
            {
                this.UpdateSlotByIndex(stationId, networkId, nodeId, args.RackId, args.SlotIndex);
            };
            entityRackNotify.RemoveModuleNotifty.Subscribe(this, RemoveModuleNotifty);
        }

        /// <summary>
        /// Slot nodes are removed before their folder; both are matched on station, network, node
        /// and rack ids, so other racks keep their nodes.
        /// </summary>
        private void RemoveEntityRack(NodeOperatorAH nodeOperator, Guid stationId, Guid networkId, Guid nodeId, RemovedRackEventArgs removedRackArgs)
        {
            var deleteNodes = _ProjectList.Where(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.RackId == removedRackArgs.RackId && x.Type == ProjectTreeNodeType.Slot).ToList();

            foreach (var node in deleteNodes)
            {
                _ProjectList.Remove(node);
            }

            var forderNodes = _ProjectList.Where(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.RackId == removedRackArgs.RackId && x.Type == ProjectTreeNodeType.Node).ToList();
            foreach(var node in forderNodes)
            {
                _ProjectList.Remove(node);
            }
        }

        /// <summary>
        /// Requires an AddonFolder node with matching station, network and node ids in
        /// _ProjectList; its ID becomes the parent of the new rack folder.
        /// </summary>
        private void AddEntityRackFolder(Guid stationId, Guid networkId, Guid nodeId, AddedRackEventArgs addedRackArgs)
        {
            var masterNode = _ProjectList.FirstOrDefault(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.Type == ProjectTreeNodeType.AddonFolder);
            // Folder text comes from the node operator's name for that rack.
            // UpdateEntityRackForderName later replaces it with the numbered form.
            var rackName = GetNodeOperatorAH(nodeId: nodeId).GetNodeName(rackId: addedRackArgs.RackId);

            var item = new ProjectTreeCustomNode(masterNode.ID, rackName, ProjectTreeNodeType.Node, stationId, networkId, -1, nodeId, addedRackArgs.RackId, Guid.Empty);
            _ProjectList.Add(item);

            // The folder's generated ID is passed down so every slot node becomes its child.
            this.AddFirstSlotList(stationId, networkId, nodeId, addedRackArgs.RackId, item.ID);
        }

        /// <summary>
        /// Adds one Slot node per slot of the rack, titled "&lt;slot name&gt; (&lt;module
        /// name&gt;)". For example, an empty I/O slot gives "I/O 2 (NONE)".
        /// </summary>
        private void AddFirstSlotList(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, int parentId)
        {
            var slotList = (GetNodeOperatorAH(nodeId: nodeId).GetRackInfo(rackId) as EntityRack).SlotInfoList.ToList();

            foreach (var slot in slotList)
            {
                var moduleName = "NONE";
                var slotName = string.Empty;

                var ioNumber = GetIoNumber(slotList, slot);
                var slotIndex = slotList.IndexOf(slot);

                // A slot whose supported types include the CPU slot type is titled by that type's
                // display name. HMI is checked next, and all other slots get an I/O number.
                if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.CPUSlot))
                {
                    slotName = DetailModuleType.CPUSlot.GetDisplayName();
                }
                else if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.HMI))
                {
                    slotName = DetailModuleType.HMI.GetDisplayName();
                }
                else
                {
                    slotName = string.Format("I/O {0}", ioNumber);
                }

                if (slot.ModuleInfo != null)
                {
                    moduleName = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }

                var parentProjectNode = parentId;
                var projectNodeName = slotName + " (" + moduleName + ")";
                var projectNodeType = ProjectTreeNodeType.Slot;
                var projectNodeStationId = stationId;
                var projectNodeNetworkId = networkId;
                var projectNodeId = -1;

                var projectNodeNDC_ID = nodeId;
                var projectNodeRACK_ID = rackId;
                // An empty slot stores Guid.Empty as its module id.
                var projectNodeModuleId = slot.ModuleInfo?.Modulebase.Id ?? Guid.Empty;

                // The slot's position in SlotInfoList is kept on the node, and UpdateSlotByIndex
                // and UpdateSlotList find slot nodes by it.
                var slotIndexInt = slotIndex;

                var item = new ProjectTreeCustomNode(
                    parentProjectNode,
                    projectNodeName,
                    projectNodeType,
                    projectNodeStationId,
                    projectNodeNetworkId,
                    projectNodeId,
                    projectNodeNDC_ID,
                    projectNodeRACK_ID,
                    projectNodeModuleId,
                    slotIndexInt);

                _ProjectList.Add(item);
            }
        }

        /// <summary>
        /// I/O number = slot position minus the number of CPU and HMI slots in the whole rack. The
        /// counts cover the whole list, not only the slots before this one. Example: CPU, I/O, I/O
        /// gives the I/O slots numbers 0 and 1.
        /// </summary>
        private int GetIoNumber(List<SlotInfo> slotList, SlotInfo slot)
        {
            var slotIndex = slotList.IndexOf(slot);

            var cpuCount = slotList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPUSlot)).Count();
            var hmiCount = slotList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.HMI)).Count();

            return slotIndex - cpuCount - hmiCount;
        }

        /// <summary>
        /// Maps the module to its slot index through the node operator, then retitles that one slot
        /// node.
        /// </summary>
        private void UpdateSlotByModuleId(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, Guid moduleId)
        {
            var nodeOperator = this.GetNodeOperatorAH(nodeId: nodeId);

            var slotIndex = nodeOperator.GetSlotIndex(rackId, moduleId);

            this.UpdateSlotByIndex(stationId, networkId, nodeId, rackId, slotIndex);
        }

        /// <summary>
        /// Retitles one existing slot node and resets its module id. slotIndex must have a value
        /// within the rack's slot list, and a Slot node with that index must already be in
        /// _ProjectList.
        /// </summary>
        private void UpdateSlotByIndex(Guid stationId, Guid networkId, Guid nodeId, Guid rackId, int? slotIndex)
        {
            var nodeOperator = this.GetNodeOperatorAH(nodeId: nodeId);

            var slotList = (nodeOperator.GetRackInfo(rackId) as EntityRack).SlotInfoList.ToList();

            var slot = slotList[slotIndex.Value];

            var moduleName = "NONE";

            if (slot.ModuleInfo != null)
            {
                moduleName = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            }

            var slotName = string.Empty;

            var ioNumber = this.GetIoNumber(slotList, slot);

            if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.CPUSlot))
            {
                slotName = DetailModuleType.CPUSlot.GetDisplayName();
            }
            else if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.HMI))
            {
                slotName = DetailModuleType.HMI.GetDisplayName();
            }
            else
            {
                slotName = string.Format("I/O {0}", ioNumber);
            }

            if (slot.ModuleInfo != null)
            {
                moduleName = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            }

            // Match on station, network, node, rack and slot index, so only this rack's node at
            // that position changes.
            var slotNode = _ProjectList.FirstOrDefault(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.RackId == rackId && x.SlotIndex == slotIndex && x.Type == ProjectTreeNodeType.Slot);
            slotNode.SetModuleId(slot.ModuleInfo != null ? slot.ModuleInfo.Modulebase.Id : Guid.Empty);
            slotNode.Text = slotName + " (" + moduleName + ")";
        }

        /// <summary>
        /// Folder names take the form "&lt;ShowName&gt; &lt;index + 1&gt; (&lt;Name&gt;)", so the
        /// rack at index 0 shows as number 1. When no folder matches, nothing happens.
        /// </summary>
        private void UpdateEntityRackForderName(Guid stationId, Guid networkId, Guid nodeId, Guid rackId)
        {
            var nodeForder = _ProjectList.FirstOrDefault(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.RackId == rackId && x.Type == ProjectTreeNodeType.Node);

            if (nodeForder is null)
            {
                return;
            }

            var nodeOperator = this.GetNodeOperatorAH(nodeId: nodeId);
            var entityRack = nodeOperator.GetRackInfo(rackId) as EntityRack;
            var folderIndex = nodeOperator.GetRackIndexByRackId(rackId) + 1;

            var newName = string.Format("{0} {1} ({2})", entityRack.ShowName, folderIndex, entityRack.Name);

            nodeForder.Text = newName;
        }

        /// <summary>
        /// Rebuilds a rack folder's slot nodes from the rack's current slot list. Nodes past the
        /// new slot count are dropped, and each remaining position gets a fresh node. If no folder
        /// matches, nothing changes.
        /// </summary>
        private void UpdateSlotList(Guid stationId, Guid networkId, Guid nodeId, Guid rackId)
        {
            var masterNode = _ProjectList.FirstOrDefault(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.RackId == rackId && x.Type == ProjectTreeNodeType.Node);

            if (masterNode is null)
            {
                return;
            }

            var masterId = masterNode.ID;

            var entityRack = this.GetNodeOperatorAH(nodeId: nodeId).GetRackInfo(rackId) as EntityRack;
            var slotList = entityRack.SlotInfoList.ToList();

            // Example: the old rack had 8 slot nodes and the new one has 6 slots, so nodes with
            // SlotIndex 6 and 7 are removed.
            var deleteNodes = _ProjectList.Where(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.RackId == rackId && x.SlotIndex > slotList.Count - 1 && x.Type == ProjectTreeNodeType.Slot).ToList();
            foreach (var deleteNode in deleteNodes)
            {
                _ProjectList.Remove(deleteNode);
            }

            foreach (var slot in slotList)
            {
                var moduleName = "NONE";
                var slotName = string.Empty;

                var ioNumber = this.GetIoNumber(slotList, slot);

                var slotIndex = slotList.IndexOf(slot);

                if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.CPUSlot))
                {
                    slotName = DetailModuleType.CPUSlot.GetDisplayName();
                }
                else if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.HMI))
                {
                    slotName = DetailModuleType.HMI.GetDisplayName();
                }
                else
                {
                    slotName = string.Format("I/O {0}", ioNumber);
                }

                if (slot.ModuleInfo != null)
                {
                    moduleName = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }

                var slotNode = _ProjectList.FirstOrDefault(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId && x.RackId == rackId && x.SlotIndex == slotIndex && x.Type == ProjectTreeNodeType.Slot);

                // The old node at this index is removed and a new one is added at the end of
                // _ProjectList, so the slot nodes end up in slot order.
                if (slotNode != null)
                {
                    _ProjectList.Remove(slotNode);
                }

                var parentProjectNode = masterId;
                var projectNodeName = slotName + " (" + moduleName + ")";
                var projectNodeType = ProjectTreeNodeType.Slot;
                var projectNodeStationId = stationId;
                var projectNodeNetworkId = networkId;
                var projectNodeId = -1;

                var projectNodeNDC_ID = nodeId;
                var projectNodeRACK_ID = rackId;
                var projectNodeModuleId = slot.ModuleInfo is null ? Guid.Empty : slot.ModuleInfo.Modulebase.Id;

                var slotIndexInt = slotIndex;

                var item = new ProjectTreeCustomNode(
                    parentProjectNode,
                    projectNodeName,
                    projectNodeType,
                    projectNodeStationId,
                    projectNodeNetworkId,
                    projectNodeId,
                    projectNodeNDC_ID,
                    projectNodeRACK_ID,
                    projectNodeModuleId,
                    slotIndexInt);

                _ProjectList.Add(item);
            }
        }

        #endregion

        #region override Station

        /// <summary>
        /// Delegates to the master node's hardware communication. implementResult is set first and
        /// is then replaced by whatever that call returns.
        /// </summary>
        public override MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            implementResult = null;

            return this.GetNodeOperatorAH(nodeId: this.MasterNodeId).GetHwCommunication().Scan(progressNotify, out implementResult, isTaskCanceled, compareControllerFwAndDdfVersion, setDefaultParameter);
        }

        public override MyResult Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload)
        {
            var unitID = this.GetNodeOperatorAH(nodeId: this.MasterNodeId).ConnectorSetting.SlaveID;

            // Download goes only through the master node's communication object, with every flag
            // passed on unchanged.
            return this.GetNodeOperatorAH(nodeId: this.MasterNodeId).GetHwCommunication().Download(progressNotify, downloadData, isTaskCanceled, compareFirmwareAndDdfVersion, isNeedPreDownload, isNeedPostDownload);
        }

        public override MyResult Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            implementResult = null;

            return this.GetNodeOperatorAH(nodeId: this.MasterNodeId).GetHwCommunication().Upload(progressNotify, out implementResult, isTaskCanceled, compareControllerFwAndDdfVersion);
        }

        /// <summary>
        /// Sends one cancel-all request for module status through the AH business logic, with the
        /// master node's slave id narrowed to short as the unit id. Its result is returned
        /// unchanged.
        /// </summary>
        public override bool CleanAllModuleForceOnOffRetriction()
        {
            var nodeOperator = this.GetNodeOperatorAH(nodeId: this.MasterNodeId);
            var ahSeries = nodeOperator.GetAhSeriesBusinessLogic();

            var unitID = (short)nodeOperator.ConnectorSetting.SlaveID;

            return ahSeries.SetModuleStatusAllCancel(unitID);
        }
        #endregion

        #region IStationTag

        /// <summary>
        /// Clears tags of the given type on every node of the station.
        /// </summary>
        public void ClearAllTag(TagType tagType)
        {
            foreach (var nodeId in GetAllNodeId())
            {
                this.GetNodeOperator(nodeId).ClearAllTag(tagType);
            }
        }

        /// <summary>
        /// Returns true once every node has been asked; per-node results are not collected.
        /// </summary>
        public bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
        {
            foreach(var nodeId in GetAllNodeId())
            {
                this.GetNodeOperatorAH(nodeId).SetDefaultTagName(nodeId, tagType, skipAlreadyExist);
            }

            return true;
        }

        /// <summary>
        /// Every node receives the full list, and the result is always true.
        /// </summary>
        public override bool LoadTag(List<TagInfo> tagInfoList)
        {
            foreach (var nodeId in GetAllNodeId())
            {
                this.GetNodeOperator(nodeId).LoadTagInfo(tagInfoList);
            }
            return true;
        }

        /// <summary>
        /// Writes all tags, then marks the section edited and saves. The Edited key is written
        /// after SaveTagToIni has computed the checksum, so it is not part of that checksum.
        /// </summary>
        public override bool SaveTag(string path)
        {
            var ini = new Ini(path, false, null);
            SaveTagToIni(ini);
            ini.WriteString("IOMappingInfo", "Edited", "1");
            ini.SaveToFile();
            return true;
        }

        /// <summary>
        /// Returns false only when the file exists, holds a nonzero checksum, and a freshly built
        /// tag INI for the same path gives the same checksum. A missing file or a zero or absent
        /// checksum always means the tags must be saved.
        /// </summary>
        public override bool CheckNeedToSaveTag(string path)
        {
            if (!File.Exists(path))
            {
                return true;
            }

            var v = new Ini(path);

            var oldControllerCheckSum = v.ReadInteger("IOMappingInfo", "CheckSum", 0);

            if (oldControllerCheckSum != 0)
            {
                // This Ini is filled in memory only; SaveToFile is never called here, so the file
                // on disk is left unchanged.
                var ini = new Ini(path, false, null);
                SaveTagToIni(ini);

                var newControllerCheckSum = ini.ReadInteger("IOMappingInfo", "CheckSum", 0);
                var result = oldControllerCheckSum.Equals(newControllerCheckSum);

                if (result)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a flat list for a tree view: per node a Controller root, then one group per rack,
        /// one entry per module and one entry per tag, each linked to its parent through the
        /// parent's ID.
        /// </summary>
        public BindingList<VM_PLCTag> GetPLCTagViewModel()
        {
            var viewModelList = new BindingList<VM_PLCTag>();

            foreach (var nodeId in GetAllNodeId())
            {
                var indexControllerTag = 0;
                var controllerTag = new VM_PLCTag(TagType.Controller.GetDisplayName(), indexControllerTag);
                viewModelList.Add(controllerTag);

                var nodeOperator = this.GetNodeOperator(nodeId);
                foreach (var rackId in nodeOperator.GetAllRackId())
                {
                    VM_PLCTag groupTag;
                    // The main-module rack is titled "CPU Group"; other racks use their rack
                    // index, so they show as "Group_1", "Group_2" and so on.
                    if (nodeOperator.IsMainModuleRack(rackId))
                    {
                        groupTag = new VM_PLCTag("CPU Group", controllerTag.ID);
                        viewModelList.Add(groupTag);
                    }
                    else
                    {
                        var rackIndex = nodeOperator.GetRackIndexByRackId(rackId);
                        groupTag = new VM_PLCTag($"Group_{rackIndex}", controllerTag.ID);
                        viewModelList.Add(groupTag);
                    }

                    foreach (var item in nodeOperator.GetAllModuleBasesInRack(rackId))
                    {
                        nodeOperator.GetModuleLocation(item, out int moduleNo, out int moduleIndex);
                        var hwConfig = item.FieldBus.HardwareConfiguration;
                        // SetTagInfo runs before GetAllTagList, so the module's tag list is
                        // populated before it is read.
                        hwConfig.TagBehavior.SetTagInfo();
                        // The module label is 1-based: moduleIndex 0 shows as "Module:1".
                        var hwTag = new VM_PLCTag($"Module:{moduleIndex + 1}" + " Device: " + hwConfig.ProductInfo.Name, groupTag.ID);
                        viewModelList.Add(hwTag);

                        var recentTagInfoList = hwConfig.TagBehavior.GetAllTagList();
                        foreach (var recentTagInfo in recentTagInfoList)
                        {
                            var tagInfo = new VM_PLCTag(nodeOperator, recentTagInfo.TagDescription, hwTag.ID, recentTagInfo);
                            viewModelList.Add(tagInfo);
                        }
                    }
                }
            }

            return viewModelList;
        }

        /// <summary>
        /// Counters are shared by reference across all nodes, so the counts written at the end
        /// cover the whole station. GetTagListFromIni reads sections "0".."count-1" and
        /// "NoName_0".."NoName_count-1" back from them.
        /// </summary>
        private void SaveTagToIni(Ini ini)
        {
            var iomapCount = new ReferenceInt { Value = 0 };
            var iomapNoNameCount = new ReferenceInt { Value = 0 };

            foreach (var nodeId in GetAllNodeId())
            {
                this.GetNodeOperator(nodeId).SaveTag(ini, iomapCount, iomapNoNameCount);
            }

            ini.WriteInteger("IOMappingInfo", "IOMappingCount", iomapCount.Value);
            ini.WriteInteger("IOMappingInfo", "IOMappingNoNameCount", iomapNoNameCount.Value);
            ini.WriteString("IOMappingInfo", "Version", ProjectStructure.PROJECT_FILE_VERSION);

            // The CRC is taken over the whole INI text before the CheckSum key is written, using
            // Encoding.Default bytes. CheckNeedToSaveTag repeats this same computation.
            var fullText = ini.GetFullText();
            var checkSum = (int)DataConvert.CalculateCRCCheckSum(Encoding.Default.GetBytes(fullText).ToList());
            ini.WriteInteger("IOMappingInfo", "CheckSum", checkSum);
        }

        /// <summary>
        /// A blank name is accepted. Otherwise the name must have at most 40 characters, pass
        /// CheckTagNameRule, and not be used by another tag (other than tagGuid) in any module of
        /// any node. The first failure sets ErrorMessage and returns.
        /// </summary>
        private MyResult CheckTagNamelegal(Guid tagGuid, string newName)
        {
            var result = new MyResult
            {
                ErrorMessage = string.Empty,
            };

            if (string.IsNullOrWhiteSpace(newName))
            {
                result.Result = true;
                return result;
            }

            // Counts characters. CheckTagNameRule separately limits the Big5 byte length to 40, so
            // wide characters can fail there even when this check passes.
            var pattern1 = @"^.{0," + 40 + "}$";
            var isMatch1 = System.Text.RegularExpressions.Regex.Match(newName, pattern1, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success;

            if (!isMatch1)
            {
                result.Result = false;
                result.ErrorMessage = string.Format(Language.Message.TagNameTooLong, 40);
                return result;
            }

            var str = string.Empty;
            if (!string.IsNullOrWhiteSpace(newName) && !CheckTagNameRule(newName, ref str))
            {
                result.Result = false;
                result.ErrorMessage = Language.Message.TagNameIllegal + "\n" + str;
                return result;
            }

            foreach (var nodeId in GetAllNodeId())
            {
                var nodeOperator = this.GetNodeOperator(nodeId);
                foreach (var moduleBase in this.GetNodeOperator(nodeId).GetAllModuleBaseList())
                {
                    if (moduleBase.FieldBus.HardwareConfiguration.TagBehavior.CheckTagNameDeplicate(tagGuid, newName))
                    {
                        result.Result = false;
                        result.ErrorMessage = Language.Message.TagNameDuplicate;
                        return result;
                    }
                }
            }

            result.Result = true;

            return result;
        }

        /// <summary>
        /// Loads the Controller-type tags of the list into every module of every rack on every
        /// node. A list with no Controller tags leaves the modules unchanged and still reports
        /// success. Any exception gives Result false.
        /// </summary>
        private MyResult ImplementTagInfo(List<TagInfo> tagInfoList)
        {
            var result = new MyResult();
            try
            {
                foreach (var nodeId in GetAllNodeId())
                {
                    var nodeOperator = this.GetNodeOperator(nodeId);
                    if (nodeOperator != null)
                    {
                        foreach (var rackId in nodeOperator.GetAllRackId())
                        {
                            foreach (var moduleBase in nodeOperator.GetAllModuleBasesInRack(rackId))
                            {
                                var ts = tagInfoList.Where(x => x.TagType == TagType.Controller).ToList();
                                if (ts.Any())
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.TagBehavior.LoadTagFromFile(ts);
                                }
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
        /// Reverses GetAllNodeRecentTagRawData: gunzip, decode with Encoding.Default, parse as INI,
        /// read tags, apply them. Empty input counts as success with nothing applied, and a parse
        /// or read failure returns Result false.
        /// </summary>
        private MyResult ImplementAllNodeUploadTagInfo(byte[] tagRawData)
        {
            var myResult = new MyResult();

            if (tagRawData.Length == 0)
            {
                myResult.Result = true;
                return myResult;
            }

            var strResult = Ini.LoadText(Encoding.Default.GetString(ZipUtility.UnGZip(tagRawData)));

            if (!strResult.Result)
            {
                myResult.Result = false;
                return myResult;
            }

            var tagInfoList = GetTagListFromIni(strResult.ReturnValue);
            if (tagInfoList == null)
            {
                myResult.Result = false;
                return myResult;
            }
            return ImplementTagInfo(tagInfoList);
        }

        /// <summary>
        /// In-memory INI holding every node's tags plus the counts, version and checksum, gzipped
        /// so it can be carried as raw bytes and applied by ImplementAllNodeUploadTagInfo.
        /// </summary>
        private byte[] GetAllNodeRecentTagRawData()
        {
            var ini = new Ini(string.Empty);
            SaveTagToIni(ini);

            var text = ini.GetFullText();
            return ZipUtility.GZip(Encoding.Default.GetBytes(text.ToString()));
        }

        /// <summary>
        /// True only when every node reports no tags; true also when there are no nodes.
        /// </summary>
        private bool IsAllNodeTagEmpty()
        {
            foreach (var nodeId in GetAllNodeId())
            {
                if (!this.GetNodeOperator(nodeId).IsAllTagEmpty())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads named tags from sections "0".."IOMappingCount-1", then unnamed ones from
        /// "NoName_0" onward. Any exception, such as Guid.Parse on an empty or malformed TagGuid or
        /// TargetGuid, discards the whole list and returns null.
        /// </summary>
        private List<TagInfo> GetTagListFromIni(Ini ini)
        {
            try
            {
                var tagInfoList = new List<TagInfo>();

                void SetTagInfoList(string section)
                {
                    var name = ini.ReadString(section, "TagName", string.Empty);
                    var comment = ini.ReadString(section, "TagComment", string.Empty);
                    var type = ini.ReadString(section, "TagType", string.Empty);
                    var dataType = ini.ReadString(section, "TagDataType", string.Empty);
                    var length = ini.ReadInteger(section, "TagLength", 0);
                    var address = ini.ReadString(section, "TagAddress", string.Empty);
                    var description = ini.ReadString(section, "TagDescription", string.Empty);
                    var location = ini.ReadString(section, "TagLocation", string.Empty);
                    var guid = ini.ReadString(section, "TagGuid", string.Empty);
                    var targetGuid = ini.ReadString(section, "TargetGuid", string.Empty);

                    var tagInfo = new TagInfo()
                    {
                        TagName = name,
                        TagComment = comment,
                        TagType = type.GetEnumValueFromPrimaryKeyword<TagType>(),
                        TagDataType = dataType,
                        TagLength = length,
                        TagAddress = address,
                        TagDescription = description,
                        TagLocation = location,
                        TagGuid = Guid.Parse(input: guid),
                        TargetGuid = Guid.Parse(input: targetGuid),
                    };

                    tagInfoList.Add(tagInfo);
                }

                #region IOMAPPING

                var iomappingCount = ini.ReadInteger("IOMappingInfo", "IOMappingCount", 0);
                for (var i = 0; i < iomappingCount; i++)
                {
                    SetTagInfoList(i.ToString());
                }

                #endregion

                #region OnlyNameIOMAPPING

                var iomappingNoNameCount = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount", 0);

                for (var i = 0; i < iomappingNoNameCount; i++)
                {
                    SetTagInfoList("NoName_" + i);
                }

                #endregion

                return tagInfoList;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region TagRule
        /// <summary>
        /// Checks, in order: Big5 byte length of at most 40, characters limited to ASCII letters,
        /// digits and '_' after wide-to-narrow conversion, no leading digit, no "__", no trailing
        /// '_', no data-type display name followed only by digits, and no programming keyword. The
        /// first rule broken sets the message and returns false.
        /// </summary>
        private bool CheckTagNameRule(string name, ref string rule)
        {
            if (Encoding.GetEncoding("Big5").GetBytes(name).Length > 40)
            {
                rule = string.Format(Language.Message.TagLengthCheck, 40);
                return false;
            }

            // Full-width characters are narrowed first, so a full-width letter or digit is checked
            // as its ASCII form.
            name = Strings.StrConv(name, VbStrConv.Narrow);

            for (int i = 0; i < name.Length; i++)
            {
                if (name[i] != '_')
                {
                    if (name[i] < 'a' || name[i] > 'z')
                    {
                        if (name[i] < 'A' || name[i] > 'Z')
                        {
                            if (name[i] < '0' || name[i] > '9')
                            {
                                rule = Language.Message.TagCharCheck;
                                return false;
                            }
                        }
                    }
                }

                // The first-character digit check runs after the character-set check of the same
                // position, so a name such as "1abc" fails with the leading-number message.
                if (i == 0)
                {
                    if (name[i] >= '0' && name[i] <= '9')
                    {
                        rule = Language.Message.TagFirstNumberCheck;
                        return false;
                    }
                }
            }

            if (name.IndexOf("__") != -1)
            {
                rule = Language.Message.TagTwoUnderlineCheck;
                return false;
            }

            if (name.ToCharArray().Last().Equals('_'))
            {
                rule = Language.Message.TagLastUnderlineCheck;
                return false;
            }

            foreach (var enumType in EnumExtension.GetEnumList<DataType>())
            {
                var keyword = enumType.GetDisplayName();
                if (!string.IsNullOrWhiteSpace(keyword))
                {
                    // The keyword pattern is case-insensitive and anchored at both ends, so a
                    // display name followed only by digits is rejected, while the same name with a
                    // letter after it passes.
                    var pattern_reg2 = "^" + keyword + @"\d+$";
                    if (System.Text.RegularExpressions.Regex.Match(name, pattern_reg2, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                    {
                        rule = Language.Message.TagRegisterCheck;
                        return false;
                    }
                }
            }

            if (TagNameKeyword.Keywords.Contains(name))
            {
                rule = Language.Message.TagProgrammingCheck;
                return false;
            }
            return true;
        }

        /// <summary>
        /// A blank comment is accepted; any other comment must fit within 1000 characters.
        /// </summary>
        private MyResult CheckTagCommentLegal(string newComment)
        {
            var result = new MyResult();
            result.ErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(newComment))
            {
                result.Result = true;
                return result;
            }

            var pattern1 = @"^.{0," + 1000 + "}$";
            var isMatch1 = System.Text.RegularExpressions.Regex.Match(newComment, pattern1, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success;

            if (!isMatch1)
            {
                result.ErrorMessage = string.Format(Language.Message.TagCommentTooLong, 1000);
                result.Result = false;
                return result;
            }
            result.Result = true;
            return result;
        }

        /// <summary>
        /// Turns any text into a legal, unique tag name. Example: "Tag A" becomes "Tag_A". If that
        /// is a duplicate, the counter is appended: "Tag_A0000", then "Tag_A00000001" if still
        /// taken, because the suffix is added to the already extended name.
        /// </summary>
        private string AutoCorrectTagName(Guid guid, string autoSymbol)
        {
            // Every character other than an ASCII letter or digit becomes '_'; runs of '_' are
            // then collapsed to one.
            autoSymbol = System.Text.RegularExpressions.Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            while (autoSymbol.Contains("__"))
            {
                autoSymbol = autoSymbol.Replace("__", "_");
            }
            while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
            {
                autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
            }

            // Truncating to 40 can leave a trailing '_', which the TrimEnd below removes.
            if (autoSymbol.Length > 40)
            {
                autoSymbol = autoSymbol.Substring(0, 40);
            }

            autoSymbol = autoSymbol.TrimEnd('_');

            var i = 0;

            while (!CheckTagNamelegal(guid, autoSymbol).Result)
            {
                var rule = string.Empty;
                // A leading digit or a register-like name is fixed by prefixing '_' without
                // advancing the counter; for example "1abc" becomes "_1abc".
                if (!CheckTagNameRule(autoSymbol, ref rule) && (rule == Language.Message.TagFirstNumberCheck || rule == Language.Message.TagRegisterCheck))
                {
                    autoSymbol = "_" + autoSymbol;
                    continue;
                }

                // Past 36 characters the name is cut to 36 before the 4-digit counter is added, so
                // it stays within 40 characters.
                if (autoSymbol.Length > 36)
                {
                    autoSymbol = autoSymbol.Substring(0, 36) + i.ToString().PadLeft(4, '0');
                }
                else
                {
                    autoSymbol += i.ToString().PadLeft(4, '0');
                }
                i++;
            }

            return autoSymbol;
        }
        #endregion
    }
}
