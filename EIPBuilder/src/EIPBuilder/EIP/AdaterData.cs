using System;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// One adapter named in an uploaded data exchange table: its IP, identity and EDS file name.
    /// </summary>
    public struct AdaterData
    {
        public string IpAddr;
        public UInt16 Vendor;
        public UInt16 ProdType;
        public UInt16 ProCode;
        public UInt16 Major;
        public UInt16 Minor;
        public string LabelName;
        public string EDSFileName;
        public bool isRTUDevice;
    }
}
