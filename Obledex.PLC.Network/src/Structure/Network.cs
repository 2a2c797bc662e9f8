/*
 * Holds one communication network: its protocol, ids, line colours, device connections, a node
 * position keeper and a BindingListEx of nodes. The constructor subscribes to that list. Each
 * added node then raises AddedNodeNotify with the node's Id. Each removal raises RemovedNodeNotify
 * from the list's pre-removal hook. Nodes is internal and get-only, so these two notifiers are the
 * public view of node changes.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// 通訊網路
    /// </summary>
    public sealed class Network : INetworkNotify
    {
        public Network(Guid displayModuleId, Guid id, int uiId, ProtocolType protocolType)
        {
            DisplayModuleId = displayModuleId;
            Id = id;
            UiId = uiId;
            Protocol = protocolType;
            Nodes = new BindingListEx<NodeInfoBase>();
            Lines = new List<LineInfo>();
            Connections = new List<ConnectionInfo>();
            UiPositionKeeper = new NodePositionKeeper();
            AddedNodeNotify = new MyEventHandler<AddedNodeEventArgs>();
            RemovedNodeNotify = new MyEventHandler<RemovedNodeEventArgs>();

            // The handlers are attached once, right after Nodes is created. Because the list is
            // never replaced, every later addition or removal goes through them.
            this.Nodes.ListChanged += Nodes_ListChanged;
            this.Nodes.FireBeforeRemove += Nodes_BeforeRemove;
        }

        /// <summary>
        /// 當有節點被增加進來時觸發的訊號
        /// </summary>
        public MyEventHandler<AddedNodeEventArgs> AddedNodeNotify { get; }

        /// <summary>
        /// 當有節點被移除時觸發的訊號
        /// </summary>
        public MyEventHandler<RemovedNodeEventArgs> RemovedNodeNotify { get; }

        /// <summary>
        /// 通訊網路ID
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// 網路列表紀錄UI編號
        /// </summary>
        public int UiId { get; }

        /// <summary>
        /// 協定
        /// </summary>
        public ProtocolType Protocol { get; }

        /// <summary>
        /// 連線顏色
        /// </summary>
        public List<LineInfo> Lines { get; }

        /// <summary>
        /// 設備連線
        /// </summary>
        public List<ConnectionInfo> Connections { get; }

        public Guid DisplayModuleId { get; }

        /// <summary>
        /// 座標紀錄器
        /// </summary>
        public NodePositionKeeper UiPositionKeeper { get; }

        /// <summary>
        /// 設備清單
        /// </summary>
        internal BindingListEx<NodeInfoBase> Nodes { get; }

        public void ClearNetwork()
        {
            Connections.Clear();
            Lines.Clear();
            // A BindingList Clear reports a Reset change. Nodes_ListChanged ignores that, so
            // clearing raises no AddedNodeNotify.
            Nodes.Clear();

            var tempNodes = Nodes.Where(x=>!x.IsMaster).ToList();
            foreach(var item in tempNodes)
            {
                Nodes.Remove(item);
            }

        }

        private void Nodes_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only ItemAdded is handled here; removals are reported through FireBeforeRemove
            // instead. Reset and ItemChanged changes pass silently.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // e.NewIndex is the inserted item's position in the list that raised the event.
                // The cast relies on the sender being Nodes, the only list this handler is
                // attached to.
                var node = (sender as BindingListEx<NodeInfoBase>)[e.NewIndex];
                this.AddedNodeNotify.Invoke(new AddedNodeEventArgs()
                {
                    NodeId = node.Id
                });
            }
        }

        private void Nodes_BeforeRemove(NodeInfoBase nodeInfo)
        {
            // Removal is reported from the pre-removal hook, which receives the node itself. A
            // ListChanged ItemDeleted arrives after the item has left the list, so the node could
            // no longer be read at its index.
            this.RemovedNodeNotify.Invoke(new RemovedNodeEventArgs()
            {
                NodeId = nodeInfo.Id
            });
        }
    }
}
