namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Collections.Generic;

    /// <summary>
    ///     isp_soft使用的設定檔INI資料
    /// </summary>
    public sealed class IspSoftIniInfo
    {
        public IspSoftIniInfo()
        {
            // Starts empty, so slot entries can be added without a null check.
            SlotInfoList   = new List<HwSlotInfo>();
            HardwareDevice = new HardwareDevice();
        }

        /// <summary>
        ///     取得或設定 語言
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        ///     取得或設定 CPU Name
        /// </summary>
        public string CPU { get; set; }

        public string DeviceLabel { get; set; }

        public string SyncId { get; set; }

        public string PriPath { get; set; }

        public int MonitorRadix { get; set; }

        /// <summary>
        ///     取得或設定 裝置類別
        /// </summary>
        public int DeviceType { get; set; }
        
        public int DriverId { get; set; }
        
        public string DriverName { get; set; }
        
        public string LocalIp { get; set; }

        /// <summary>
        ///     取得或設定 目標端IP
        /// </summary>
        public string TargetIp { get; set; } = "0.0.0.0";

        /// <summary>
        /// Numeric settings such as port, station and interface default to 0 until assigned.
        /// </summary>
        public int TargetPort { get; set; }
        
        public int TargetStation { get; set; }
        
        public int IsNnu { get; set; }
        
        public int ComNumber { get; set; }
        
        public int ConnectInterface { get; set; }
        
        public string FirstStationSyncId { get; set; }
        
        public string EthCardName { get; set; }
        
        public string EthCardMacAddress { get; set; }
        
        public string RackId { get; set; }
        
        public string EipRtuStartAddressX { get; set; }
        
        public string EipRtuStartAddressY { get; set; }
        
        public string EipRtuStartAddressD { get; set; }
        
        /// <summary>
        /// Stored as text, unlike the numeric IsNnu flag, so nothing here interprets its value.
        /// </summary>
        public string IsRedundantMode { get; set; }

        public List<HwSlotInfo> SlotInfoList { get; set; }
        public HardwareDevice HardwareDevice { get; set; }
    }
}
