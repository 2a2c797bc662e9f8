using System;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 泛型裝置
    /// </summary>
    public abstract class IOLinkDeviceBase : PropertyObservable
    {

        #region Device 特性

        /// <summary>
        /// 實體裝置ID
        /// </summary>
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// 網路裝置ID
        /// </summary>
        public abstract byte  PortId { get; }


        /// <summary>
        /// 網路端口
        /// </summary>
        public abstract byte PortIndex { get; }


        /// <summary>
        /// 說明
        /// </summary>
        public abstract IoLinkPortType PortType { get; }

        /// <summary>
        /// 產品名稱
        /// </summary>
        public abstract string DeviceName { get; }


        #endregion

        #region 專案使用的參數


        /// <summary>
        /// 操作方式
        /// </summary>
        public abstract OperatingMode OperatingMode { get; set; }

        /// <summary>
        /// PortCycle
        /// </summary>
        public abstract PortCycle PortCycle { get; set; }

        /// <summary>
        /// DI DO MODE
        /// </summary>
        public abstract DIDOType DIDOType { get; set; }

        /// <summary>
        /// 檢查參數
        /// </summary>
        public abstract InspectionLevel InspectionLevel { get; set; }

        /// <summary>
        /// 數據上傳
        /// DataStorage
        /// </summary>
        public abstract DataStorage DataStorage { get; set; }

        /// <summary>
        /// 循環時間
        /// </summary>
        public abstract uint CycleTimeUs { get; set; }

        /// <summary>
        /// This is a free-text note for the port, and subclasses raise a change notification when
        /// it is set. It is not part of the checksum in the unknown-device implementation, so
        /// editing it leaves the project checksum unchanged.
        /// </summary>
        public abstract string Comment { get; set; }


        /// <summary>
        /// Port 狀態
        /// </summary>
        public abstract IOLinkPortOnlineStatus PortStatus { get; set; }

        /// <summary>
        /// 複製裝置狀態
        /// </summary>
        /// <returns>複製的狀態</returns>
        public abstract IOLinkDeviceBase Clone();
        #endregion

        /// <summary>
        /// 計算Check Code
        /// </summary>
        public abstract ushort GetChecksum();
    }
}
