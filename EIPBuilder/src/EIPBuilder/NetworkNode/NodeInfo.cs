/*
 * Models one network node as a CPU module plus left and right module rows, and keeps those modules
 * in two independent stores. The fixed arrays of 96 slots per side start out holding a shared
 * placeholder and are used by AddModule, RemoveModule, GetModule and GetAllModuleAry. The private
 * lists hold only added modules, found by IndexOfNode, and are used by the methods ending in List
 * together with GetLastIndexOfNode and SetModuleBase. Protocol should be set before
 * SetNodeBaseInstance and before modules are added, because both use it to pick the
 * protocol-specific settings object. Neither store updates the other.
 */
using EIPBuilder.Utility;
using EIPBuilder.Rtu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ECATBuilder;

namespace EIPBuilder.NetworkNode
{
    [Serializable]
    public class NodeInfo
    {
        /// <summary>
        /// Valid slot indices on each side of the arrays are 0 to 95.
        /// </summary>
        public const int SLOT_RIGHT_MAX = 96;
        public const int SLOT_LEFT_MAX = 96;
        public bool IsMaster { get; set; }
        public bool IsDrag { get; set; }
        public int Id { get; set; }
        public string NodeName { get; set; }
        public string Remark { get; set; }
        public NodeProtocol Protocol { get; set; }
        public ModuleInfo CpuModule { get; set; }
        public ModuleInfo[] RightModualAry { get; set; }
        public ModuleInfo[] LeftModualAry { get; set; }
        /// <summary>
        /// 网络节点的相关参数及配置
        /// </summary>
        public NodeBase NodeBase { get; set; }
        /// <summary>
        /// One instance stands for every empty slot and for a removed CPU, so any change made to it
        /// through GetAllModuleAry's result shows up in all of those places at once.
        /// </summary>
        private ModuleInfo _unusedModule = new ModuleInfo() 
        { 
            Type = ModuleType.UNUSED, 
            IsConnect = false, 
            IsEnable = false, 
            Name = "", 
            PortNum = 0, 
            Protocol = NodeProtocol.BASE
        };
        /// <summary>
        /// The lists grow only through AddModuleList, so unlike the arrays they hold no placeholder
        /// entries.
        /// </summary>
        private List<ModuleInfo> RightModualList { get; set; }
        private List<ModuleInfo> LeftModualList { get; set; }
        public ConnRtuPort Owner { get; set; }
        public NodeInfo()
        {
            IsDrag = true;
            // Both arrays are filled with the placeholder below, so no slot is ever null and
            // callers test Type for UNUSED instead.
            RightModualAry = new ModuleInfo[SLOT_RIGHT_MAX];
            LeftModualAry = new ModuleInfo[SLOT_LEFT_MAX];

            RightModualList = new List<ModuleInfo>();
            LeftModualList = new List<ModuleInfo>();

            // The CPU gets its protocol-specific base only later, in SetNodeBaseInstance.
            CpuModule = new ModuleInfo() { Type = ModuleType.CPU };

            for (int i = 0; i < SLOT_RIGHT_MAX; i++)
            {
                RightModualAry[i] = _unusedModule;
            }
            for (int i = 0; i < SLOT_LEFT_MAX; i++)
            {
                LeftModualAry[i] = _unusedModule;
            }
        }

        public void SetNodeBaseInstance()
        {
            // Replaces any existing NodeBase, dropping its settings. A protocol without its own
            // case falls back to a plain NodeBase.
            switch (this.Protocol)
            {
                case NodeProtocol.BASE:
                    this.NodeBase = new NodeBase();
                    break;
                case NodeProtocol.EIP:
                    this.NodeBase = new NodeEIP();
                    break;
                case NodeProtocol.ECAT:
                    this.NodeBase = new NodeECAT();
                    break;
                default:
                    this.NodeBase = new NodeBase();
                    break;
            }

            this.CpuModule.SetModuleBaseInstance(Protocol);
        }

