/*
 * Models one station: a master node built in the constructor plus a list of networks, each paired
 * with a NetworkOperator in a dictionary keyed by network id. AddNetwork and RemoveNetwork change
 * both collections together. Changes to the network list fire handlers that raise
 * AddedNetworkNotify and RemovedNetworkNotify, and the protected overloads that take those event
 * args add or prune entries in the shared project tree list. Node lookups check the master node
 * first, then each network's node list, and wrap the match in a new operator. Per-protocol
 * counters hand out network display ids, and derived classes supply station adding, tree node
 * adding, download, scan, upload and purchasing lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Network.Rules.DeviceRange;
using Obledex.PLC.ProjectFile.V0003;
using MyResult = Obledex.PLC.Common.Utility.MyResult;
using Log = Obledex.PLC.Common.Logger.Log;
using Level = Obledex.PLC.Common.Logger.Level;
using Obledex.PLC.DescriptionFile.Manager;
using System.Text.RegularExpressions;

namespace Obledex.PLC.Network.Structure
{
    public abstract partial class StationBase : IStationNotify, IHwCommunication, IPurchasingList
    {
        /// <summary>
        /// Project tree entries shared with the caller. This class adds and removes entries,
        /// matching them by StationId, NetworkId and NodeId.
        /// </summary>
        protected readonly BindingList<ProjectTreeCustomNode> _ProjectList;
        /// <summary>
        /// Networks in insertion order. The constructor attaches its add and before-remove
        /// handlers, which turn list changes into station notifications.
        /// </summary>
        protected readonly BindingListEx<Network> _Networks;

        protected readonly Func<Guid, string> _GetStationDirectoryPath;

        /// <summary>
        /// Yes/no prompt callback taking two strings. It is passed to every node and network
        /// operator this class creates.
        /// </summary>
        private readonly Func<string, string, bool> _askYesNoQuestion;

        /// <summary>
        /// Per protocol, the last display index handed to a network. ReferenceInt lets the stored
        /// counter be changed in place.
        /// </summary>
        private readonly Dictionary<ProtocolType, ReferenceInt> _protocolUiDisplayIdMap;
        /// <summary>
        /// Operators keyed by network id. AddNetwork and RemoveNetwork keep this in step with
        /// _Networks. The line and connection lookups search these values, not _Networks.
        /// </summary>
        private Dictionary<Guid, NetworkOperator> _networkOperators;

        public abstract void AddStation(bool isStartUpFromISPSoft);

        protected abstract void AddNode(Guid stationId, Guid networkId, AddedNodeEventArgs args);

        public abstract MyResult Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload);
        public abstract MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter);

        public abstract MyResult Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion);

        public abstract List<PurchasingItem> GetPurchasingList();

        public StationBase(Guid stationId, int masterDeviceId, Func<string, string, bool> askYesNoQuestion, Func<Guid, string> getStationDirectoryPath, BindingList<ProjectTreeCustomNode> projectList, Guid masterNodeIdFromFile)
        {
            // An empty station id means a new station, so a fresh Guid is generated. The master
            // node id on the next lines follows the same rule.
            this.Id = stationId == Guid.Empty ? Guid.NewGuid() : stationId;
            this.StationUiId = null;
            this._protocolUiDisplayIdMap = new Dictionary<ProtocolType, ReferenceInt>();

            _askYesNoQuestion = askYesNoQuestion;
            _GetStationDirectoryPath = getStationDirectoryPath;
            _ProjectList = projectList;

            Guid masterNodeId = masterNodeIdFromFile == Guid.Empty ? Guid.NewGuid() : masterNodeIdFromFile;
            // CreateNodeInfo throws NotImplementedException for device types other than AS, AHAP
            // and IFD, so construction fails for those master devices.
            MasterNode = CreateNodeInfo(masterDeviceId, masterNodeId, askYesNoQuestion, true, RoughProductSeries.Unknown);

            DeviceRangeRuleManager deviceRangeRuleManager = new DeviceRangeRuleManager(this);

            NodeOperator nodeOperator = new NodeOperator(MasterNode, _askYesNoQuestion);
            nodeOperator.ConnectorSetting.SetSourceToCommgrDefault();

            this._Networks = new BindingListEx<Network>();
            this._networkOperators = new Dictionary<Guid, NetworkOperator>();

            // Both notifiers must exist before the list handlers are attached below, because those
            // handlers invoke them.
            AddedNetworkNotify = new MyEventHandler<AddedNetworkEventArgs>();
            RemovedNetworkNotify = new MyEventHandler<RemovedNetworkEventArgs>();
            
            _Networks.ListChanged += _networks_ListChanged;
            _Networks.FireBeforeRemove += _networks_BeforeRemove;
        }

        public Guid Id { set; get; }

        public ulong? StationUiId { get; set; }

        public Guid MasterNodeId
        {
            get { return MasterNode.Id; }
            set { MasterNode.Id = value; }
        }

        public string Name
        {
            get 
            {
                // The result is the localized device label, the station UI id and the main
                // module's product name. A null StationUiId formats as an empty string, leaving
                // two spaces before the parenthesis.
                string name = MasterNode.GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                return string.Format("{0} {1} ({2})", Language.UserInterface.Device, StationUiId, name);
            }
        }

        internal NodeInfoBase MasterNode { get; }
        /// <summary>
        /// The base version does nothing and reports success. Derived stations override it when
        /// they have restrictions to clear.
        /// </summary>
        public virtual bool CleanAllModuleForceOnOffRetriction()
        {
            return true;
        }

        /// <summary>
        /// A null id or an unknown id returns null. The master node is tested first because
        /// AddNetwork also places it in every network's node list. Otherwise the first network
        /// holding the id wins. Each call wraps the node in a new operator.
        /// </summary>
        public NodeOperator GetNodeOperator(Guid? nodeId)
        {
            if (nodeId == null)
            {
                return null;
            }

            if (MasterNode.Id == nodeId)
            {
                return new NodeOperator(MasterNode, _askYesNoQuestion);
            }

            foreach (var network in _Networks)
            {
                var node = network.Nodes.FirstOrDefault(x => x.Id == nodeId);
                if (node != null)
                {
                    return new NodeOperator(node, _askYesNoQuestion);
                }
            }

            return null;
        }

        public MyResult CompileHardwareConfiguration()
        {
            // Only the master node is compiled. Nodes reachable through networks are not visited
            // here.
            return MasterNode.CompileHardwareConfiguration();
        }

        public MyResult CompileDataExchangeTable()
        {
            return MasterNode.CompileDataExchangeTable();
        }

        /// <summary>
        /// Same search as GetNodeOperator, but the found node is cast to NodeInfo_AS. A node of
        /// another type throws InvalidCastException. The AH and IFD variants below follow the same
        /// pattern.
        /// </summary>
        public NodeOperatorAS GetNodeOperatorAS(Guid? nodeId)
        {
            if (nodeId == null)
            {
                return null;
            }

            if (MasterNode.Id == nodeId)
            {
                return new NodeOperatorAS((NodeInfo_AS)MasterNode, _askYesNoQuestion);
            }

            foreach (var network in _Networks)
            {
                var node = network.Nodes.FirstOrDefault(x => x.Id == nodeId);
                if (node != null)
                {
                    return new NodeOperatorAS((NodeInfo_AS)node, _askYesNoQuestion);
                }
            }

            return null;
        }

        public NodeOperatorAH GetNodeOperatorAH(Guid? nodeId)
        {
            if (nodeId == null)
            {
                return null;
            }

            if (MasterNode.Id == nodeId)
            {
                return new NodeOperatorAH((NodeInfo_AH)MasterNode, _askYesNoQuestion);
            }

            foreach (var network in _Networks)
            {
                var node = network.Nodes.FirstOrDefault(x => x.Id == nodeId);
                if (node != null)
                {
                    return new NodeOperatorAH((NodeInfo_AH)node, _askYesNoQuestion);
                }
            }

            return null;
        }

        public NodeOperatorIFD GetNodeOperatorIFD(Guid? nodeId)
        {
            if (nodeId == null)
            {
                return null;
            }

            if (MasterNode.Id == nodeId)
            {
                return new NodeOperatorIFD((NodeInfo_IFD)MasterNode, _askYesNoQuestion);
            }

            foreach (var network in _Networks)
            {
                var node = network.Nodes.FirstOrDefault(x => x.Id == nodeId);
                if (node != null)
                {
                    return new NodeOperatorIFD((NodeInfo_IFD)node, _askYesNoQuestion);
                }
            }

            return null;
        }

        public List<Guid> GetAllNodeId()
        {
            // The master id comes first. Duplicates are not removed, so the master node, which
            // AddNetwork adds to each network's node list, can appear again once per network.
            var idList = new List<Guid>() { MasterNode.Id };
            foreach (var network in _Networks)
            {
                foreach (var nodeInfo in network.Nodes)
                {
                    idList.Add(nodeInfo.Id);
                }
            }

            return idList;
        }

        public void AddNetwork(Guid displayModuleId, ProtocolType type)
        {
            // The collision check guards the generated id against an existing network before
            // anything is registered.
            var nextNetworkId = Guid.NewGuid();
            if (this._Networks.Any(n => n.Id == nextNetworkId))
            {
                throw new InvalidOperationException(String.Format("Network ID {0} already exists", nextNetworkId));
            }

            int uiId;
            ReferenceInt uiIdRef;
            // The first network of a protocol gets display index 0 and creates the counter. Later
            // networks of that protocol take the value returned by SafeIncrement on the shared
            // counter, so indexes are per protocol, not per station.
            if (!_protocolUiDisplayIdMap.TryGetValue(type, out uiIdRef))
            {
                uiId = 0;
                uiIdRef = new ReferenceInt(uiId);
                _protocolUiDisplayIdMap.Add(type, uiIdRef);
            }
            else
            {
                uiId = uiIdRef.SafeIncrement();
            }
            
            var network = new Network(displayModuleId, nextNetworkId, uiId, type);
            var networkOperator = new NetworkOperator( network, _askYesNoQuestion);
            // Every network starts with the master node in its node list.
            network.Nodes.Add(MasterNode);

            // The operator is registered before the list Add. Add raises ListChanged and then
            // AddedNetworkNotify, and a subscriber such as the protected AddNetwork immediately
            // looks the operator up by network id.
            _networkOperators[nextNetworkId] = networkOperator;
            this._Networks.Add(network);
        }

        public void RemoveNetwork(Guid networkId)
        {
            // An unknown id is ignored.
            var network = this._Networks.FirstOrDefault(n => n.Id == networkId);
            if (network == null)
            {
                return;
            }

            // The list removal runs the before-remove handler, which raises RemovedNetworkNotify.
            // The operator is dropped only afterwards, so it can still be found during that
            // notification.
            this._Networks.Remove(network);
            _networkOperators.Remove(network.Id);
        }

        public void Clear()
        {
            // GetAllNetworkId returns a copied list, so removing networks inside this loop does
            // not change the sequence being enumerated.
            foreach (Guid networkId in GetAllNetworkId())
            {
                RemoveNetwork(networkId);
            }
        }

        public IEnumerable<Guid> GetAllNetworkId()
        {
            return this._Networks.Select(n => n.Id).ToList();
        }

        public BuildingBlock GetBuildingBlockByModuleBase(ModuleBase moduleBase)
        {
            // The master node is searched first, then every node of every network. The first
            // non-null block is returned, or null if nothing matches.
            BuildingBlock moduleBlock = this.MasterNode.GetBuildingBlockByModuleBase(moduleBase);
            if (moduleBlock != null)
            {
                return moduleBlock;
            }

            BuildingBlock nodeBlock = new BuildingBlock();
            foreach (var network in _Networks)
            {
                foreach (var nodeInfo in network.Nodes)
                {
                    moduleBlock = nodeInfo.GetBuildingBlockByModuleBase(moduleBase);
                    if (moduleBlock != null)
                    {
                        return moduleBlock;
                    }
                }
            }

            return null;
        }

        #region Network

        public NetworkOperator GetNetworkOperator(Guid networkId)
        {
            // Returns null when no network with this id was added or it has been removed.
            if (!this._networkOperators.TryGetValue(networkId, out NetworkOperator networkOperator))
            {
                return null;
            }

            return networkOperator;
        }

        #endregion

        public string GetStationDirectoryPath()
        {
            // Delegates to the path callback supplied at construction, using this station's Id.
            return _GetStationDirectoryPath(Id);
        }

        #region Line

        public Guid GetLineId(BuildingBlock buildingBlock)
        {
            // The first operator giving a non-empty line id wins. Dictionary enumeration order is
            // unspecified, so if several networks could match, which one answers is not defined.
            // Guid.Empty means no match.
            foreach(var networkOperator in this._networkOperators.Values)
            {
                var lineId = networkOperator.Line.GetLineId(buildingBlock);
                if (lineId != Guid.Empty)
                {
                    return lineId;
                }
            }

            return Guid.Empty;
        }

        public IEnumerable<BuildingBlock> GetConnectPortList(Guid lineId)
        {
            foreach (var networkOperator in this._networkOperators.Values)
            {
                // The first non-empty port list is returned. When no operator knows the line, a
                // new empty list is returned rather than null.
                var module1 = networkOperator.Connection.GetConnectPortList(lineId);
                if (module1.Count > 0)
                {
                    return module1;
                }
            }

            return new List<BuildingBlock>(0);
        }

        public LineInfo GetLineInfo(Guid lineId)
        {
            foreach (var networkOperator in this._networkOperators.Values)
            {
                // Returns null when no network's line data contains the id.
                var lineInfo = networkOperator.Line.GetLineInfo(lineId);
                if(lineInfo != null)
                {
                    return lineInfo;
                }
            }

            return null;
        }

        #endregion

        //auto network
        public void CalibrateAutoNetworkUiDisplayId()
        {
            // Rebuilds the display counters from the networks now present, for example after
            // loading. Each protocol's counter becomes the highest UiId among its networks. For
            // example, UiIds 0 and 2 leave a counter of 2, so the next AddNetwork increments from
            // 2. A protocol with no remaining network loses its counter and restarts at 0.
            this._protocolUiDisplayIdMap.Clear();

            foreach(var network in this._Networks)
            {
                var type = network.Protocol;
                var index = network.UiId;

                if(!_protocolUiDisplayIdMap.TryGetValue(type, out ReferenceInt uiIdRef))
                {
                    uiIdRef = new ReferenceInt(index);
                    _protocolUiDisplayIdMap.Add(type, uiIdRef);
                }
                else
                {
                    uiIdRef.Value = Math.Max(index, uiIdRef.Value);
                }
            }
        }

        #region Helper

        internal static NodeInfoBase CreateNodeInfo(int deviceId, Guid newNodeId, Func<string, string, bool> askYesNoQuestion, bool isMasterNode = false, RoughProductSeries hostDevice = RoughProductSeries.Unknown)
        {
            // The device type read through DiaReader for the id selects the node class. The Guid,
            // device id, prompt callback and host series are passed to that constructor.
            var deviceType = DiaReader.GetDeviceType(deviceId);
            switch (deviceType)
            {
                case DeviceType.AS:
                    return new NodeInfo_AS(newNodeId, deviceId, askYesNoQuestion, true, hostDevice);
                case DeviceType.AHAP:
                    return new NodeInfo_AH(newNodeId, deviceId, askYesNoQuestion, true, hostDevice);
                case DeviceType.IFD:
                    return new NodeInfo_IFD(newNodeId, deviceId, askYesNoQuestion, true, hostDevice);
                default:
                    throw new NotImplementedException();
            }
        }

        private void _networks_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only ItemAdded is handled. The new network is read at NewIndex, and its id, UiId and
            // display module go into AddedNetworkNotify. Other list changes raise nothing here.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                var list = sender as BindingListEx<Network>;
                var network = list[e.NewIndex];
                AddedNetworkNotify.Invoke(new AddedNetworkEventArgs { NetworkId = network.Id, NetworkUiId = network.UiId, DisplayModuleId = network.DisplayModuleId });
            }
        }

        private void _networks_BeforeRemove(Network network)
        {
            // Raised before the item leaves the list, so subscribers still see the network in the
            // station.
            RemovedNetworkNotify.Invoke(new RemovedNetworkEventArgs { NetworkId = network.Id });
        }

        protected ModuleBase GetModuleBase(Guid nodeId, Guid rackId, Guid moduleId)
        {
            // The node must exist. For an unknown id GetNodeOperator returns null, and this call
            // then throws NullReferenceException.
            return this.GetNodeOperator(nodeId).GetModuleBase(rackId, moduleId);
        }

        protected void AddNetwork(Guid stationId, AddedNetworkEventArgs args)
        {
            // Requires the network's operator to be registered and the station's ROOT tree node to
            // exist. Otherwise the lookups below yield null and the following member accesses
            // throw.
            var networkOperator = this.GetNetworkOperator(args.NetworkId);

            var stationRootNode = _ProjectList.FirstOrDefault(x => x.StationId == stationId && x.Type == ProjectTreeNodeType.ROOT);
            
            var protocol = networkOperator.Network.Protocol;
            // The network tree label is the protocol display name and the network UI id joined by
            // an underscore.
            var uiNodeText = $"{protocol.GetDisplayName()}_{networkOperator.Network.NetworkUiId}";
            var masterNodeId = this.MasterNodeId;

            var networkRootNode_2 = new ProjectTreeCustomNode(stationRootNode.ID, uiNodeText, ProjectTreeNodeType.NETWORK, stationId, args.NetworkId, args.NetworkUiId, masterNodeId, Guid.Empty, args.DisplayModuleId);
            // The network node is added before its children, because each child is built with the
            // network node's ID as its parent.
            _ProjectList.Add(networkRootNode_2);

            AddedMasterNode(networkRootNode_2);
            AddedSlaveDeviceNode(networkRootNode_2);

            // Reuses the captured uiNodeText. The master label is the product type, an underscore,
            // the master node Guid, then the node name in parentheses.
            void AddedMasterNode(ProjectTreeCustomNode networkRootNode)
            {
                var masterNodeOperator = this.GetNodeOperator(masterNodeId);

                var masterNodeName = masterNodeOperator.Node.NodeName;
                var _masterNodeProductType = masterNodeOperator.Node.NodeProductType;
                
                uiNodeText = $"{_masterNodeProductType}_{masterNodeId}({masterNodeName})";
                var masterNodeCustmoNode = new ProjectTreeCustomNode(networkRootNode.ID, uiNodeText, ProjectTreeNodeType.MASTERDEVICE, stationId, args.NetworkId, args.NetworkUiId, masterNodeId, Guid.Empty, args.DisplayModuleId);
                _ProjectList.Add(masterNodeCustmoNode);
            }

            // The slave folder has empty node and display module ids. RemoveNode never matches it,
            // and only RemoveNetwork clears it, through its NetworkId.
            void AddedSlaveDeviceNode(ProjectTreeCustomNode networkRootNode)
            {
                uiNodeText = Language.UserInterface.SlaveDevice;
                var slaveDeviceCustomNode = new ProjectTreeCustomNode(networkRootNode.ID, uiNodeText, ProjectTreeNodeType.SLAVEDEVICE, stationId, args.NetworkId, args.NetworkUiId, Guid.Empty, Guid.Empty, Guid.Empty);
                _ProjectList.Add(slaveDeviceCustomNode);
            }

            // Node events are subscribed before the replay, so nodes added later also get tree
            // entries. The returned delegate is the subscribed one, and it is reused to create
            // entries for nodes already in the network.
            Action<AddedNodeEventArgs> addedNodeAction = SubscribeNodeEvent(networkOperator, stationId, args.NetworkId);
            // The list can include the master node, so the loop skips it with IsMasterNode. The
            // master already has its own tree entry.
            var nodeIdList_Exclude_MasterNodeId = networkOperator.Node.GetAllNodeId();
            foreach(var nodeId in nodeIdList_Exclude_MasterNodeId)
            {
                if(networkOperator.Node.IsMasterNode(nodeId))
                {
                    continue;
                }

                addedNodeAction(new AddedNodeEventArgs { NodeId = nodeId });
            }
        }

        protected void RemoveNetwork(Guid stationId, RemovedNetworkEventArgs args)
        {
            // Removes every tree entry for this station and network: the network node, the master
            // entry, the slave folder and node entries. ToList snapshots the matches before the
            // list is changed.
            foreach (var item in _ProjectList.Where(x => x.StationId == stationId && x.NetworkId == args.NetworkId).ToList())
            {
                _ProjectList.Remove(item);
            }
        }

        private Action<AddedNodeEventArgs> SubscribeNodeEvent(NetworkOperator networkOperator, Guid stationId, Guid networkId)
        {
            // The add and remove handlers are registered with this station as the subscriber.
            var notify = networkOperator.Network.NetworkNotify;

            Action<AddedNodeEventArgs> addedNodeAction = (n) => AddNode(stationId, networkId, n);

            notify.AddedNodeNotify.Subscribe(this, addedNodeAction);
            notify.RemovedNodeNotify.Subscribe(this, (n) => RemoveNode(stationId, networkId, n));

            return addedNodeAction;
        }


        private void RemoveNode(Guid stationId, Guid networkId, RemovedNodeEventArgs args)
        {
            // Removes only entries matching station, network and node. The slave folder, whose
            // NodeId is empty, is never matched for a real node id.
            foreach (var item in _ProjectList.Where(x => x.StationId == stationId && x.NetworkId == networkId && x.NodeId == args.NodeId).ToList())
            {
                _ProjectList.Remove(item);
            }
        }

        protected static bool IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(ModuleBase moduleBase, string firmwareDdfVersion)
        {


            // IsMatch is unanchored, so each string only needs to contain the two-digit pattern
            // somewhere. The first five characters are then compared, which is the first two
            // fields when the string starts with the pattern. For example, 01.02.03 and 01.02.10
            // give 01.02 on both sides, so the result is true. A null version makes Regex.IsMatch
            // throw ArgumentNullException.
            var currentDdfVersion = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
            var regex = new Regex("[0-9]{2}\\.[0-9]{2}\\.[0-9]{2}");
            if (!regex.IsMatch(currentDdfVersion) || !regex.IsMatch(firmwareDdfVersion))
            {
                return false;
            }

            return currentDdfVersion.Substring(0, 5) == firmwareDdfVersion.Substring(0, 5);
        }

        protected static bool IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            // After the same format check, the whole strings are compared with string.Compare. For
            // equal-width zero-padded fields this orders like the numbers. For example, 01.10.00
            // against 01.09.05 compares greater or equal, so the result is true.
            var regex = new Regex("[0-9]{2}\\.[0-9]{2}\\.[0-9]{2}");
            if (!regex.IsMatch(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion) || !regex.IsMatch(firmwareDdfVersion))
            {
                return false;
            }

            return string.Compare(firmwareDdfVersion, moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion) >= 0;
        }

        /// <summary>
        /// 單獨call _CompareAndUpdateModuleFirmwareToDdf時，可call此顯示在Log中
        /// </summary>
        protected static void SetModuleFiwmareText(ModuleBase moduleBase, string firmwareVersion)
        {
            // Formats the localized real-version message and logs it at Verbose with the product
            // name as prefix. It then stores the message as the module's product comment,
            // replacing any earlier comment.
            var moduleComment = string.Format(Language.Message.RealVersion_Format, firmwareVersion);
            Log.Write(Level.Verbose, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + ": " + moduleComment);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = moduleComment;
        }

        /// <summary>
        /// 單獨call _CompareAndUpdateModuleFirmwareToDdf時，可call此顯示在Log中
        /// </summary>
        protected static void SetModuleDdfVersionWarningText(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            // Same flow with the older-firmware warning message. Calling it after
            // SetModuleFiwmareText replaces that comment.
            var moduleComment = string.Format(Language.Message.LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion, firmwareDdfVersion);
            Log.Write(Level.Verbose, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + ": " + moduleComment);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = moduleComment;
        }
        #endregion

        #region Implement TagName

        /// <summary>
        /// Base tag handling is a no-op. SaveTag and LoadTag report success, and CheckNeedToSaveTag
        /// reports nothing to save, until a derived station overrides them.
        /// </summary>
        public virtual bool SaveTag(string path)
        {
            return true;
        }
        public virtual bool LoadTag(List<TagInfo> tagInfoList)
        {
            return true;
        }
        public virtual bool CheckNeedToSaveTag(string path)
        {
            return false;
        }
        #endregion
    }
}
