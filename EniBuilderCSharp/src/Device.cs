/*
 * Plain data holder for a device's name, cycle time and nested DcInfo settings.
 */
using System;

namespace EniBuilderCSharp
{
    public class Device
    {
        public string Name { get; set; }
        public UInt32 CycleTimeUs { get; set; }
        /// <summary>
        /// Starts null because no constructor sets it, so check it before reading its flags.
        /// </summary>
        public DeviceDcInfo DcInfo { get; set; }

        public class DeviceDcInfo
        {
            public string DcMode { get; set; }
            public bool SyncWindowMonitoring { get; set; }
            public bool SystemTime64Bit { get; set; }
            public bool ContinuousRunTimeMeasuring { get; set; }
        }
    }
}