        /// <summary>
        /// Remove CPU Module
        /// </summary>
        public void RemoveCpuModule()
        {
            // The CPU is pointed at the placeholder rather than set to null, so GetAllModuleAry
            // still returns an entry in the CPU position, with Type UNUSED.
            CpuModule = _unusedModule;
        }
        /// <summary>
        /// Setting module name
        /// </summary>
        public bool SetModuleName(ModuleInfo moduleInfo, string name)
        {
            // The setters reject only a null module; the value itself is stored without checks.
            if (moduleInfo == null)
            {
                return false;
            }
            moduleInfo.Name = name;
            return true;
        }
        /// <summary>
        /// Setting module description file path
        /// </summary>
        public bool SetModuleDescFilePath(ModuleInfo moduleInfo, string path)
        {
            if (moduleInfo == null)
            {
                return false;
            }
            moduleInfo.DescFilePath = path;
            return true;
        }
        /// <summary>
        /// Setting module Rack
        /// </summary>
        public bool SetModuleRack(ModuleInfo moduleInfo, int rack)
        {
            if (moduleInfo == null)
            {
                return false;
            }
            moduleInfo.Rack = rack;
            return true;
        }
        /// <summary>
        /// Setting module slot
        /// </summary>
        public bool SetModuleSlot(ModuleInfo moduleInfo, int slot)
        {
            if (moduleInfo == null)
            {
                return false;
            }
            moduleInfo.Slot = slot;
            return true;
        }
        /// <summary>
        /// Get all modules and output an array
        /// </summary>
        public ModuleInfo[] GetAllModuleAry(bool IsIncludeCPU)
        {
            ModuleInfo[] moduleInfoAry = null;
            ModuleInfo[] cpuAry = new ModuleInfo[1] { this.CpuModule };
            // The order is all left slots, then the CPU if asked for, then all right slots. That
            // gives 193 entries with the CPU or 192 without, placeholders included.
            var tmpAry = IsIncludeCPU ? LeftModualAry.Concat(cpuAry).Concat(RightModualAry) : LeftModualAry.Concat(RightModualAry);

            moduleInfoAry = tmpAry.ToArray();

            return moduleInfoAry;
        }
        /// <summary>
        /// Add a module
        /// </summary>
        /// <param name="isRight">true=right module,false=left module</param>
        /// <param name="slotIndex">slot index</param>
        /// <param name="modulePortNum">the port size of module</param>
        public bool AddModule(bool isRight, int slotIndex, int modulePortNum)
        {
            // For example, slotIndex 96 or -1 returns false on either side.
            if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
            {
                return false;
            }
            if (isRight)
            {
                // Overwrites whatever was in the slot without checking. The new module's base
                // follows the node's current Protocol.
                RightModualAry[slotIndex] = new ModuleInfo() { Type = ModuleType.NORMAL, PortNum = modulePortNum };
                RightModualAry[slotIndex].SetModuleBaseInstance(Protocol);
            }
            else
            {
                LeftModualAry[slotIndex] = new ModuleInfo() { Type = ModuleType.NORMAL, PortNum = modulePortNum };
                LeftModualAry[slotIndex].SetModuleBaseInstance(Protocol);
            }
            return true;
        }
        /// <summary>
        ///  Remove a module
        /// </summary>
        /// <param name="isRight">true=right module,false=left module</param>
        /// <param name="slotIndex">slot index</param>
        public bool RemoveModule(bool isRight, int slotIndex)
        {
            if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
            {
                return false;
            }
            if (isRight)
            {
                // Clearing a slot that is already empty still returns true.
                RightModualAry[slotIndex] = _unusedModule;
            }
            else
            {
                LeftModualAry[slotIndex] = _unusedModule;
            }
            return true;
        }
        /// <summary>
        /// Get a module
        /// </summary>
        /// <param name="isRight">true=right module,false=left module</param>
        /// <param name="slotIndex">slot index</param>
        public ModuleInfo GetModule(bool isRight, int slotIndex)
        {
            if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
            {
                return null;
            }
            // Returns null both for an index out of range and for an empty slot, so the caller
            // can't tell the two apart.
            if ((isRight && (RightModualAry[slotIndex].Type == ModuleType.UNUSED))
                || (!isRight && (LeftModualAry[slotIndex].Type == ModuleType.UNUSED)))
            {
                return null;
            }
            if (isRight)
            {
                return RightModualAry[slotIndex];
            }
            else
            {
                return LeftModualAry[slotIndex];
            }
        }


        /// <summary>
        /// Get all modules and output a List
        /// </summary>
        public List<ModuleInfo> GetAllModuleList(bool IsIncludeCPU)
        {
            List<ModuleInfo> moduleInfoList = null;
            List<ModuleInfo> cpuList = new List<ModuleInfo>();
            cpuList.Add(this.CpuModule);

            // The same left, CPU, right order as GetAllModuleAry, but only with added modules in
            // insertion order. Its length is the sum of both list counts, plus one if the CPU is
            // included.
            var tmpList = IsIncludeCPU ? LeftModualList.Concat(cpuList).Concat(RightModualList) : LeftModualList.Concat(RightModualList);

            moduleInfoList = tmpList.ToList();

            return moduleInfoList;
        }
        /// <summary>
        /// Add a module
        /// </summary>
        /// <param name="isRight">true=right module,false=left module</param>
        /// <param name="slotIndex">slot index</param>
        /// <param name="modulePortNum">the port size of module</param>
        public bool AddModuleList(bool isRight, int slotIndex, int modulePortNum)
        {
            // The range check applies only to EIP nodes; other protocols accept any slotIndex,
            // even a negative one.
            if (Protocol == NodeProtocol.EIP)
            {
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return false;
                }
            }

