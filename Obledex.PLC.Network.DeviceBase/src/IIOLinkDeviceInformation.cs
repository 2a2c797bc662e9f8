/*
 * Read-only descriptive data for an IO-Link device: four strings and two images.
 */
using System.Drawing;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IIOLinkDeviceInformation
    {
        string VendorName { get; }
        string VendorURL { get; }
        string SioIsduDs { get; }
        string Description { get; }

        Image VendorLogo { get; }
        Image DeviceIcon { get; }
    }
}
