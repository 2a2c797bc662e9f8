/*
 * Wraps a description file's device range as an input/output pair of DeviceRangeInformation
 * objects, applying the same IEC naming choice to both.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class DeviceRange
    {
        public DeviceRange(IDeviceRange deviceRange, bool useIecRepresentation)
        {
            // A null range leaves Input and Output null rather than empty, so callers must check
            // them before use.
            if (deviceRange == null)
            {
                return;
            }

            Input = new DeviceRangeInformation(deviceRange.InputDeviceRange, useIecRepresentation);
            Output = new DeviceRangeInformation(deviceRange.OutputDeviceRange, useIecRepresentation);
        }

        public DeviceRangeInformation Input { get; set; }

        public DeviceRangeInformation Output { get; set; }
    }
}
