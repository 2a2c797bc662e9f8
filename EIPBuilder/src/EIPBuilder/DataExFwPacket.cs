using System;

namespace EIPBuilder
{
    /// <summary>
    /// One record of a data exchange table as the controller firmware stores it, field by field in
    /// wire order (see DataExFileProcess.Pack). Multi-byte values are kept as they stand on the
    /// wire, high byte first; ReverseBytes turns them into numbers.
    /// </summary>
    public struct DataExFwPacket
    {
        /// <summary>
        /// Connection mode of a record (conn_mode).
        /// </summary>
        public enum CONN_MODE : byte
        {
            DXCHG_CONN_MODE_NORMAL = 0,
            DXCHG_CONN_MODE_MASTER = 1
        }

        /// <summary>
        /// Vendor code of the maker's own remote I/O (799).
        /// </summary>
        public enum VENDOR : ushort
        {
            VENDOR_DVP_ES_EX = 0x031F
        }

        /// <summary>
        /// Device of the controller that a connection's data is mapped to (o2t_M_Dev, t2o_M_Dev).
        /// </summary>
        public enum ASS_MASTER_DEV : ushort
        {
            ASS_MASTER_DEV_X = 1,
            ASS_MASTER_DEV_Y,
            ASS_MASTER_DEV_M,
            ASS_MASTER_DEV_SM,
            ASS_MASTER_DEV_SR,
            ASS_MASTER_DEV_D,
            ASS_MASTER_DEV_LD,
            ASS_MASTER_DEV_STEP,
            ASS_MASTER_DEV_T,
            ASS_MASTER_DEV_C,
            ASS_MASTER_DEV_HC,
            ASS_MASTER_DEV_EPR
        }

        public byte tableStatus;
        public byte connTblIndex;
        public UInt16[] verifyCode;
        public UInt16 connTblLen;
        public byte[] cfg_data;
        public UInt16 en;
        public UInt16 host_ip_0;
        public UInt16 host_ip_1;
        public UInt16 o2t_inst;
        public UInt16 o2t_size;
        public UInt32 o2t_rpi_usec;
        public UInt16 o2t_run_idle32_used;
        public UInt16 o2t_priority;
        public UInt16 o2t_owner;
        public UInt16 t2o_inst;
        public UInt16 t2o_size;
        public UInt32 t2o_rpi_usec;
        public UInt16 t2o_run_idle32_used;
        public UInt16 t2o_cnxn_type;
        public UInt16 t2o_priority;
        public UInt16 t2o_owner;
        public UInt16 vendor;
        public UInt16 devtype;
        public UInt16 code;
        public UInt16 major;
        public UInt16 minor;
        public UInt16 cfg_inst;
        public UInt16 cfg_size;
        public UInt16 port_used;
        public UInt16 port_port;
        public UInt16 port_addr;
        public UInt16 rpi_tout;
        public UInt16 trigger_mode;
        public UInt16 fault_state;
        public UInt16 o2t_M_Dev;
        /// <summary>Master instance of AH modules (32 bits).</summary>
        public UInt32 o2t_M_inst_ah;
        /// <summary>Master instance of the other modules (16 bits).</summary>
        public UInt16 o2t_M_inst_other;
        public UInt16 t2o_M_Dev;
        public UInt32 t2o_M_inst_ah;
        public UInt16 t2o_M_inst_other;
        public byte[] label_name;
        public UInt16 RTU_index;
        public byte conn_mode;
        public byte electronic_key;
        public byte[] tag_name;
        public byte[] reserved;
        public UInt16 connTblChk;
    }
}
