/*
 * Holds an EtherCAT slave module's data as a ModuleBase subtype, with nested device and vendor
 * records; the constructor creates both, so a new instance's Device and Vendor are non-null.
 */
using System;
using Obledex.ESIPaser;

namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// EtherCAT 從站模組的資料: 由裝置 ESI 的 ini 與資料庫讀出 (ECATOperator.ESIDbToStruct)
    /// </summary>
    [Serializable]
    public class ModuleECAT : ModuleBase
    {
        [Serializable]
        public class DeviceInfo
        {
            /// <summary>裝置的實體層 (ESI Device Physics, 例如 "YY")</summary>
            public string Physics { get; set; }

            /// <summary>
            /// XmlIgnore leaves InfoType out of XML serialization, so it is null after an XML round
            /// trip and must be set again.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public InfoTypeInfo InfoType { get; set; }
        }

        [Serializable]
        public class VendorInfo
        {
            public uint Id { get; set; }
        }

        public DeviceInfo Device { get; set; }

        public VendorInfo Vendor { get; set; }

        public ModuleECAT()
        {
            Device = new DeviceInfo();
            Vendor = new VendorInfo();
        }
    }
}
