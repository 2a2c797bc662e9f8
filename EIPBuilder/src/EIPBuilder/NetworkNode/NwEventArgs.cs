using System;

namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 網路設定的變更紀錄
    /// </summary>
    public class NwEventArgs
    {
        /// <summary>
        /// Translation of the summary: a change record for network settings. The members are
        /// deleting a station, network or connection; adding one; changing an IP, a module name, a
        /// network name or a station remark; moving a station; and changing a module's .eds path.
        /// </summary>
        public enum Event
        {
            /// <summary>
            /// 刪除Station
            /// </summary>
            DeletingStation,

            /// <summary>
            /// 刪除Network
            /// </summary>
            DeletingNetwork,

            /// <summary>
            /// 刪除網路連線
            /// </summary>
            DeletingConnection,

            /// <summary>
            /// 增加一個station
            /// </summary>
            AddStation,

            /// <summary>
            /// 增加一個network
            /// </summary>
            AddNetwork,

            /// <summary>
            /// 增加一個網路連線
            /// </summary>
            AddConnection,

            /// <summary>
            /// 更改IP Addr
            /// </summary>
            ModifyIPAddr,

            /// <summary>
            /// 更改模組名稱
            /// </summary>
            ModifyModuleName,

            /// <summary>
            /// 更改網路名稱
            /// </summary>
            ModifyNetworkName,

            /// <summary>
            /// 更改站台註解
            /// </summary>
            ModifyStationRemark,

            /// <summary>
            /// 移動站台
            /// </summary>
            MoveStation,

            /// <summary>
            /// 更改模組的.eds路徑
            /// </summary>
            ChangeDescFilePath
        }

        public NwEventArgs(Event eventType, int nodeId, object obj, object newValue, object oldValue)
        {
            EventType = eventType;
            NodeId = nodeId;
            // Per the summary this is a Node, Network or Connection. NewValue and OldValue carry
            // the changed value where the event has one.
            Object = obj;
            NewValue = newValue;
            OldValue = oldValue;
        }

        public Event EventType { get; set; }

        public int NodeId { get; set; }

        /// <summary>
        /// Node, Network, Connection
        /// </summary>
        public object Object { get; set; }

        public object NewValue { get; set; }

        public object OldValue { get; set; }
    }
}
