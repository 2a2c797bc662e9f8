using System;
using System.Collections.Generic;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// Saved IO-Link device of one port: port settings, IODD identity when it has a sensor and the
    /// parameters changed from the IODD.
    /// </summary>
    public class ProjectIoLinkDevice
    {
        public ProjectIoLinkDevice(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; set; }

        public Guid Guid { get; set; }

        public string DeviceName { get; set; }

        public string Comment { get; set; }

        public OperatingMode OperatingMode { get; set; }

        public PortCycle PortCycle { get; set; }

        public InspectionLevel InspectionLevel { get; set; }

        public DataStorage DataStorage { get; set; }

        public DIDOType DiDoType { get; set; }

        public uint CycleTimeUs { get; set; }

        public bool HasSensor { get; set; }

        public uint VendorId { get; set; }

        public uint DeviceId { get; set; }

        public byte RevisionId { get; set; }

        public string ProductId { get; set; }

        public List<ProjectIoLinkIoddParameter> ModifiedParameterList { get; set; } = new List<ProjectIoLinkIoddParameter>();
    }
}
