/*
 * Manages EtherCAT nodes kept in the inherited Nodes list. AddNode creates a node under the next
 * automatic ID, and SetNodeBaseInfo then fills in its EtherCAT settings; it returns false for an
 * ID that is not in the list. GetNodeBase reads a node's settings back by ID. A static helper
 * separately fills a module from an INI file and an ESI database.
 */
using Delta;
using Obledex.ESIPaser.EntityController;
using Delta.IO;
using EIPBuilder.Utility;
using ECATBuilder;
namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// ECAT配置操作
    /// </summary>
    public class ECATOperator : BaseOperator
    {
        public ECATOperator() : base(false)
        {
        }

        /// <summary>
        /// 添加节点
        /// </summary>
        public override int AddNode()
        {
            var tempId = _autoNodeId;
            // The next ID is checked before the counter moves. For example, with the counter at 5
            // and a node 6 already present, -1 is returned and the counter stays at 5.
            if (Nodes.Exists(n => n.Id == tempId + 1)) return -1;
            _autoNodeId++;
            var node = new NodeInfo
                       {
                           Id = _autoNodeId,
                           Protocol = NodeProtocol.ECAT
                       };
            // Creates the node's settings object, which the other methods cast to NodeECAT.
            node.SetNodeBaseInstance();
            Nodes.Add(node);
            return _autoNodeId;
        }

        /// <summary>
        /// 获取节点基本信息
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        public override NodeBase GetNodeBase(int nodeId)
        {
            if (!Nodes.Exists(n => n.Id == nodeId)) return null;
            var nodeInfo = Nodes.Find(n => n.Id == nodeId);
            return (NodeECAT) nodeInfo.NodeBase;
        }

        /// <summary>
        /// 设置节点基本信息
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <param name="parameters">设置参数</param>
        public override bool SetNodeBaseInfo(int nodeId, object[] parameters = null)
        {
            if (!Nodes.Exists(n => n.Id == nodeId)) return false;
            var nodeInfo = Nodes.Find(n => n.Id == nodeId);
            // A master node only gets a fixed cycle time of 2000 µs, and no station address is
            // assigned to it.
            if (nodeInfo.IsMaster)
            {
                ((NodeECAT) nodeInfo.NodeBase).CycleTimeUs = 2000;
            }
            else
            {
                bool isExist;
                if (parameters == null || parameters.Length == 0)
                {
                    // The automatic address starts at the node ID plus 1000 and moves up past any
                    // address already used. For example, node 3 tries 1003, then 1004 if 1003 is
                    // taken.
                    var stationAddr = (uint) (nodeInfo.Id + 1000);
                    do
                    {
                        isExist = Nodes.Exists(x =>((NodeECAT)x.NodeBase).NodeId == stationAddr);
                        if (isExist)
                            stationAddr++;
                    } while (isExist);
                    ((NodeECAT) nodeInfo.NodeBase).NodeId = stationAddr;
                }
                else
                {
                    // The value must be a boxed uint; unboxing a boxed int throws
                    // InvalidCastException. An address already in use is rejected and leaves the
                    // node unchanged.
                    var stationAddr = (uint) parameters[0];
                    isExist = Nodes.Exists(x => ((NodeECAT)x.NodeBase).NodeId == stationAddr);
                    if (isExist)
                        return false;
                    ((NodeECAT) nodeInfo.NodeBase).NodeId = stationAddr;
                }
            }
            return true;
        }

        /// <summary>
        /// ESI 数据库转换结构体
        /// </summary>
        /// <param name="dbPath">esi 库路径</param>
        /// <param name="iniPath">ini 文件</param>
        /// <param name="moduleECAT">ecat module</param>
        public static void ESIDbToStruct(string dbPath,string iniPath, ModuleECAT moduleECAT)
        {
            var myini = new Ini(iniPath);
            moduleECAT.Device.Physics = myini.ReadString("Device", "Physics", string.Empty, 500);
            // A missing key gives -1, which the unchecked cast turns into 4294967295.
            moduleECAT.Vendor.Id = (uint) myini.ReadInteger("Vendor", "Id",-1);

            var modelEsi = new ModelEsiOperator(dbPath,
                RepositoryFactory.DbName.sqlite, null, true);
            moduleECAT.Device.InfoType = modelEsi.GetInfoTypeInfo();
        }
    }
}
