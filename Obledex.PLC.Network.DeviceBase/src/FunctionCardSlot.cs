/*
 * Models a function-card slot and works out, from its slot type, which protocols and physical
 * ports the card offers. The constructor drives everything. For a real card type it resolves a
 * device id and loads a hardware configuration when DiaReader reports a DDF. It then builds the
 * protocol and port lists from the Function_Card mode of that configuration, or from EthernetIp
 * link data otherwise. Image turns the slot type and the IsCut flag into a bitmap, and setting
 * IsCut raises ImageChangeNotify so listeners can fetch it again.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Network.DeviceBase.Properties;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class FunctionCardSlot
    {
        #region Field

        private List<ProtocolType> _supportProtocolList;
        private List<PhysicalPortBase> _physicalPortList;
        private bool _isCut;

        #endregion Field

        #region Constructor

        /// <summary>
        /// Order matters. HardwareConfigurationWithoutFwValue must be assigned before both
        /// Initialize calls, because each branches on it. The port list must exist before default
        /// data-exchange tables are set per Ethernet port. A None slot gets a default hardware
        /// configuration and empty protocol and port lists.
        /// </summary>
        public FunctionCardSlot(FunctionCardSlotType functionCardSlotType, int physicalPortId)
        {
            Type = functionCardSlotType;

            PhysicalPortId = physicalPortId;

            _supportProtocolList = new List<ProtocolType>();

            _physicalPortList = new List<PhysicalPortBase>();

            if (functionCardSlotType == FunctionCardSlotType.None)
            {
                EthernetIp = null;

                HardwareConfigurationWithoutFwValue = new HardwareConfigurationWithoutFwValue();
            }
            else
            {
                long deviceId = -1;
                // The lookup fills deviceId; -1 stays only when the lookup fails, and
                // then the exception stops construction.
                if (!DiaReader.GetDeviceIdByFunctionCardSlotType(functionCardSlotType, out deviceId))
                {
                    throw new Exception();
                }

                // Without a DDF the get-only configuration stays null, which sends both Initialize
                // methods into their EthernetIp fallback branch.
                if (DiaReader.HasDdf(deviceId))
                {
                    HardwareConfigurationWithoutFwValue = new HardwareConfigurationWithoutFwValue(deviceId);
                }

                EthernetIp = null;

                InitializeSupportProtocolList();

                InitializePhysicalPortList();

                if (EthernetIp is not null)
                {
                    // Each Ethernet port in the newly built list gets a default data-exchange
                    // table keyed by its Id.
                    foreach (PortEthernet ethernetPhysicsPort in PhysicsPortList.OfType<PortEthernet>())
                    {
                        EthernetIp.SetDefaultDataExchangeTable(ethernetPhysicsPort.Id);
                    }
                }
            }
        }

        #endregion Constructor

        #region Property

        public FunctionCardSlotType Type { get; private set; }

        /// <summary>
        /// Invoked by the IsCut setter, so subscribers learn that Image should be read again.
        /// </summary>
        public Common.Utility.Extension.MyEventHandler ImageChangeNotify { get; set; } = new Common.Utility.Extension.MyEventHandler();

        /// <summary> 是否被剪下. </summary>
        public bool IsCut
        {
            get
            {
                return _isCut;
            }
            set
            {
                // The notification fires on every assignment, even when the value does not change.
                _isCut = value;

                ImageChangeNotify.Invoke();
            }
        }

        /// <summary> 狀態圖. </summary>
        public Bitmap Image
        {
            get
            {
                // Not cut returns the resource bitmap as is; cut returns it passed through
                // TransparentImage at the AppearanceDefine transparency level. The four RS-422
                // variants share one picture, and None shares the fallback picture with any
                // unlisted type.
                switch (Type)
                {
                    case FunctionCardSlotType.Ethernet:
                        if (!IsCut)
                        {
                            return Resources.rj45_22x50;
                        }

                        return Resources.rj45_22x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                    case FunctionCardSlotType.Rs232:
                        if (!IsCut)
                        {
                            return Resources.rs232_22x50;
                        }

                        return Resources.rs232_22x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                    case FunctionCardSlotType.Rs422:
                    case FunctionCardSlotType.Rs422Isol:
                    case FunctionCardSlotType.Rs422With5Vdc:
                    case FunctionCardSlotType.Rs422With12Vdc:
                        if (!IsCut)
                        {
                            return Resources.rs422_29x50;
                        }

                        return Resources.rs422_29x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                    case FunctionCardSlotType.None:
                        if (!IsCut)
                        {
                            return Resources.none_22x50;
                        }

                        return Resources.none_22x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                    default:
                        if (!IsCut)
                        {
                            return Resources.none_22x50;
                        }

                        return Resources.none_22x50.TransparentImage((float)AppearanceDefine.TRANSPARENT_IMAGE);
                }
            }
        }

        /// <summary> 物理Port Id. </summary>
        public int PhysicalPortId { get; private set; }

        /// <summary> 支援協定清單. </summary>
        public IEnumerable<ProtocolType> SupportProtocolList
        {
            get
            {
                // Returns the backing list itself. After construction it is either a copy of the
                // mode's protocol types or the fallback list.
                return _supportProtocolList;
            }
        }

        /// <summary> 物理Port清單. </summary>
        public IEnumerable<PhysicalPortBase> PhysicsPortList
        {
            get
            {
                return _physicalPortList;
            }
        }

        public EtherNetIp EthernetIp { get; private set; }

        public HardwareConfigurationWithoutFwValue HardwareConfigurationWithoutFwValue { get; }

        /// <summary>
        /// Fixed to Function_Card, so every mode lookup in this class reads the Function_Card entry
        /// of the DDF user-defined mode list.
        /// </summary>
        private ModuleMode _moduleMode
        {
            get
            {
                return ModuleMode.Function_Card;
            }
        }

        #endregion Property

        #region Method

        /// <summary> 利用PortId取得支援協定清單. </summary>
        public IEnumerable<ProtocolType> GetSupportProtocolListByPortId(long portId)
        {
            // Finds the Function_Card mode, then the physical port whose Id equals portId. An
            // unknown id yields an empty list rather than null. This needs a configuration whose
            // mode list contains that mode, because GetModeInformation can return null and the
            // next member access would then throw.
            var phys = GetModeInformation(_moduleMode).PhysicalPortList.FirstOrDefault(x => (long)x.Id == portId);
            if (phys is null)
            {
                return new List<ProtocolType>();
            }

            return phys.SupportProtocolList.Select(x => x.ProtocolType);
        }

        /// <summary> 初始化支援協定清單. </summary>
        private void InitializeSupportProtocolList()
        {
            if (HardwareConfigurationWithoutFwValue is not null)
            {
                var info = GetModeInformation(_moduleMode);
                // ToList takes a copy, which replaces the empty list made in the constructor.
                _supportProtocolList = info.ProtocolTypeList.ToList();
            }
            else
            {
                // Fallback when no DDF was loaded: EtherNet/IP is listed only if an EthernetIp
                // object exists.
                if (EthernetIp is not null)
                {
                    _supportProtocolList.Add(ProtocolType.Ethernetip);
                }
            }
        }

        /// <summary> 初始化物理Port清單. </summary>
        private void InitializePhysicalPortList()
        {
            if (HardwareConfigurationWithoutFwValue is not null)
            {
                var info = GetModeInformation(_moduleMode);
                foreach (var physicalPort in info.PhysicalPortList)
                {
                    // Each DDF port becomes the matching port class, with the DDF Id carried over.
                    // Interface types not listed here, such as IOLink, add no port.
                    switch (physicalPort.Type)
                    {
                        case InterfaceType.CAN:
                            _physicalPortList.Add(new PortCAN { Id = physicalPort.Id });
                            break;
                        case InterfaceType.Ethernet:
                            _physicalPortList.Add(new PortEthernet(PortConnectionType.SinglePort) { Id = physicalPort.Id });
                            break;
                        case InterfaceType.MII:
                            _physicalPortList.Add(new PortMII { Id = physicalPort.Id });
                            break;
                        case InterfaceType.COM:
                            _physicalPortList.Add(new PortCOM { Id = physicalPort.Id });
                            break;
                        case InterfaceType.USB:
                            _physicalPortList.Add(new PortUSB { Id = physicalPort.Id });
                            break;
                    }
                }
            }
            else
            {
                if (EthernetIp is not null)
                {
                    // Fallback numbering starts at 1. With MaxInst 2, the loop adds Ethernet ports
                    // with Id 1 and Id 2.
                    int counter = 0;
                    for (int i = 0, to = (int)EthernetIp.EdsInfo.EthernetLink.MaxInst; i < to; i++)
                    {
                        _physicalPortList.Add(new PortEthernet(PortConnectionType.SinglePort) { Id = ++counter });
                    }
                }
            }
        }

        private IMode GetModeInformation(ModuleMode moduleMode)
        {
            // FirstOrDefault gives null when no mode matches. HardwareConfigurationWithoutFwValue
            // and its DdfInfo must both be present.
            return HardwareConfigurationWithoutFwValue.DdfInfo.UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode);
        }

        #endregion Method
    }
}