            // IndexOfNode stores the slot used for later lookups. Duplicates aren't checked, so
            // two modules can share an index, and then Get, Remove and SetModuleBase act on the
            // one added first.
            var moduleInfo = new ModuleInfo() { Type = ModuleType.NORMAL, PortNum = modulePortNum, IndexOfNode = slotIndex };
            moduleInfo.SetModuleBaseInstance(Protocol);

            if (isRight)
            {
                RightModualList.Add(moduleInfo);
            }
            else
            {
                LeftModualList.Add(moduleInfo);
            }
            return true;
        }
        /// <summary>
        ///  Remove a module
        /// </summary>
        /// <param name="isRight">true=right module,false=left module</param>
        /// <param name="slotIndex">slot index</param>
        public bool RemoveModuleList(bool isRight, int slotIndex)
        {
            bool isSucceed = false;

            if (Protocol == NodeProtocol.EIP)
            {
                // The same EIP-only range check as in AddModuleList.
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return false;
                }
            }

            if (isRight)
            {
                // Only the first module with that index is removed. The result is false if none
                // matches.
                var tmpModule = RightModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (tmpModule == null)
                {
                    return false;
                }
                isSucceed = RightModualList.Remove(tmpModule);
            }
            else
            {
                var tmpModule = LeftModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (tmpModule == null)
                {
                    return false;
                }
                isSucceed = LeftModualList.Remove(tmpModule);
            }
            return isSucceed;
        }
        /// <summary>
        /// Get a module
        /// </summary>
        /// <param name="isRight">true=right module,false=left module</param>
        /// <param name="slotIndex">slot index</param>
        public ModuleInfo GetModuleList(bool isRight, int slotIndex)
        {
            if (Protocol == NodeProtocol.EIP)
            {
                // The same EIP-only range check as in AddModuleList.
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return null;
                }
            }

            if (isRight)
            {
                // Returns the first module whose IndexOfNode matches, or null.
                var tmpModule = RightModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (tmpModule == null)
                {
                    return null;
                }
                return tmpModule;
            }
            else
            {
                var tmpModule = LeftModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (tmpModule == null)
                {
                    return null;
                }
                return tmpModule;
            }
        }

        /// <summary>
        /// Returns the index one past the highest IndexOfNode on that side, not the highest itself.
        /// For example, indices 0, 1 and 4 give 5. An empty side gives -1 rather than 0.
        /// </summary>
        public int GetLastIndexOfNode(bool isRight)
        {
            int sID = -1;
            if (isRight)
            {
                // Sorts by IndexOfNode rather than taking the last list entry, because modules may
                // be added out of index order.
                var max = RightModualList.OrderByDescending(x => x.IndexOfNode).FirstOrDefault();
                if (max == null)
                {
                    return -1;
                }
                sID = max.IndexOfNode + 1;
            }
            else
            {
                var max = LeftModualList.OrderByDescending(x => x.IndexOfNode).FirstOrDefault();
                if (max == null)
                {
                    return -1;
                }
                sID = max.IndexOfNode + 1;
            }
            return sID;
        }

        /// <summary>
        /// Looks the module up in the lists without any range check. The result is false if no
        /// module has that slot index.
        /// </summary>
        public bool SetModuleBase(bool isRight, int slotIndex, ModuleBase obj)
        {
            ModuleInfo info = null;
            if (isRight)
            {
                info = RightModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
            }
            else
            {
                info = LeftModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
            }

            if (info == null)
            {
                return false;
            }

            // The type needed for obj follows the found module's own Protocol, not the node's. A
            // mismatched obj, or any protocol other than EIP or ECAT, leaves ModuleBase unchanged
            // and returns false.
            if (info.Protocol == NodeProtocol.EIP)
            {
                ModuleEIP moduleEIP = obj as ModuleEIP;
                if (moduleEIP == null)
                {
                    return false;
                }
                info.ModuleBase = moduleEIP;
            }
            else if (info.Protocol == NodeProtocol.ECAT)
            {
                ModuleECAT moduleECAT = obj as ModuleECAT;
                if (moduleECAT == null)
                {
                    return false;
                }
                info.ModuleBase = moduleECAT;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
