using System;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// The Info element of a device. A port that the device does not have stays null.
    /// </summary>
    [Serializable]
    public class InfoTypeInfo
    {
        public InfoTypePortInfo PortA { get; set; }

        public InfoTypePortInfo PortB { get; set; }

        public InfoTypePortInfo PortC { get; set; }

        public InfoTypePortInfo PortD { get; set; }

        public Object DeviceFeature { get; set; }

        public Object ExecutionUnit { get; set; }

        public Object VendorSpecific { get; set; }
    }
}
