/*
 * Holds the shared core of a node: identity, master flag, host device, online state, connector
 * settings, the copy-and-cut source, rack change notifications and callbacks for tag handling,
 * while subclasses supply the rack list. The public constructor builds a new node from a device
 * id, the copy constructor gives an independent copy with a new Id and fresh event handlers, and
 * the parameterless one sets nothing. Name and Type are worked out on each read from the main
 * module in the current rack list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Communication.Protocol;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter;
using Obledex.PLC.Network.Rules.DeviceRange;
using Obledex.PLC.Network.Structure.Connector;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.DescriptionFile.Manager;
using MoreLinq;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.Network.Structure
{
    internal abstract partial class NodeInfoBase : NodeInfoShell, INodeInfoNotify, INodeInfo
    {
        /// <summary>
        /// Static, so one cache is shared by every node instance in the process.
        /// </summary>
        protected readonly static Dictionary<int, IEnumerable<IInstallRestrictions>> _InstallRestrictionsCache = new Dictionary<int, IEnumerable<IInstallRestrictions>>();
        protected readonly Func<string, string, bool> _AskYesNoQuestion;
        /// <summary>
        /// Sync-id counter for this node's modules; CalibrateAutoId resets it and CopyRackInfoList
        /// passes it to cloned racks.
        /// </summary>
        protected readonly ReferenceInt _AutoSyncId;

        #region Constructor
        public NodeInfoBase(Guid selfId, int deviceId, Func<string, string, bool> askYesNoQuestion, bool isMasterNode, RoughProductSeries hostDevice)
        {
            Id = selfId;
            IsMaster = isMasterNode;
            HostDevice = hostDevice;
            _AskYesNoQuestion = askYesNoQuestion;
            Remark = string.Empty;
            IsOnlineMode = false;
            // Whether the node needs a rack is fixed here from deviceId; the property has no
            // setter.
            IsNeedRack = DiaReader.NeedRack(deviceId);
            _AutoSyncId = new ReferenceInt();
            ConnectorSetting = new ConnectorSetting();
            CopyCutSource = new CopyCutSource();
            AddedRackNotify = new MyEventHandler<AddedRackEventArgs>();
            SwappedRackNotify = new MyEventHandler<SwappedRackEventArgs>();
            InsertedRackNotify = new MyEventHandler<InsertedRackEventArgs>();
            ReplacedRackNotify = new MyEventHandler<ReplacedRackEventArgs>();
            RemovedRackNotify = new MyEventHandler<RemovedRackEventArgs>();
            RedrawRackNotify = new MyEventHandler<RedrawRackEventArgs>();
            RedundantModeNotify = new MyEventHandler<RedundantModeEventArgs>();
        }

        /// <summary>
        /// Sets nothing: CopyCutSource, ConnectorSetting, _AutoSyncId and the event handlers start
        /// as null.
        /// </summary>
        protected NodeInfoBase()
        {
            
        }
        
        protected NodeInfoBase(NodeInfoBase nodeInfo)
        {
            // The copy gets a new Id and starts offline, with its own counter holding the source's
            // current value, an empty CopyCutSource, a deep copy of the connector settings and new
            // event handlers, so subscribers of the source are not carried over.
            Id = Guid.NewGuid();
            IsMaster = nodeInfo.IsMaster;
            HostDevice = nodeInfo.HostDevice;
            IsNeedRack = nodeInfo.IsNeedRack;
            Remark = nodeInfo.Remark;
            IsOnlineMode = false;
            _AutoSyncId = new ReferenceInt();
            _AutoSyncId.Value = nodeInfo._AutoSyncId.Value;
            CopyCutSource = new CopyCutSource();
            ConnectorSetting = nodeInfo.ConnectorSetting.DeepClone();
            AddedRackNotify = new MyEventHandler<AddedRackEventArgs>();
            SwappedRackNotify = new MyEventHandler<SwappedRackEventArgs>();
            InsertedRackNotify = new MyEventHandler<InsertedRackEventArgs>();
            RemovedRackNotify = new MyEventHandler<RemovedRackEventArgs>();
            RedrawRackNotify = new MyEventHandler<RedrawRackEventArgs>();
            ReplacedRackNotify = new MyEventHandler<ReplacedRackEventArgs>();
            RedundantModeNotify = new MyEventHandler<RedundantModeEventArgs>();
        }
        #endregion

        #region Property
        public Guid Id { get; internal set; }

        public bool IsMaster { get; internal set; }

        public bool IsOnlineMode { get; protected set; }

        public bool IsNeedRack { get; }

        public RoughProductSeries HostDevice { get; set; }

        public ConnectorSetting ConnectorSetting { get; }

        public CopyCutSource CopyCutSource { get; protected set; }

        /// <summary>
        /// Taken from the main module on each read: its ProductInfo name, else its EtherNetIp name,
        /// and NotSupportedException when it has neither; "Empty" when the node has no main module.
        /// </summary>
        public string Name
        {
            get
            {
                var mainModule = GetMainModuleBase();
                if (mainModule != null)
                {
                    if (mainModule.FieldBus.HardwareConfiguration.NotNull())
                    {
                        return mainModule.FieldBus.HardwareConfiguration.ProductInfo.Name;
                    }
                    else if(mainModule.FieldBus.EtherNetIp.NotNull())
                    {
                        return mainModule.FieldBus.EtherNetIp.Name;
                    }
                    throw new NotSupportedException();
                }
                return "Empty";
            }
        }

        /// <summary>
        /// The ModuleType of the first main module found in rack order, as text, or "Empty" when
        /// there is none.
        /// </summary>
        public string Type
        {
            get
            {
                var rackInfoList = GetRackInfoList();
                foreach (var rackInfo in rackInfoList)
                {
                    var mainModuleInfo = rackInfo.GetModuleInfoList().FirstOrDefault(x => x.IsMainModule);
                    if (mainModuleInfo.NotNull())
                    {
                        return mainModuleInfo.ModuleType.ToString();
                    }
                }
                return "Empty";
            }
        }

        public string Remark { get; set; }

        public MyEventHandler<AddedRackEventArgs> AddedRackNotify { get; set; }

        public MyEventHandler<SwappedRackEventArgs> SwappedRackNotify { get; set; }

        public MyEventHandler<InsertedRackEventArgs> InsertedRackNotify { get; set; }

        public MyEventHandler<ReplacedRackEventArgs> ReplacedRackNotify { get; set; }

        public MyEventHandler<RemovedRackEventArgs> RemovedRackNotify { get; set; }

        public MyEventHandler<RedrawRackEventArgs> RedrawRackNotify { get; set; }

        public MyEventHandler<RedundantModeEventArgs> RedundantModeNotify { get; set; }

        /// <summary>
        /// No constructor here sets the tag callbacks below, so they stay null until assigned from
        /// outside.
        /// </summary>
        public Func<Guid, string, MyResult> CheckTagNamelegal { get; set; }

        public Func<string, MyResult> CheckTagCommentLegal { get; set; }
        
        public Func<byte[]> GetAllNodeRecentTagRawData { get; set; }

        public Func<bool> IsAllNodeTagEmpty { get; set; }

        public Func<byte[], MyResult> ImplementAllNodeUploadTagInfo { get; set; }
        
        public Func<Guid, string, string> AutoCorrectTagName { get; set; }

        protected string UniqueName => "NodeInfoBase";

        /// <summary>
        /// Null until SetDeviceRangeRule is called; the device-range members either check for that
        /// or require a rule.
        /// </summary>
        protected IDeviceRangeBehavior? _DeviceRangeRule { get; set; }
        #endregion
    }
}
