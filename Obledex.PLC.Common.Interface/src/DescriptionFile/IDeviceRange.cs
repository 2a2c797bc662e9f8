/*
 * Pairs the input range item with the output range item of a device.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IDeviceRange
    {
        IDeviceRangeItem InputDeviceRange { get; }
        IDeviceRangeItem OutputDeviceRange { get; }
    }
}
