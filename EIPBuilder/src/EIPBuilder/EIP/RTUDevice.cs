/*
 * Describes one device connection as a set of mutable properties, with no logic beyond constructor
 * defaults for three flags and the connection option strings.
 */
using System;

namespace EIPBuilder.EIP
{
    public class RTUDevice
    {
        public UInt16 RTUNodeId { get; set; }
        public string DeviceID { get; set; }
        public int Slot { get; set; }

        public int Position { get; set; }
        
        public int RPI { get; set; }
        
        public UInt16 T2OSize { get; set; }

        public UInt16 O2TSize { get; set; }

        public string CreateTime { get; set; }
        public bool isAIO { get; set; }

        public bool isRTU { get; set; }

        public bool isASRTU { get; set; }

        public bool isAhRtuMergeConn { get; set; }

        public string EDSPathName { get; set; }

        /// <summary>
        /// The setter stores the caller's array reference, so later edits to that array are visible
        /// through this property.
        /// </summary>
        public byte[] ConfigData { get; set; }

        public string ownerEDS {get;set;}
        public UInt32 T2O_inst { get; set; }

        public UInt32 O2T_inst { get; set; }

        public string ChassisEdsPathWithoutExtension { get; set; }

        public string Multicast { get; set; }
        public string TimeOut { get; set; }
        public string TriggerMode { get; set; }
        public string ConnectionKey { get; set; }
        public UInt16 Fault_state { get; set; }
        public byte[] DIOHasConfigData { get; set; }
        /// <summary>
        /// isRTU is not set here and stays false; unset strings and arrays stay null and numeric
        /// fields zero.
        /// </summary>
        public RTUDevice() {
            isAIO = false;
            isASRTU = false;
            isAhRtuMergeConn = false;
            Multicast = "POINT_TO_POINT";
            // Kept only as a text label; this class never derives a timeout value from RPI.
            TimeOut = "RPI x 4";
            TriggerMode = "TRIGGER_CYCLIC";
        
        }
    }
}
