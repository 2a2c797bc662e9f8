/*
 * Represents a port whose IO-Link device has no matching description, keeping only the identity
 * read from it (IODD version, vendor, device and product IDs) plus editable project settings. Each
 * project setting has a backing field, and its setter raises a property-change notification. Clone
 * goes through the copy constructor, which gives the copy a new Guid. GetChecksum folds the port
 * number, settings and identity into one 16-bit value.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// Device 讀取PdInfo後 不是TEConcpet 支援的Device時使用
    /// </summary>
    public class IOLinkDeviceIsUnknown : IOLinkDeviceBase, IIOLinkDeviceInformation, IIoddUnique
    {
        #region 專案使用的參數
        /// <summary>
        /// Setting fields start with the defaults from the full constructor; _comment starts null
        /// because no constructor assigns it.
        /// </summary>
        private DIDOType                   _diDoType;
        private OperatingMode              _operatingMode;
        private PortCycle                  _portCycle;
        private InspectionLevel            _inspectionLevel;
        private DataStorage                _dataStorage;
        private uint                       _cycleTimeUs;
        private IOLinkPortOnlineStatus     _portStatus;
        private string                     _comment;

        #endregion


        /// <summary>
        /// VendorName
        /// </summary>
        public string VendorName => GetVendorName().vendorName;

        /// <summary>
        /// VendorURL
        /// </summary>
        public string VendorURL => GetVendorName().vendorUrl;

        /// <summary>
        /// An unknown device has no description data, so the text members are empty and both images
        /// are null.
        /// </summary>
        public string SioIsduDs => string.Empty;

        public string Description => string.Empty;

        public Image VendorLogo => null;

        public Image DeviceIcon => null;

        /// <summary>
        /// 取得廠牌名稱
        /// </summary>
        private (string vendorName, string vendorUrl) GetVendorName()
        {
            // There is no cache, so every read of VendorName or VendorURL calls GetVendorInfo
            // again with the stored vendor ID.
            return DiaReader.GetVendorInfo(_vendorId);
        }

        #region Unique 識別
        /// <summary>
        /// Identity fields are set only in the constructors and are exposed read-only, so they stay
        /// fixed for the object's lifetime.
        /// </summary>
        private IoddVersion _version;
        private uint _vendorId;
        private uint _deviceId;
        private string _productId;

        public IoddVersion Version => _version;

        public uint DeviceId => _deviceId;

        public uint VendorId => _vendorId;

        public string ProductId => _productId;

        #endregion


        #region Device 特性

        /// <summary>
        /// 建立 UnknownDevice
        /// </summary>
        /// <param name="portIndex">埠編號</param>
        /// <param name="ioddVersion">IODD Version</param>
        /// <param name="vendorId">廠牌編號</param>
        /// <param name="deviceId">設備編號</param>
        /// <param name="productId">產品編號</param>
        public IOLinkDeviceIsUnknown(uint portIndex,IoddVersion ioddVersion,uint vendorId,uint deviceId,string productId)
        {
            // The cast keeps only the low 8 bits in the default unchecked context, so portIndex
            // 258 becomes 2.
            PortIndex = (byte)portIndex;
            _version = ioddVersion;
            _vendorId = vendorId;
            _deviceId = deviceId;
            _productId = productId;
            // Every unknown device gets the same parenthesised localized label as its name rather
            // than a name from the device.
            DeviceName = $"({Common.Communication.Language.UnknownDevice})";
            _diDoType = DIDOType.DI;
            _operatingMode = OperatingMode.COM3;
            _portCycle = PortCycle.Default;
            _inspectionLevel = InspectionLevel.NoCheck;
            _dataStorage = DataStorage.Disable;
            _portStatus = IOLinkPortOnlineStatus.DisConnect;
            _cycleTimeUs = 0;

            // A fresh Guid marks each instance as a separate physical device.
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Copy 裝置狀態
        /// </summary>
        /// <param name="deviceIsUnknown">來源裝置</param>
        public IOLinkDeviceIsUnknown(IOLinkDeviceIsUnknown deviceIsUnknown)
        {
            // Identity, name and port index are read-only properties, so they can only be copied
            // here, during construction.
            _productId = deviceIsUnknown.ProductId;
            _version = deviceIsUnknown.Version;
            _vendorId = deviceIsUnknown.VendorId;
            _deviceId = deviceIsUnknown.DeviceId;
            PortIndex = deviceIsUnknown.PortIndex;
            DeviceName = deviceIsUnknown.DeviceName;
            // Settings are assigned through the public setters, so each assignment also calls
            // OnPropertyChanged.
            DIDOType = deviceIsUnknown.DIDOType;
            OperatingMode = deviceIsUnknown.OperatingMode;
            PortCycle = deviceIsUnknown.PortCycle;
            InspectionLevel = deviceIsUnknown.InspectionLevel;
            DataStorage = deviceIsUnknown.DataStorage;
            CycleTimeUs = deviceIsUnknown.CycleTimeUs;
            PortStatus = deviceIsUnknown.PortStatus;

            // The copy gets a new Guid rather than the source's, so a clone never shares the
            // source's Guid.
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// 實體裝置ID
        /// </summary>
        public override Guid Guid { get; set; }

        /// <summary>
        /// 網路裝置ID
        /// </summary>
        public override byte PortId => (byte)(PortIndex + 1);


        /// <summary>
        /// 網路端口
        /// </summary>
        public override byte PortIndex { get; }


        /// <summary>
        /// 說明
        /// </summary>
        public override IoLinkPortType PortType => IoLinkPortType.IoLinkDevice;

        /// <summary>
        /// 無法辨識的產品名稱
        /// </summary>
        public override string DeviceName { get; }


        #endregion

        #region 專案使用的參數
        /// <summary>
        /// Every setter in this region stores the value and then raises a notification named after
        /// the property, even when the new value equals the old one.
        /// </summary>
        public override DIDOType DIDOType
        {
            get => _diDoType;
            set
            {
                _diDoType = value;
                OnPropertyChanged(nameof(DIDOType));
            }
        }

        /// <summary>
        /// 操作方式
        /// </summary>
        public override OperatingMode OperatingMode 
        {
            get => _operatingMode;
            set
            {
                _operatingMode = value;
                OnPropertyChanged(nameof(OperatingMode));
            } 
        }

        /// <summary>
        /// PortCycle
        /// </summary>
        public override PortCycle PortCycle 
        {
            get => _portCycle;
            set
            {
                _portCycle = value;
                OnPropertyChanged(nameof(PortCycle));
            } 
        }

        /// <summary>
        /// 檢查參數
        /// </summary>
        public override InspectionLevel InspectionLevel 
        {
            get => _inspectionLevel;
            set
            {
                _inspectionLevel = value;
                OnPropertyChanged(nameof(InspectionLevel));
            }
        }

        /// <summary>
        /// 數據上傳
        /// DataStorage
        /// </summary>
        public override DataStorage DataStorage 
        {
            get => _dataStorage;
            set
            {
                _dataStorage = value;
                OnPropertyChanged(nameof(DataStorage));
            } 
        }

        /// <summary>
        /// 循環時間
        /// </summary>
        public override uint CycleTimeUs 
        {
            get => _cycleTimeUs;
            set
            {
                _cycleTimeUs = value;
                OnPropertyChanged(nameof(CycleTimeUs));
            } 
        }

        /// <summary>
        /// Port 狀態
        /// </summary>
        public override IOLinkPortOnlineStatus PortStatus
        {
            get => _portStatus;
            set
            {
                _portStatus = value;
                OnPropertyChanged(nameof(PortStatus));
            }
        }

        public override string Comment
        {
            get => _comment;
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// 複製裝置狀態
        /// </summary>
        /// <returns>複製的狀態</returns>
        public override IOLinkDeviceBase Clone()
        {
            // The result is typed as the base class, so callers that need the identity members
            // must cast it back.
            return new IOLinkDeviceIsUnknown(this);
        }

        #endregion


        /// <summary>
        /// 計算Check Code
        /// </summary>
        public override ushort  GetChecksum()
        {
            // Each term is cast to ushort and added to a ushort total. In the default unchecked
            // context, only the low 16 bits of each product and of the running sum are kept.
            ushort crc = 0;

            // Every term is multiplied by PortId, so the same settings on different ports give
            // different checksums. For example, PortIndex 2 gives PortId 3 and a first term of 9.
            crc += (ushort)(PortId * PortId);
            crc += (ushort)(PortId * (int)OperatingMode);
            crc += (ushort)(PortId * (int)PortCycle);
            crc += (ushort)(PortId * (int)InspectionLevel);
            crc += (ushort)(PortId * (int)DataStorage);
            crc += (ushort)(PortId * (int)Version);
            crc += (ushort)(PortId * (int)DIDOType);
            // VendorId and DeviceId are uint, so these products are uint before the cast drops
            // their upper bits.
            crc += (ushort)(PortId * VendorId);
            crc += (ushort)(PortId * DeviceId);

            // Encoding.Unicode produces UTF-16 little-endian bytes, two per character, and
            // GetBytes throws if ProductId is null. For example, "A" gives bytes 0x41 and 0x00,
            // which sum to 65; with PortId 3 the term is 195.
            byte[] bytesPid = Encoding.Unicode.GetBytes(ProductId);

            crc += (ushort)(PortId * bytesPid.Sum(x => x));
            return crc;
        }
    }


}
