using System;
using System.Text;

namespace EIPBuilder
{
    /// <summary>
    /// EtherNet/IP node parameters: ring (DLR) settings packed into a fixed 12-byte block, and
    /// connection and identity values.
    /// </summary>
    [Serializable]
    public class NodeEIP : NodeBase
    {
        //DLR param len
        public const int DLRParamLen = 12;
        //DLR
        public byte EnSupervisorMode;
        public byte SupervisorPrecedence;
        public uint BeaconInterval;
        public uint BeaconTimeout;
        public ushort VlanID;

        public string EDSFile { get; set; }
        #region EIP模块信息
        /// <summary>
        /// 固件版本 PIR-Soft
        /// </summary>
        public string FWVER { get; set; }
        /// <summary>
        /// EDS版本，EDS文件的“Version”属性值
        /// </summary>
        public string EDSVER { get; set; }
        /// <summary>
        /// 模块对网关的实例，可编辑 O2T Instance (hex)
        /// </summary>
        public ushort o2t_inst { get; set; }
        /// <summary>
        /// 模块对网关的长度，可编辑 O2T Size
        /// </summary>
        public ushort o2t_size { get; set; }
        /// <summary>
        /// 模块对网关类型，可编辑 O2T Connection Type
        /// </summary>
        public ushort o2t_run_idle { get; set; }
        /// <summary>
        /// 网关对模块类型，可编辑 T2O Connection Type
        /// </summary>
        public ushort t2o_run_idle { get; set; }
        /// <summary>
        /// 网关对模块的实例，可编辑 T2O Instance
        /// </summary>
        public ushort t2o_inst { get; set; }
        /// <summary>
        /// 网关对模块的长度，可编辑 T2O Size
        /// </summary>
        public ushort t2o_size { get; set; }
        /// <summary>
        /// 配置数据的instance，可编辑
        /// </summary>
        public ushort cfg_inst { get; set; }
        /// <summary>
        /// 配置数据的长度，可编辑
        /// </summary>
        public ushort cfg_size { get; set; }
        /// <summary>
        /// 密匙
        /// </summary>
        public ushort electronicKey { get; set; }
        /// <summary>
        /// 供应商代码
        /// </summary>
        public ushort Vendor { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public ushort ProductType { get; set; }
        /// <summary>
        /// 产品代码
        /// </summary>
        public ushort ProductCode { get; set; }
        /// <summary>
        /// 主固件
        /// </summary>
        public ushort Major { get; set; }
        /// <summary>
        /// 次固件
        /// </summary>
        public ushort Minor { get; set; }
        /// <summary>
        /// 传输类型
        /// </summary>
        public ushort TransportType { get; set; }
        /// <summary>
        /// T2O 传输内容及格式
        /// </summary>
        public ushort T2O_Format { get; set; }
        /// <summary>
        /// O2T 传输内容及格式
        /// </summary>
        public ushort O2T_Format { get; set; }
        #endregion

        //是否允许扩展
        public ushort port_Enable { get; set; }
        public ushort port_Number { get; set; }
        public ushort port_Addr { get; set; }
        /// <summary>
        /// Constructor defaults: instances 100, 101 and 128, data sizes 200, config size 0.
        /// </summary>
        public NodeEIP()
        {
            o2t_inst = 100;
            o2t_size = 200;
            o2t_run_idle = 0;
            t2o_run_idle = 0;
            t2o_inst = 101;
            t2o_size = 200;
            cfg_inst = 128;
            cfg_size = 0;
            electronicKey = 1;
            Vendor = 0;
            ProductType = 0;
            ProductCode = 0;
            Major = 0;
            Minor = 0;
            TransportType = 0;
            T2O_Format = 0;
            O2T_Format = 0;
            port_Enable = 1;
            port_Number = 1;
            port_Addr = 0;
        }
        /// <summary>
        /// 压缩DLR配置信息
        /// </summary>
        public byte[] PackDLRParam()
        {
            // Layout: [0] supervisor mode, [1] precedence, [2..5] beacon interval, [6..9] beacon
            // timeout, [10..11] VLAN ID, in 1 + 1 + 4 + 4 + 2 = 12 bytes.
            byte[] res = new byte[DLRParamLen];

            // Only the first byte of the Int16 is copied; on a little-endian machine that is the
            // low byte, i.e. the original byte value.
            Buffer.BlockCopy(BitConverter.GetBytes(EnSupervisorMode), 0, res, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(SupervisorPrecedence), 0, res, 1, 1);
            // BitConverter uses machine byte order, little-endian on the usual Windows hosts;
            // ExpandDLRParam reads it back the same way.
            Buffer.BlockCopy(BitConverter.GetBytes(BeaconInterval), 0, res, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(BeaconTimeout), 0, res, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(VlanID), 0, res, 10, 2);

            return res;
        }
        /// <summary>
        /// 解压缩DLR配置信息
        /// </summary>
        public bool ExpandDLRParam(byte[] DataArray)
        {
            // A null array throws; a longer array is accepted and bytes past 12 are ignored.
            if (DataArray.Length < DLRParamLen)
            {
                return false;
            }
            // Fields are read in PackDLRParam's layout; nothing is assigned when the length check
            // fails.
            EnSupervisorMode = DataArray[0];
            SupervisorPrecedence = DataArray[1];
            BeaconInterval = BitConverter.ToUInt32(DataArray, 2);
            BeaconTimeout = BitConverter.ToUInt32(DataArray, 6);
            VlanID = BitConverter.ToUInt16(DataArray, 10);

            return true;
        }

    }
}
