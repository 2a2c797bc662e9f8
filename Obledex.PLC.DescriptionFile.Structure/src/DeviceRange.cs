/*
 * Holds separate input and output range items, both null until assigned.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal class DeviceRange : IDeviceRange
    {
        public IDeviceRangeItem InputDeviceRange { get; set; }
        public IDeviceRangeItem OutputDeviceRange { get; set; }
    }
}
