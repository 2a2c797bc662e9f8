/*
 * Holds the data common to every physical port and declares the CAN and COM kinds. Each subclass
 * fixes its InterfaceType in its constructor through the protected setter and passes SinglePort to
 * the base.
 */
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public abstract class PhysicalPortBase
    {
        #region Constructor

        public PhysicalPortBase(PortConnectionType portConnectionType = PortConnectionType.SinglePort)
        {
            // -1 marks a port whose Id has not been assigned; FunctionCardSlot sets it through an
            // object initializer right after construction.
            Id = -1;

            PortConnectionType = portConnectionType;
        }

        #endregion Constructor

        #region Property

        public int Id { get; set; }

        /// <summary> 於DPS節點圖中的元件寬度. </summary>
        public float Width { get; set; }

        /// <summary> 於DPS節點圖中的元件高度. </summary>
        public float Height { get; set; }

        /// <summary> 通訊接口. </summary>
        public InterfaceType InterfaceType { get; protected set; }

        /// <summary> 前/底接頭要格. </summary>
        public PortConnectionType PortConnectionType { get; set; }
        #endregion Property
    }

    internal class PortCAN : PhysicalPortBase
    {
        #region Constructor

        public PortCAN() : base(PortConnectionType.SinglePort)
        {
            InterfaceType = InterfaceType.CAN;
        }

        #endregion Constructor
    }

    internal class PortCOM : PhysicalPortBase
    {
        #region Constructor

        public PortCOM() : base(PortConnectionType.SinglePort)
        {
            InterfaceType = InterfaceType.COM;
        }

        #endregion Constructor

        /// <summary>
        /// Starts as an empty list on each COM port.
        /// </summary>
        public List<ComType> SupportComTypeList { get; set; } = new List<ComType>();
    }
}
