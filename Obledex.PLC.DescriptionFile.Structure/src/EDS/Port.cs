/*
 * Models the Port section of an EDS: a Port object with optional header counts and a list of
 * numbered PortN entries. Each PortN records a port type, name, link object, port number and
 * routing capabilities. PortN rejects number 0 and keeps it read-only. Number is the entry's own
 * index and is separate from the ushort PortNumber.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 埠
    /// </summary>
    public class Port : CommonObjectClassEntry
    {
        public Port()
        {
            // Starts the list empty so it can be enumerated at once. Because it is typed
            // IReadOnlyList, adding entries means casting back or assigning a new list.
            this.PortList = new List<PortN>();
        }

        /// <summary>
        /// 修訂
        /// </summary>
        public ushort? Revision { get; set; }

        /// <summary>
        /// 最大實作數
        /// </summary>
        public ushort? MaxInst { get; set; }

        /// <summary>
        /// 靜態實體數量
        /// </summary>
        public ushort? NumberOfStaticInstances { get; set; }

        /// <summary>
        /// 動態實體數量
        /// </summary>
        public ushort? MaxNumberOfDynamicInstances { get; set; }

        public IReadOnlyList<PortN> PortList { get; set; }
    }

    public class PortN
    {
        public PortN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        /// <summary>
        /// 編號
        /// </summary>
        public uint Number { get; }

        /// <summary>
        /// PortType holds the typed value and PortTypeString a text form, and the two are set
        /// independently.
        /// </summary>
        public Port_PortN_PortType PortType { get; set; }

        public string PortTypeString { get; set; }

        /// <summary>
        /// 埠名
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 鏈結物件
        /// </summary>
        public string LinkObject { get; set; }

        /// <summary>
        /// 埠號
        /// </summary>
        public ushort PortNumber { get; set; }

        public uint PortRoutingCapabilities { get; set; }
    }
}
