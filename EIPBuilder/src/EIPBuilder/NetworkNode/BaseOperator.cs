/*
 * Edits an in-memory network model held by a Network object. The model has nodes, each with a CPU
 * module and left and right module slots, plus lines and a flat list of connection rows. Each row
 * stands for one port and records which line, if any, that port is attached to. Setting a CPU port
 * count or adding a module creates its port rows unattached; AddConnection and RemoveConnection
 * then set or clear a row's line id, and removing a module, node or line deletes or detaches the
 * matching rows. Node and line ids come from counters stored on the Network, so operators over the
 * same Network share them. Most changes notify the observers kept on the Network, and whole
 * networks are saved to and loaded from files through Delta.IO XML serializers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;

using Infralution.Localization;
using EIPBuilder.Utility;


namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// Methods with a 2 suffix go through NodeInfo's list-based module accessors (GetModuleList,
    /// AddModuleList, RemoveModuleList, GetAllModuleList). Their unsuffixed twins use the
    /// array-based ones (GetModule, AddModule, RemoveModule, GetAllModuleAry).
    /// </summary>
    public class BaseOperator : INetwork_Subjectcs
    {
        /// <summary>
        /// Network being edited, chosen in the constructor and replaced by Load.
        /// </summary>
        protected Network nwk;
        /// <summary>
        /// Nodes, Lines and Connections are the Network's own lists, not copies, so every Add or
        /// Remove through them changes the Network directly. They must be reassigned whenever nwk
        /// is, as Load does.
        /// </summary>
        protected List<NodeInfo> Nodes;
        protected List<LineInfo> Lines;
        protected List<ConnectionInfo> Connections;

        /// <summary>
        /// The counters forward to the Network, so every operator built on the same Network draws
        /// ids from one sequence. A value of -1 means no id has been issued yet.
        /// </summary>
        protected int _autoNodeId { get { return nwk._autoNodeId; } set { nwk._autoNodeId = value; } }
        protected int _autoLineId { get { return nwk._autoLineId; } set { nwk._autoLineId = value; } }
        #region public function for server
        /// <summary>
        /// With cloneNework true the operator works on Network.TempInstance, and all edits and
        /// notifications go to that network rather than Network.Instance.
        /// </summary>
        public BaseOperator(bool cloneNework = false)
        {
            if (cloneNework == false)
            {
                nwk = Network.Instance;
            }
            else
            {
                nwk = Network.TempInstance;
            }

            // The aliases are only valid while nwk stays the same object.
            Nodes = nwk.Nodes;
            Lines = nwk.Lines;
            Connections = nwk.Connections;
        }

        /// <summary>
        /// Empties the three lists in place, so the aliased fields stay valid, and resets both
        /// counters so the next AddNode and AddLine return id 0. No observer is notified.
        /// </summary>
        public virtual void ClearNetwork()
        {
            nwk.Nodes.Clear();
            nwk.Lines.Clear();
            nwk.Connections.Clear();

            nwk._autoNodeId = -1;
            nwk._autoLineId = -1;
        }
        #endregion

        #region public function for Node
        /// <summary>
        /// Issues the next id: with the counter at 4 the new node gets 5. If a node with id 5
        /// already exists, the call returns -1 and leaves the counter unchanged. The node starts
        /// with protocol BASE, and no AddStation event is raised here; callers pass the returned id
        /// to AddNodeEnd once the node is set up.
        /// </summary>
        public virtual int AddNode()
        {
            int tempId = _autoNodeId;
            if (Nodes.Exists(n => n.Id == tempId + 1))
                return -1;

            _autoNodeId++;
            NodeInfo newStation = new NodeInfo() { Id = _autoNodeId, Protocol = NodeProtocol.BASE };
            newStation.SetNodeBaseInstance();
            Nodes.Add(newStation);
            
            return _autoNodeId;
        }
        /// <summary>
        /// Raises AddStation for the given id without checking that the node exists.
        /// </summary>
        public virtual void AddNodeEnd(int nodeId)
        {
            NwEventArgs e = new NwEventArgs(NwEventArgs.Event.AddStation, nodeId, null, null, null);
            (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);
        }

        /// <summary>
        /// Port rows are deleted before DeletingStation is raised, so observers see the node still
        /// in Nodes but with no connection rows left. Any exception is shown in a message box and
        /// reported as false.
        /// </summary>
        public virtual bool RemoveNode(int nodeId)
        {
            try
            {
                if (Nodes.Exists(n => n.Id == nodeId) == false)
                    return false;

                // Rows are removed rather than detached, so the node's links to lines disappear
                // while the lines themselves stay.
                Connections.RemoveAll(c => c.NodeId == nodeId);

                NwEventArgs e = new NwEventArgs(NwEventArgs.Event.DeletingStation, nodeId, null, null, null);
                (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

                NodeInfo station = Nodes.Find(n => n.Id == nodeId);
                Nodes.Remove(station);  
    
                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        public int GetNodeCount()
        {
            return Nodes.Count;
        }

        /// <summary>
        /// Returns a new list in the current order of Nodes, which MoveNode can change.
        /// </summary>
        public virtual List<int> GetAllNodeId()
        {
            List<int> nodeIdList = new List<int>();
            foreach (NodeInfo node in Nodes)
            {
                nodeIdList.Add(node.Id);
            }

            return nodeIdList;
        }

        public virtual NodeInfo GetNode(int nodeId)
        {
            // The Exists check before Find recurs through the class, so a missing id gives null,
            // false or -1 instead of a null dereference further on.
            if(Nodes.Exists(n=>n.Id==nodeId) == false)
                return null;

            return Nodes.Find(n => n.Id == nodeId);
        }

        /// <summary>
        /// Returns the first node, in list order, whose IsDrag is false; IsMaster is not looked at.
        /// </summary>
        public virtual NodeInfo GetMasterNode()
        {
            if (Nodes.Exists(n => n.IsDrag == false) == false)
                return null;

            return Nodes.Find(n => n.IsDrag == false);
        }

        public virtual NodeBase GetNodeBase(int nodeId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return nodeInfo.NodeBase;
        }

        public virtual bool SetNodeName(int nodeId, string name)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            nodeInfo.NodeName = name;
            return true;
        }
        /// <summary>
        /// Compares the CPU names of every node with ==, so the test is exact and case-sensitive.
        /// </summary>
        public virtual bool IsExistsCpuName(string name)
        {
            if (Nodes.Exists(n => n.CpuModule.Name == name))
                return true;

            return false;
        }
        /// <summary>
        /// Checks one node's CPU name, then its right and left slot arrays. Slots whose Type is NON
        /// are skipped, so their names never count as taken.
        /// </summary>
        public virtual bool IsExistsModuleNameWithSameNode(int nodeId, string name)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            ModuleInfo cpu = nodeInfo.CpuModule;
            if (cpu.Name.Equals(name))
                return true;

            foreach (ModuleInfo module in nodeInfo.RightModualAry)
            {
                if (module.Type != ModuleType.NON && module.Name.Equals(name))
                    return true;
            }

            foreach (ModuleInfo module in nodeInfo.LeftModualAry)
            {
                if (module.Type != ModuleType.NON && module.Name.Equals(name))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only sets this node's flag; other nodes keep theirs, so more than one node can be marked
        /// master.
        /// </summary>
        public virtual bool SetNodeMaster(int nodeId, bool isMaster)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            nodeInfo.IsMaster = isMaster;
            return true;
        }

        /// <summary>
        /// Does nothing in this class and always returns true; nodeId and parameters are ignored.
        /// </summary>
        public virtual bool SetNodeBaseInfo(int nodeId, object[] parameters = null)
        {
            return true;
        }

        /// <summary>
        /// The change is announced as ModifyModuleName with a null module and the new text before
        /// the old. It is the same event kind used for module renames, so the null module argument
        /// is what distinguishes it.
        /// </summary>
        public virtual bool SetNodeRemark(int nodeId, string newRemark)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            string oldRemark = nodeInfo.Remark;
            nodeInfo.Remark = newRemark;
            NwEventArgs e = new NwEventArgs(NwEventArgs.Event.ModifyModuleName, nodeId, null, newRemark, oldRemark);
            (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);
            return true;
        }

        /// <summary>
        /// Sets the CPU port count and appends one CPU row and one port per index: portNum 2 adds
        /// rows with PortIdx 0 and 1. Rows and ports already present are kept.
        /// </summary>
        public virtual bool SetCpuModulePortNum(int nodeId, int portNum)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            nodeInfo.CpuModule.PortNum = portNum;

            for (int i = 0; i < portNum; i++)
            {
                ConnectionInfo c = new ConnectionInfo();
                // CPU rows get no side or slot; every CPU row filter in this class matches on node
                // and PortIdx alone.
                c.NodeId = nodeId;
                c.ModuleType = ModuleType.CPU;
                c.PortIdx = i;
                Connections.Add(c);
                nodeInfo.CpuModule.AddPort();
            }

            return true;
        }

        /// <summary>
        /// Removes the CPU through NodeInfo and deletes every CPU row of the node, attached or not,
        /// without raising an event.
        /// </summary>
        public virtual bool RemoveCpuModule(int nodeId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            nodeInfo.RemoveCpuModule();

            Connections.RemoveAll(c => c.NodeId == nodeId && c.ModuleType == ModuleType.CPU);

            return true;
        }

        /// <summary>
        /// Returns null unless the node's CpuModule has type CPU; SetCpuModuleName and
        /// SetCpuModuleDescFilePath make the same test.
        /// </summary>
        public virtual ModuleInfo GetCpuModule(int nodeId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            if (nodeInfo.CpuModule.Type != ModuleType.CPU)
                return null;

            return nodeInfo.CpuModule;
        }

        /// <summary>
        /// A CPU type is answered from the CPU regardless of side and slot. Any other type is
        /// looked up by side and slot through NodeInfo.GetModule without checking the type.
        /// </summary>
        public virtual ModuleInfo GetModule(int nodeId, bool isRightModule, int slotIndex, ModuleType type)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            if (type == ModuleType.CPU)
                return GetCpuModule(nodeId);

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return nodeInfo.GetModule(isRightModule, slotIndex);
        }


        /// <summary>
        /// Same as GetModule but reads through NodeInfo.GetModuleList.
        /// </summary>
        public virtual ModuleInfo GetModule2(int nodeId, bool isRightModule, int slotIndex, ModuleType type)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            if (type == ModuleType.CPU)
                return GetCpuModule(nodeId);

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return nodeInfo.GetModuleList(isRightModule, slotIndex);
        }

        /// <summary>
        /// Returns null when NodeInfo.GetModule finds nothing in the slot or portIdx is not below
        /// the module's port count.
        /// </summary>
        public virtual PortInfo GetPort(int nodeId, bool isRightModule, int slotIndex, int portIdx)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            ModuleInfo module = nodeInfo.GetModule(isRightModule, slotIndex);
            if (module == null)
                return null;

            if (module.PortList.Count > portIdx)
            {
                return module.PortList[portIdx];
            }
            return null;
        }

        public virtual PortInfo GetPort2(int nodeId, bool isRightModule, int slotIndex, int portIdx)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            ModuleInfo module = nodeInfo.GetModuleList(isRightModule, slotIndex);
            if (module == null)
                return null;

            if (module.PortList.Count > portIdx)
            {
                return module.PortList[portIdx];
            }
            return null;
        }

        /// <summary>
        /// Resolves a connection row back to its PortInfo. CPU rows use the node's CpuModule and
        /// ignore side and slot; other rows use IsRightModule and SlotIdx. GetConnection(PortInfo)
        /// and RemoveModule depend on this mapping, so it must stay in step with how the add
        /// methods fill rows.
        /// </summary>
        public virtual PortInfo GetConnectedPort(ConnectionInfo connInfo)
        {
            if (Nodes.Exists(n => n.Id == connInfo.NodeId) == false)
                return null;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == connInfo.NodeId);
            ModuleInfo module;
            if (connInfo.ModuleType == ModuleType.CPU)
                module = nodeInfo.CpuModule;
            else
                module = nodeInfo.GetModule(connInfo.IsRightModule, connInfo.SlotIdx);
            
            if (module.PortList.Count > connInfo.PortIdx)
            {
                return module.PortList[connInfo.PortIdx];
            }
            return null;
        }

        /// <summary>
        /// List-based twin of GetConnectedPort, used by RemoveModule2.
        /// </summary>
        public virtual PortInfo GetConnectedPort2(ConnectionInfo connInfo)
        {
            if (Nodes.Exists(n => n.Id == connInfo.NodeId) == false)
                return null;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == connInfo.NodeId);
            ModuleInfo module;
            if (connInfo.ModuleType == ModuleType.CPU)
            {
                module = nodeInfo.CpuModule;
            }
            else
            {
                module = nodeInfo.GetModuleList(connInfo.IsRightModule, connInfo.SlotIdx);
            }

            if (module.PortList.Count > connInfo.PortIdx)
            {
                return module.PortList[connInfo.PortIdx];
            }
            return null;
        }

        /// <summary>
        /// Renames the CPU without a uniqueness check or an event; IsExistsCpuName is the separate
        /// check.
        /// </summary>
        public virtual bool SetCpuModuleName(int nodeId, string name)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            if (nodeInfo.CpuModule.Type != ModuleType.CPU)
                return false;

            nodeInfo.CpuModule.Name = name;
            return true;
        }

        public virtual bool SetCpuModuleDescFilePath(int nodeId, string path)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            if (nodeInfo.CpuModule.Type != ModuleType.CPU)
                return false;

            nodeInfo.CpuModule.DescFilePath = path;
            return true;
        }

        /// <summary>
        /// Lets NodeInfo place the module, then creates its ports: each index gets an unattached
        /// row and a PortInfo, so row i and PortList[i] describe the same port. For example, 3
        /// ports in right slot 2 give rows with PortIdx 0, 1 and 2, IsRightModule true and SlotIdx
        /// 2. Returns false if NodeInfo refuses the slot or the slot reads back empty.
        /// </summary>
        public virtual bool AddModule(int nodeId, bool isRight, int slotIndex, int modulePortNum)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
           bool ret= nodeInfo.AddModule(isRight, slotIndex, modulePortNum);
           if (!ret)
               return false;

           ModuleInfo module = nodeInfo.GetModule(isRight, slotIndex);
           if (module == null)
               return false;

            //add port
            for (int i = 0; i < modulePortNum; i++)
            {
                ConnectionInfo c = new ConnectionInfo();
                // -1 marks a row that is not attached to any line; AddConnection only accepts rows
                // in this state.
                c.LineId = -1;
                c.NodeId = nodeId;
                c.ModuleType = ModuleType.NORMAL;
                // PortIdx equals the port's index in the module's PortList, which GetConnectedPort
                // relies on when mapping a row back.
                c.PortIdx = i;
                c.IsRightModule = isRight;
                c.SlotIdx = slotIndex;

                Connections.Add(c);

                module.AddPort();
            }

            return true;
        }

        /// <summary>
        /// Same as AddModule but through NodeInfo's list-based AddModuleList and GetModuleList.
        /// </summary>
        public virtual bool AddModule2(int nodeId, bool isRight, int slotIndex, int modulePortNum)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            bool ret = nodeInfo.AddModuleList(isRight, slotIndex, modulePortNum);
            if (!ret)
                return false;

            ModuleInfo module = nodeInfo.GetModuleList(isRight, slotIndex);
            if (module == null)
                return false;

            //add port
            for (int i = 0; i < modulePortNum; i++)
            {
                ConnectionInfo c = new ConnectionInfo();
                c.LineId = -1;
                c.NodeId = nodeId;
                c.ModuleType = ModuleType.NORMAL;
                c.PortIdx = i;
                c.IsRightModule = isRight;
                c.SlotIdx = slotIndex;

                Connections.Add(c);

                module.AddPort();
            }

            return true;
        }

        /// <summary>
        /// Appends without a caller-chosen slot. NodeInfo.GetLastIndexOfNode gives the index for
        /// that side, the module goes in through AddModule2, and that index is returned, or -1 if
        /// the node is unknown or the add fails.
        /// </summary>
        public int AddModule(int nodeId, bool isRight, int modulePortNum)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return -1;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            int index = nodeInfo.GetLastIndexOfNode(isRight);

            bool ret = AddModule2(nodeId, isRight, index, modulePortNum);
            if (!ret)
                return -1;

            return index;
        }

        /// <summary>
        /// Hands the ModuleBase to NodeInfo for the module at that side and index; no connection
        /// rows change.
        /// </summary>
        public bool SetModuleBase(int nodeId, bool isRight, int indexOfNode, ModuleBase obj)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return nodeInfo.SetModuleBase(isRight, indexOfNode, obj);
        }

        /// <summary>
        /// Rows must be removed while the module still sits in its slot, because GetConnectedPort
        /// resolves each row through the slot. If the module were removed first, its rows could no
        /// longer be matched to its ports.
        /// </summary>
        public virtual bool RemoveModule(int nodeId, bool isRight, int slotIndex)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            ModuleInfo module = nodeInfo.GetModule(isRight, slotIndex);
            if (module == null)
                return false;

            //remove port
            foreach (PortInfo port in module.PortList)
            {
                // The NodeId test comes first, so rows of other nodes are never resolved; ports
                // are compared with ==.
                Connections.RemoveAll(c => c.NodeId == nodeId
                    && GetConnectedPort(c) == port);
            }

            return nodeInfo.RemoveModule(isRight, slotIndex);
        }

        /// <summary>
        /// List-based twin that resolves rows with GetConnectedPort2 for the same reason.
        /// </summary>
        public virtual bool RemoveModule2(int nodeId, bool isRight, int slotIndex)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            ModuleInfo module = nodeInfo.GetModuleList(isRight, slotIndex);
            if (module == null)
                return false;

            //remove port
            foreach (PortInfo port in module.PortList)
            {
                Connections.RemoveAll(c => c.NodeId == nodeId
                    && GetConnectedPort2(c) == port);
            }

            return nodeInfo.RemoveModuleList(isRight, slotIndex);
        }

        /// <summary>
        /// ModifyModuleName is raised with the new name before the old one. It is raised whatever
        /// NodeInfo.SetModuleName returns, and that result is then passed back to the caller.
        /// </summary>
        public virtual bool SetModuleName(int nodeId, ModuleInfo moduleInfo, string newName)
        {
            try
            {
                if (Nodes.Exists(n => n.Id == nodeId) == false)
                    return false;

                NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
                string oldName = moduleInfo.Name;
                bool ret = nodeInfo.SetModuleName(moduleInfo, newName);
                NwEventArgs e = new NwEventArgs(NwEventArgs.Event.ModifyModuleName, nodeId, moduleInfo, newName, oldName);
                (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);
                return ret;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Unlike SetModuleDescFilePath, this writes the path on the module directly and raises
        /// ChangeDescFilePath. The node only has to exist; the module is not checked to belong to
        /// it.
        /// </summary>
        public virtual bool ChangeDescFilePath(int nodeId, ModuleInfo moduleInfo, string newDescFilePath)
        {
            try
            {
                if (Nodes.Exists(n => n.Id == nodeId) == false)
                    return false;

                NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
                string oldPath = moduleInfo.DescFilePath;
                moduleInfo.DescFilePath = newDescFilePath;

                NwEventArgs e = new NwEventArgs(NwEventArgs.Event.ChangeDescFilePath, nodeId, moduleInfo, newDescFilePath, oldPath);
                (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Leaves the change to NodeInfo and raises no event.
        /// </summary>
        public virtual bool SetModuleDescFilePath(int nodeId, ModuleInfo moduleInfo, string path)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return nodeInfo.SetModuleDescFilePath(moduleInfo, path);
        }

        /// <summary>
        /// The rack number is passed to NodeInfo as given; no range is checked here.
        /// </summary>
        public virtual bool SetModuleRack(int nodeId, ModuleInfo moduleInfo, int rack)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return nodeInfo.SetModuleRack(moduleInfo, rack);
        }

        /// <summary>
        /// The slot number is passed to NodeInfo as given; no range is checked here.
        /// </summary>
        public virtual bool SetModuleSlot(int nodeId, ModuleInfo moduleInfo, int slot)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return nodeInfo.SetModuleSlot(moduleInfo, slot);
        }

        /// <summary>
        /// Finds a module by reference: the node's CPU gives false, then the right array is
        /// searched before the left. For a module at left index 1, GetRightSlotIdx returns -1 and
        /// GetLeftSlotIdx returns 1, so IsRight becomes false and slotNo 1. When neither side holds
        /// it, slotNo is left at -1 and IsRight unchanged.
        /// </summary>
        public virtual bool GetModulePosition(int nodeId, ModuleInfo moduleInfo, ref bool IsRight, ref int slotNo)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            if (moduleInfo == GetCpuModule(nodeId))
                return false;

            slotNo = GetRightSlotIdx(nodeId, moduleInfo);
            if (slotNo != -1)
            {
                IsRight = true;
                return true;
            }

            slotNo = GetLeftSlotIdx(nodeId, moduleInfo);
            if (slotNo != -1)
            {
                IsRight = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The index counts every array entry, empty slots included, so it is a slot number rather
        /// than a count of fitted modules; identity decides the match.
        /// </summary>
        public virtual int GetRightSlotIdx(int nodeId, ModuleInfo moduleInfo)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return -1;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            int i = 0;
            foreach (ModuleInfo module in nodeInfo.RightModualAry)
            {
                if (moduleInfo == module)
                    return i;

                i++;
            }

            return -1;
        }

        public virtual int GetLeftSlotIdx(int nodeId, ModuleInfo moduleInfo)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return -1;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            int i = 0;
            foreach (ModuleInfo module in nodeInfo.LeftModualAry)
            {
                if (moduleInfo == module)
                    return i;

                i++;
            }

            return -1;
        }

        /// <summary>
        /// Answers from the connection rows, not the slot arrays. Any NORMAL row on that side
        /// counts, attached to a line or not, so a module added with zero ports is not seen.
        /// </summary>
        public virtual bool ExistsExtensionModule(int nodeId, bool isRightModule)
        {
            return
                Connections.Exists(
                    (c => c.NodeId == nodeId && c.IsRightModule == isRightModule && c.ModuleType == ModuleType.NORMAL));
        }

        /// <summary>
        /// movePos is an index into the list after the node is taken out. With [A, B, C], moving A
        /// to 2 removes it to give [B, C], then inserts at 2 for [B, C, A]. Positions below 0 or
        /// above Count - 1 are rejected. Ids and rows are untouched; only the order of Nodes
        /// changes.
        /// </summary>
        public virtual bool MoveNode(int nodeId, int movePos)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return false;

            if (movePos < 0 || movePos > Nodes.Count - 1)
                return false;

            NodeInfo nodeInfo = Nodes.Find(n => n.Id == nodeId);
            Nodes.Remove(nodeInfo);
            Nodes.Insert(movePos, nodeInfo);
            return true;
        }
        #endregion

        #region public function for Line
        /// <summary>
        /// Ids follow the same scheme as AddNode, from the shared line counter. Unlike AddNode,
        /// AddNetwork is raised here, with node id -1 and the stored LineInfo.
        /// </summary>
        public virtual int AddLine()
        {
            int tempId = _autoLineId;
            if (Lines.Exists(l => l.Id == tempId + 1))
                return -1;

            _autoLineId++;
            LineInfo lineInfo = new LineInfo() { Id = _autoLineId };
            Lines.Add(lineInfo);
            NwEventArgs e = new NwEventArgs(NwEventArgs.Event.AddNetwork, -1, lineInfo, null, null);
            (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);
            return _autoLineId;
        }

        /// <summary>
        /// DeletingNetwork is raised while the line is still listed and its rows still carry its
        /// id. Afterwards the rows are kept but set to LineId -1, so their ports can be attached
        /// again with AddConnection.
        /// </summary>
        public virtual bool RemoveLine(int lineId)
        {
            if (Lines.Exists(l => l.Id == lineId) == false)
                return false;

            LineInfo lineInfo = Lines.Find(l => l.Id == lineId);
            NwEventArgs e = new NwEventArgs(NwEventArgs.Event.DeletingNetwork, -1, lineInfo, null, null);
            (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

            Lines.Remove(lineInfo);

            List<ConnectionInfo> connectList = Connections.FindAll(c => c.LineId == lineId);
            foreach(ConnectionInfo connect in connectList)
            {
                connect.LineId = -1;
            }

            return true;
        }
        public virtual int GetLineCount()
        {
            return Lines.Count;
        }

        public virtual List<int> GetAllLineId()
        {
            List<int> lineIdList = new List<int>();
            foreach (LineInfo line in Lines)
            {
                lineIdList.Add(line.Id);
            }

            return lineIdList;
        }

        /// <summary>
        /// Returns a deep copy made by a BinaryFormatter round trip through memory, so edits to the
        /// result never reach the network; SetLineName is the way to rename. LineInfo has to stay
        /// serializable for this to work.
        /// </summary>
        public virtual LineInfo GetLine(int lineId)
        {
            if (Lines.Exists(l => l.Id == lineId) == false)
                return null;

            LineInfo lineInfo = Lines.Find(l => l.Id == lineId);

            MemoryStream s = new MemoryStream();
            BinaryFormatter formattor = new BinaryFormatter();
            formattor.Serialize(s, lineInfo);
            s.Position = 0;
            return (formattor.Deserialize(s) as LineInfo);
        }

        /// <summary>
        /// Takes the first line with that name; names are not forced unique here, and
        /// IsExistsLineName is the separate check.
        /// </summary>
        public virtual LineInfo GetLineByName(string name)
        {
            if (Lines.Exists(l => l.Name == name) == false)
                return null;

            LineInfo lineInfo = Lines.Find(l => l.Name == name);

            MemoryStream s = new MemoryStream();
            BinaryFormatter formattor = new BinaryFormatter();
            formattor.Serialize(s, lineInfo);
            s.Position = 0;
            return (formattor.Deserialize(s) as LineInfo);
        }

        /// <summary>
        /// Renames the stored line and raises ModifyNetworkName with the new name before the old.
        /// </summary>
        public virtual bool SetLineName(int lineId, string newName)
        {
            if (Lines.Exists(l => l.Id == lineId) == false)
                return false;

            LineInfo lineInfo = Lines.Find(l => l.Id == lineId);
            string oldName = lineInfo.Name;
            lineInfo.Name = newName;
            NwEventArgs e = new NwEventArgs(NwEventArgs.Event.ModifyNetworkName, -1, lineInfo, newName, oldName);
            (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

            return true;
        }

        public virtual bool IsExistsLineName(string name)
        {
            if (Lines.Exists(n => n.Name == name))
                return true;

            return false;
        }
        #endregion

        #region public function for Connection
        /// <summary>
        /// Attaches an existing unattached port row to a line. The row is found by node and port
        /// index and, for NORMAL, by side and slot. It fails when the line is unknown, the module
        /// type is neither CPU nor NORMAL, not exactly one row matches, or the row already has a
        /// line. For example, port 1 of right slot 2 on node 3 exists only after AddModule(3, true,
        /// 2, n) with n of at least 2.
        /// </summary>
        public virtual bool AddConnection(int lineId, int nodeId, ModuleType moduleType, int portIdx, bool isRightModule = false, int slotIdx = -1)
        {
            if (Lines.Exists(l => l.Id == lineId) == false)
                return false;

            List<ConnectionInfo> connInfoList;
            if (moduleType == ModuleType.CPU)
            {
                connInfoList = Connections.FindAll(
                    c => c.NodeId == nodeId && c.ModuleType == ModuleType.CPU && c.PortIdx == portIdx);
            }
            else if (moduleType == ModuleType.NORMAL)
            {
                connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.ModuleType == ModuleType.NORMAL && c.PortIdx == portIdx
                    && c.IsRightModule == isRightModule && c.SlotIdx == slotIdx);
            }
            else
            {
                return false;
            }

            // Zero matches means the port was never created; more than one would leave the target
            // ambiguous. Either way nothing changes.
            if (connInfoList.Count != 1)
                return false;

            if (connInfoList[0].LineId != -1)
            {
                return false;
            }

            connInfoList[0].LineId = lineId;

            NwEventArgs e = new NwEventArgs(NwEventArgs.Event.AddConnection, nodeId, connInfoList[0], null, null);
            (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

            return true;
        }

        /// <summary>
        /// DeletingConnection is raised before LineId is cleared, so observers can still read which
        /// line the row was on. The row itself stays, and a row that was already unattached is
        /// still reported and left at -1.
        /// </summary>
        public virtual bool RemoveConnection(int nodeId, ModuleType moduleType, int portIdx, bool isRightModule = false, int slotIdx = -1)
        {
            try
            {
                List<ConnectionInfo> connInfoList;
                if (moduleType == ModuleType.CPU)
                {
                    connInfoList = Connections.FindAll(
                        c => c.NodeId == nodeId && c.ModuleType == ModuleType.CPU && c.PortIdx == portIdx);
                }
                else if (moduleType == ModuleType.NORMAL)
                {
                    connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.ModuleType == ModuleType.NORMAL && c.PortIdx == portIdx
                        && c.IsRightModule == isRightModule && c.SlotIdx == slotIdx);
                }
                else
                {
                    return false;
                }

                if (connInfoList.Count != 1)
                    return false;

                NwEventArgs e = new NwEventArgs(NwEventArgs.Event.DeletingConnection, nodeId, connInfoList[0], null, null);
                (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

                connInfoList[0].LineId = -1;

                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the address to the port's row, when GetConnection finds one, and to the PortInfo,
        /// then raises ModifyIPAddr. Here the old address string comes before the new one, the
        /// reverse of the rename events. nodeId is only passed through to the event.
        /// </summary>
        public virtual bool SetConnectionPortIp(int nodeId, ModuleInfo module, int portIdx, uint PortIPAddr)
        {
            try
            {
                if (module == null)
                    return false;

                if (module.PortList.Count <= portIdx)
                    return false;

                ConnectionInfo conInfo = GetConnection(module.PortList[portIdx]);
                if (conInfo != null)
                {
                    conInfo.PortIPAddr = PortIPAddr;
                }

                string oldIp = module.PortList[portIdx].GetIPAddrStr();
                module.PortList[portIdx].IPAddr = PortIPAddr;

                NwEventArgs e = new NwEventArgs(NwEventArgs.Event.ModifyIPAddr, nodeId, module.PortList[portIdx], oldIp, module.PortList[portIdx].GetIPAddrStr());
                (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Finds the module by type, side and slot through GetModule, and the row with the same
        /// filter as AddConnection. The row is updated only when exactly one matches, but the port
        /// is updated either way. A portIdx past the port list throws and ends in the catch as
        /// false.
        /// </summary>
        public virtual bool SetConnectionPortIp(int nodeId, ModuleType moduleType, int portIdx, uint PortIPAddr, bool isRightModule = false, int slotIdx = -1)
        {
            try
            {
                if (Nodes.Exists(n => n.Id == nodeId) == false)
                    return false;

                ModuleInfo module = GetModule(nodeId, isRightModule, slotIdx, moduleType);
                if (module == null)
                    return false;

                List<ConnectionInfo> connInfoList;
                if (moduleType == ModuleType.CPU)
                {
                    connInfoList = Connections.FindAll(
                        c => c.NodeId == nodeId && c.ModuleType == ModuleType.CPU && c.PortIdx == portIdx);
                }
                else if (moduleType == ModuleType.NORMAL)
                {
                    connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.ModuleType == ModuleType.NORMAL && c.PortIdx == portIdx
                        && c.IsRightModule == isRightModule && c.SlotIdx == slotIdx);
                }
                else
                {
                    return false;
                }

                if (connInfoList.Count == 1)
                    connInfoList[0].PortIPAddr = PortIPAddr;

                string oldIp = module.PortList[portIdx].GetIPAddrStr();
                module.PortList[portIdx].IPAddr = PortIPAddr;

                NwEventArgs e = new NwEventArgs(NwEventArgs.Event.ModifyIPAddr, nodeId, module.PortList[portIdx], oldIp, module.PortList[portIdx].GetIPAddrStr());
                (this as INetwork_Subjectcs).NotifyObservers_DataChange(e);

                return true;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Checks every row, attached or not, against the stored uint form of the address.
        /// </summary>
        public virtual bool IsExistsPortIpAddr(uint PortIPAddr)
        {
            return Connections.Exists(conInfo => conInfo.PortIPAddr == PortIPAddr);
        }

        public virtual bool IsExistsNodeConnectLine(int nodeId, int lineId)
        {
            return Connections.Exists(c => c.NodeId == nodeId && c.LineId == lineId);
        }

        /// <summary>
        /// Returns 0 for an unknown line as well as for a line with no rows.
        /// </summary>
        public virtual int GetLineConnectionCount(int lineId)
        {
            if (Lines.Exists(l => l.Id == lineId) == false)
                return 0;

            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.LineId == lineId);
            return connInfoList.Count;
        }

        /// <summary>
        /// No existence check: unknown ids simply count 0, and lineId -1 counts the node's
        /// unattached rows.
        /// </summary>
        public virtual int GetNodeConnectLineCount(int nodeId, int lineId)
        {
            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.LineId == lineId);
            return connInfoList.Count;
        }

        /// <summary>
        /// Returns null for an unknown line, and otherwise a deep copy that may be empty. The
        /// copies are not the stored rows, so setting LineId on them changes nothing.
        /// </summary>
        public virtual List<ConnectionInfo> GetAllConnectionFromLine(int lineId)
        {
            if (Lines.Exists(l => l.Id == lineId) == false)
                return null;

            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.LineId == lineId);

            MemoryStream s = new MemoryStream();
            BinaryFormatter formattor = new BinaryFormatter();
            formattor.Serialize(s, connInfoList);
            s.Position = 0;
            return (formattor.Deserialize(s) as List<ConnectionInfo>);
        }

        /// <summary>
        /// Counts only attached rows, so ports without a line are left out.
        /// </summary>
        public virtual int GetNodeConnectionCount(int nodeId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return 0;

            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.LineId != -1);
            return connInfoList.Count;
        }

        public virtual List<ConnectionInfo> GetAllConnectionFromNode(int nodeId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.LineId != -1);

            MemoryStream s = new MemoryStream();
            BinaryFormatter formattor = new BinaryFormatter();
            formattor.Serialize(s, connInfoList);
            s.Position = 0;
            return (formattor.Deserialize(s) as List<ConnectionInfo>);
        }

        public virtual List<ConnectionInfo> GetAllConnection(int nodeId, int lineId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            if (Lines.Exists(l => l.Id == lineId) == false)
                return null;

            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.LineId == lineId);

            MemoryStream s = new MemoryStream();
            BinaryFormatter formattor = new BinaryFormatter();
            formattor.Serialize(s, connInfoList);
            s.Position = 0;
            return (formattor.Deserialize(s) as List<ConnectionInfo>);
        }

        /// <summary>
        /// IpStrToUint runs inside the predicates, once per row checked. Null means no attached row
        /// has that address; otherwise the result is a deep copy.
        /// </summary>
        public virtual List<ConnectionInfo> GetAllConnectionFromIP(string ip)
        {
            if (Connections.Exists(c => c.PortIPAddr == DataHandling.IpStrToUint(ip) && c.LineId != -1) == false)
                return null;

            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.PortIPAddr == DataHandling.IpStrToUint(ip) && c.LineId != -1);

            MemoryStream s = new MemoryStream();
            BinaryFormatter formattor = new BinaryFormatter();
            formattor.Serialize(s, connInfoList);
            s.Position = 0;
            return (formattor.Deserialize(s) as List<ConnectionInfo>);
        }

        /// <summary>
        /// Unlike the other list getters, this returns the stored rows themselves, not copies. It
        /// returns null for an unknown node or a module type other than CPU and NORMAL.
        /// </summary>
        public virtual List<ConnectionInfo> GetAllConnectionFromModule(int nodeId, ModuleType moduleType, bool isRightModule = false, int slotIdx = -1)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            List<ConnectionInfo> connInfoList = null;
            if (moduleType == ModuleType.CPU)
            {
                connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.LineId != -1 && c.ModuleType == ModuleType.CPU);
            }
            else if (moduleType == ModuleType.NORMAL)
            {
                connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.LineId != -1 && c.ModuleType == ModuleType.NORMAL &&
                    c.IsRightModule == isRightModule && c.SlotIdx == slotIdx);
            }

            return connInfoList;
        }

        /// <summary>
        /// Maps each module with a port on the line to its node; a line with Id -1 gives null.
        /// Modules come from GetAllModuleAry(true), and ports are matched to rows through
        /// GetConnection.
        /// </summary>
        public virtual Dictionary<ModuleInfo, NodeInfo> GetAllModulesFromLine(LineInfo line)
        {
            if (line.Id == -1)
                return null;

            Dictionary<ModuleInfo, NodeInfo> moduleList = new Dictionary<ModuleInfo, NodeInfo>();
            foreach (NodeInfo node in Nodes)
            {
                ModuleInfo[] Ary = node.GetAllModuleAry(true);
                foreach (ModuleInfo module in Ary)
                {
                    foreach (PortInfo port in module.PortList)
                    {
                        // A module with two ports on the same line is stored once, under its own
                        // key.
                        // GetConnection returns null for a port with no row, which throws here
                        // too.
                        if (GetConnection(port).LineId == line.Id)
                        {
                            moduleList[module] = node;
                        }
                    }
                }
            }

            return moduleList;
        }

        /// <summary>
        /// List-based twin that walks GetAllModuleList(true) but still matches ports through
        /// GetConnection, which resolves rows with the array-based GetConnectedPort.
        /// </summary>
        public virtual Dictionary<ModuleInfo, NodeInfo> GetAllModulesFromLine2(LineInfo line)
        {
            if (line.Id == -1)
                return null;

            Dictionary<ModuleInfo, NodeInfo> moduleList = new Dictionary<ModuleInfo, NodeInfo>();
            foreach (NodeInfo node in Nodes)
            {
                List<ModuleInfo> moduleInfoList = node.GetAllModuleList(true);
                foreach (ModuleInfo module in moduleInfoList)
                {
                    foreach (PortInfo port in module.PortList)
                    {
                        if (GetConnection(port).LineId == line.Id)
                        {
                            moduleList[module] = node;
                        }
                    }
                }
            }

            return moduleList;
        }

        /// <summary>
        /// Counts attached rows across all nodes and lines.
        /// </summary>
        public virtual int GetConnectionCount()
        {
            List<ConnectionInfo> connInfoList = Connections.FindAll(c => c.LineId != -1);
            return connInfoList.Count;
        }

        /// <summary>
        /// Scans rows in order, resolving each through GetConnectedPort and comparing with ==; the
        /// first match wins. If resolving a row throws before a match, for example when its slot
        /// reads back empty, the whole search gives null, as it does when no row matches.
        /// </summary>
        public virtual ConnectionInfo GetConnection(PortInfo portInfo)
        {
            try
            {
                return Connections.Find(c => GetConnectedPort(c) == portInfo);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same row filter as AddConnection; null unless exactly one row matches, attached or not.
        /// </summary>
        public virtual ConnectionInfo GetConnection(int nodeId, ModuleType moduleType, int portIdx, bool isRightModule = false, int slotIdx = -1)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
                return null;

            List<ConnectionInfo> connInfoList;
            if (moduleType == ModuleType.CPU)
            {
                connInfoList = Connections.FindAll(
                    c => c.NodeId == nodeId && c.ModuleType == ModuleType.CPU && c.PortIdx == portIdx);
            }
            else if (moduleType == ModuleType.NORMAL)
            {
                connInfoList = Connections.FindAll(c => c.NodeId == nodeId && c.ModuleType == ModuleType.NORMAL && c.PortIdx == portIdx
                    && c.IsRightModule == isRightModule && c.SlotIdx == slotIdx);
            }
            else
            {
                return null;
            }

            if (connInfoList.Count != 1)
                return null;

            return connInfoList[0];
        }

        public virtual bool IsConnected(int nodeId1, int nodeId2)
        {
            if (Nodes.Exists(n => n.Id == nodeId1) == false)
                return false;

            if (Nodes.Exists(n => n.Id == nodeId2) == false)
                return false;

            //process to make a decision based on each line
            List<int> lineIdList;
            List<ConnectionInfo> connInfoList;
            bool ret;

            lineIdList = GetAllLineId();
            foreach (int id in lineIdList)
            {
                // Each line's rows are gathered once, then checked for both nodes.
                connInfoList = Connections.FindAll(c => c.LineId == id);
                if (connInfoList.Count != 0)
                {
                    ret = connInfoList.Exists(c => c.NodeId == nodeId1);
                    ret &= connInfoList.Exists(c => c.NodeId == nodeId2);
                    if (ret)
                        return true;
                }
            }

            return false;
        }
        #endregion

        #region public function for File
        /// <summary>
        /// Writes nwk to filename; isSecurity picks SerializeToSecurityFile over plain Serialize.
        /// Errors are shown in a message box and return false.
        /// </summary>
        public virtual bool Save(string filename, bool isSecurity = true)
        {
            try
            {
                using (Delta.IO.XmlSerializer xmlSerializer = new Delta.IO.XmlSerializer())
                {
                    xmlSerializer.SerializationIgnoredAttributeType = null;
                    if (isSecurity)
                    {
                        xmlSerializer.SerializeToSecurityFile(nwk, filename);
                    }
                    else
                    {
                        xmlSerializer.Serialize(nwk, filename);
                    }
                }
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads a Network from the file with the matching isSecurity mode, then swaps it in for
        /// the current one.
        /// </summary>
        public virtual bool Load(string sFilename, bool isSecurity = true)
        {
            try
            {
                using (Delta.IO.XmlDeserializer xmlDeserializer = new Delta.IO.XmlDeserializer())
                {
                    object obj;
                    if (isSecurity)
                    {
                        obj = xmlDeserializer.DeserializeFromSecurityFile(sFilename);
                    }
                    else
                    {
                        obj = xmlDeserializer.Deserialize(sFilename);
                    }
                    ((Network)obj).Observers = nwk.Observers;
                    // Before the swap, the loaded Network takes over the current observer list, so
                    // registered observers keep receiving events. A failed cast throws before nwk
                    // changes, leaving the old network in place.
                    nwk = (Network)obj;

                    // Re-point the aliases; otherwise every method would keep editing the old
                    // lists.
                    Nodes = nwk.Nodes;
                    Lines = nwk.Lines;
                    Connections = nwk.Connections;
                }
            }
            catch (Exception e)
            {
                // Failures return false without a message, with nwk and the lists as they were
                // before the call.
                e.ToString();
                return false;
            }

            // after load, update autoNodeId & autoLineId
            int tempNodeId = -1;
            // Raises the counter to the highest loaded node id. It forwards to the new nwk, so it
            // starts from the value that network was saved with and only increases. With a saved
            // counter of -1 and node ids 0 and 3, it ends at 3 and the next AddNode gives 4.
            foreach (NodeInfo nodeInfo in Nodes)
            {
                tempNodeId = nodeInfo.Id;
                if (tempNodeId >= _autoNodeId)
                {
                    _autoNodeId = tempNodeId;
                }
            }

            int tempLineId = -1;
            // Same raise for line ids, so AddLine continues after the highest loaded line.
            foreach (LineInfo lineInfo in Lines)
            {
                tempLineId = lineInfo.Id;
                if (tempLineId >= _autoLineId)
                {
                    _autoLineId = tempLineId;
                }
            }

            return true;
        }
        #endregion

        #region NOTIFY
        /// <summary>
        /// Null and already-registered observers are ignored, so each observer is called once per
        /// event.
        /// </summary>
        void INetwork_Subjectcs.RegisterObserver(INetwork_Observer o)
        {
            if (o == null)
                return;

            if (nwk.Observers.Contains(o) == false)
                nwk.Observers.Add(o);
        }

        void INetwork_Subjectcs.RemoveObserver(INetwork_Observer o)
        {
            if (o == null)
                return;

            if (nwk.Observers.Contains(o))
                nwk.Observers.Remove(o);
        }

        /// <summary>
        /// Calls observers in registration order on the caller's thread. An observer that registers
        /// or removes observers inside NetworkDataChanged changes the list being enumerated, which
        /// List throws on.
        /// </summary>
        void INetwork_Subjectcs.NotifyObservers_DataChange(NwEventArgs e)
        {
            if (nwk.Observers == null)
                return;

            foreach (INetwork_Observer o in nwk.Observers)
                o.NetworkDataChanged(e);
        }

        /// <summary>
        /// Public entry for the explicit interface member, which is only reachable through the
        /// interface type; the notifying methods above use the same cast. Does nothing when the
        /// network has no observer list.
        /// </summary>
        public void Register(INetwork_Observer o)
        {
            if (nwk.Observers == null)
                return;

            (this as INetwork_Subjectcs).RegisterObserver(o);
        }

        /// <summary>
        /// Removing null or an observer that is not registered does nothing.
        /// </summary>
        public void UnRegister(INetwork_Observer o)
        {
            (this as INetwork_Subjectcs).RemoveObserver(o);
        }

        #endregion
    }
}
