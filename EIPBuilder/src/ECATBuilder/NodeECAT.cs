/*
 * Holds the settings of an ECAT node: a cycle time, an optional node id and a list of monitored
 * objects, each keyed by an index and subindex pair. The add, remove, lookup and value methods all
 * match entries on that pair. GetObjectMonitorList hands out a copy, so edits to the copy never
 * reach the stored list.
 */
using EIPBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ECATBuilder
{
    [Serializable]
    public class NodeECAT : NodeBase
    {
        public UInt32 CycleTimeUs { get; set; }
        public UInt32? NodeId { get; set; }
        //监控列表
        public List<ObjParameter> ObjectMonitorList { get; set; }

        public NodeECAT()
        {
            // The list is created here so every method can use it without a null check; a later
            // assignment through the public setter replaces it.
            ObjectMonitorList = new List<ObjParameter>();
        }
        /// <summary>
        /// 获取监控列表的克隆
        /// </summary>
        public List<ObjParameter> GetObjectMonitorList()
        {
            // Builds a new ObjParameter for each entry, copying all four properties, and keeps
            // null entries as null, so the result has the same length and order as the stored
            // list.
            return this.ObjectMonitorList.Select(item => item == null ? null : new ObjParameter
            {
                Index = item.Index,
                SunIndex = item.SunIndex,
                DataType = item.DataType,
                Value = item.Value
            }).ToList();
        }
        /// <summary>
        /// 是否存在指定的绑定对象
        /// </summary>
        public bool ExistObjectMonitorList(UInt32 index, UInt32 subindex)
        {
            foreach (var item in ObjectMonitorList)
            {
                if (item.Index == index && item.SunIndex == subindex)
                {
                    return true;
                }
            }
            return false;
        }
        public bool AddObjectToMonitor(UInt32 index, UInt32 subindex, string dataType)
        {
            // The index and subindex pair acts as a key: a pair already present is rejected with
            // false and the list stays unchanged.
            if (ObjectMonitorList.Exists(item => item.Index == index && item.SunIndex == subindex))
            {
                return false;
            }

            ObjParameter op = new ObjParameter();
            op.Index = index;
            op.SunIndex = subindex;
            // Value is left unset here; it is filled in later by InsertValue.
            op.DataType = dataType;

            ObjectMonitorList.Add(op);

            return true;
        }
        public void ClearObjectMonitorList()
        {
            this.ObjectMonitorList.Clear();
        }
        public void RemoveObjectFromMonitor(UInt32 index, UInt32 subindex)
        {
            // Removes every entry with the pair, and does nothing if none matches.
            ObjectMonitorList.RemoveAll(item => item.Index == index && item.SunIndex == subindex);
        }
        public void InsertValue(UInt32 index, UInt32 subindex, string value)
        {
            // A pair that isn't monitored is ignored without any error, so a value only lands on
            // an entry added earlier through AddObjectToMonitor.
            if (ObjectMonitorList.Exists(item => item.Index == index && item.SunIndex == subindex))
            {
                ObjParameter op = ObjectMonitorList.Find(item => item.Index == index && item.SunIndex == subindex);
                op.Value = value;
            }
        }
        public List<Tuple<UInt32, UInt32>> GetIndexSubIndex()
        {
            // Returns the pairs in list order, with one tuple per entry.
            List<Tuple<UInt32, UInt32>> vs = new List<Tuple<UInt32, UInt32>>();
            Tuple<UInt32, UInt32> temp;
            foreach (var item in ObjectMonitorList)
            {
                temp = new Tuple<uint, uint>(item.Index, item.SunIndex);
                vs.Add(temp);
            }
            return vs;
        }

        [Serializable]
        public class ObjParameter
        {
            public UInt32 Index { get; set; }
            public UInt32 SunIndex { get; set; }
            public string DataType { get; set; }

            public string Value { get; set; }
        }
    }
}
