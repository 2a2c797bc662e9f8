/*
 * Builds the project-tree entries for a station whose master node is handled by an IFD node
 * operator, and passes its download, upload and scan requests to that operator's hardware
 * communication object. AddStation adds a station node and a LocalModules child to the shared
 * project list, then AddNode subscribes to rack additions on the master node and replays the racks
 * that already exist. Each rack becomes a VirtualRack folder under LocalModules, and the first
 * rack handled also adds the main module under a VirtualRack entry. GetPurchasingList gathers one
 * purchasing item per module on the master node.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Language;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Obledex.PLC.Network.Structure
{
    public class Station_IFD : StationBase
    {
        /// <summary>
        /// Passes every argument to StationBase unchanged; this class keeps no state of its own
        /// beyond the base.
        /// </summary>
        public Station_IFD(Guid stationId, int masterDeviceId, Func<string, string, bool> askYesNoQuestion, Func<Guid, string> getStationDirectoryPath, BindingList<ProjectTreeCustomNode> projectList, Guid masterNodeIdFromFile) : base(stationId, masterDeviceId, askYesNoQuestion, getStationDirectoryPath, projectList, masterNodeIdFromFile)
        {
        }
        public override void AddStation(bool isStartUpFromISPSoft)
        {
            var name = this.Name;
            var masterNodeId = this.MasterNodeId;
            // Parent ID -1 puts the station node at the top of the tree; the LocalModules node
            // below is tied to the master node through nodeId.
            var treeCustomNode1 = new ProjectTreeCustomNode(-1, name, ProjectTreeNodeType.Station, this.Id);
            _ProjectList.Add(treeCustomNode1);
            var node2 = new ProjectTreeCustomNode(treeCustomNode1.ID, UserInterface.LocalModules, ProjectTreeNodeType.LocalModules, this.Id, nodeId: masterNodeId);
            _ProjectList.Add(node2);
            // Must come after both Adds, because replaying existing racks calls
            // AddVirtualRackFolder, which looks up the LocalModules node with FirstOrDefault and
            // needs it to be present. Guid.Empty is the network ID that the rack and main-module
            // lookups then match on.
            this.AddNode(this.Id, Guid.Empty, new AddedNodeEventArgs() { NodeId = masterNodeId });
        }

        public override List<PurchasingItem> GetPurchasingList()
        {
            var itemList = new List<PurchasingItem>();
            // One entry per module of the master node; each item takes its name from ProductInfo,
            // its description from the DDF product information and its purchase list from the DDF
            // user definitions.
            var moduleBaseList = this.MasterNode.GetAllModuleInfoList().Select<ModuleInfo, ModuleBase>(x => x.Modulebase);

            foreach (var moduleBase in moduleBaseList)
                AddPurchasingItem(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name, moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdDescrName, moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PurchaseList);

            // Local function that appends to the captured itemList, so items keep module order.
            void AddPurchasingItem(string name, string description, Common.Interface.DescriptionFile.IPurchaseList purchaseList)
            {
                var item = new PurchasingItem()
                {
                    Name = name,
                    Description = description,
                    PurchaseList = purchaseList
                };
                itemList.Add(item);
            }
            return itemList;
        }

        protected override void AddNode(Guid stationId, Guid networkId, AddedNodeEventArgs addNodeArgs)
        {
            // The action is subscribed first and then run for each rack ID already on the node, so
            // present and later racks take the same path and share one main-module flag.
            Action<AddedRackEventArgs> action = this.SubscribeRackEvent(stationId, networkId, addNodeArgs.NodeId);
            var allRackIdList = this.GetNodeOperator(addNodeArgs.NodeId).GetAllRackId();
            foreach (var rackId in allRackIdList)
            {
                action(new AddedRackEventArgs()
                {
                    RackId = rackId
                });
            }
        }

        private Action<AddedRackEventArgs> SubscribeRackEvent(Guid stationId, Guid networkId, Guid nodeId)
        {
            var iNodeInfoNotify = this.GetNodeOperator(nodeId).Node.NodeInfoNotify;
            if (!(networkId == Guid.Empty))
            {
                _ = this.GetNetworkOperator(networkId).Network.NetworkUiId;
            }
            
            // The same action is both subscribed for racks added later and returned so AddNode can
            // replay it for racks that already exist; each call adds one rack folder, and the
            // first call also adds the main-module entry.
            var isMainModuleAdded = false;
            Action<AddedRackEventArgs> action =(AddedRackEventArgs addedRackArgs) =>
                {
                    this.AddVirtualRackFolder(stationId, networkId, nodeId, addedRackArgs.RackId);
                    if (!isMainModuleAdded)
                    {
                        this.AddMainModule(stationId, nodeId);
                        isMainModuleAdded = true;
                    }
                };

            iNodeInfoNotify.AddedRackNotify.Subscribe(this, action);

            
            return action;
        }

        /// <summary>
        /// Adds a VirtualRack folder under the LocalModules node with matching station, network and
        /// node IDs, named by the node operator's GetNodeName for the rack; that LocalModules node
        /// must already be in the list.
        /// </summary>
        private void AddVirtualRackFolder(
          Guid stationId,
          Guid networkId,
          Guid nodeId,
          Guid rackId)
        {
            var treeCustomNode = _ProjectList.FirstOrDefault<ProjectTreeCustomNode>(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == nodeId &&  x.Type == ProjectTreeNodeType.LocalModules);
            var newName = this.GetNodeOperator(nodeId).GetNodeName(rackId);
            var treeCustomNode2 = new ProjectTreeCustomNode(treeCustomNode.ID, newName, ProjectTreeNodeType.VirtualRack, stationId, networkId, nodeId: nodeId, rackId: rackId);
            _ProjectList.Add(treeCustomNode2);
        }

        private void AddMainModule(Guid stationId, Guid nodeId)
        {
            // The main module is always given the rack ID at rack index 0, not the ID of the rack
            // whose notification triggered the call.
            var nodeOperatorIfd1 = this.GetNodeOperatorIFD(nodeId);
            var moduleBase = nodeOperatorIfd1.GetMainModuleBase();
            var rackIdByRackIndex = nodeOperatorIfd1.GetRackIdByRackIndex(0);
            var nodeDisplayText = this.GenerateModuleDisplayTextInTreeList(moduleBase);
            var projectTreeNodeType = ProjectTreeNodeType.VirtualRack;
            // Picks the first VirtualRack entry for this station and node with an empty network
            // ID. Because the action adds a rack folder before the main module, a folder exists by
            // then; with racks R0 and R1 replayed, the module lands under the R0 folder.
            var treeCustomNode = _ProjectList.FirstOrDefault<ProjectTreeCustomNode>(x =>
            {
                if (x.StationId != stationId)
                    return false;
                if (x.NetworkId != Guid.Empty || x.NodeId != nodeId)
                    return false;
                return x.Type == projectTreeNodeType;
            });
            var treeCustomNode2 = new ProjectTreeCustomNode(treeCustomNode.ID, nodeDisplayText, ProjectTreeNodeType.Module, stationId, nodeId: nodeId, rackId: rackIdByRackIndex, moduleId: moduleBase.Id);
            _ProjectList.Add(treeCustomNode2);
        }
        private string GenerateModuleDisplayTextInTreeList(ModuleBase moduleBase)
        {
            var hardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
            var moduleTypeName = hardwareConfiguration.ProductInfo.GetModuleTypeName();
            var name = hardwareConfiguration.ProductInfo.Name;
            // With a module type name T and product name P the text is "T (P)".
            return moduleTypeName + " (" + name + ")";
        }

        public override MyResult Download(
          Action<int> progressNotify,
          object downloadData,
          ReferenceBool isTaskCanceled,
          bool compareFirmwareAndDdfVersion,
          bool isNeedPreDownload,
          bool isNeedPostDownload)
        {
            var slaveId = this.GetNodeOperatorIFD(MasterNodeId).ConnectorSetting.SlaveID;
            // Download passes all arguments unchanged to the master node's IFD hardware
            // communication and returns its result.
            return this.GetNodeOperatorIFD(MasterNodeId).GetHwCommunication().Download(progressNotify, downloadData, isTaskCanceled, compareFirmwareAndDdfVersion, isNeedPreDownload, isNeedPostDownload);
        }

        public override MyResult Upload(
          Action<int> progressNotify,
          out Func<bool> implementResult,
          ReferenceBool isTaskCanceled,
          bool compareControllerFwAndDdfVersion)
        {
            implementResult = null;
            var slaveId = this.GetNodeOperatorIFD(MasterNodeId).ConnectorSetting.SlaveID;
            // implementResult ends up as whatever the hardware communication's Upload assigns to
            // its out argument.
            return this.GetNodeOperatorIFD(MasterNodeId).GetHwCommunication().Upload(progressNotify, out implementResult, isTaskCanceled, compareControllerFwAndDdfVersion);
        }

        /// <summary>
        /// The IFD node operator does not scan: this throws NotSupportedException, as its Scan does.
        /// </summary>
        public override MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            return this.GetNodeOperatorIFD(MasterNodeId).GetHwCommunication().Scan(progressNotify, out implementResult, isTaskCanceled, compareControllerFwAndDdfVersion, setDefaultParameter);
        }


    }
}
