/*
 * Extends IFileInfo with an IODD version, 32-bit device and vendor IDs and a string product ID.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IIoddDevice : IFileInfo
    {
        IoddVersion Version { get; }
        uint DeviceId { get; }
        uint VendorId { get; }
        string ProductId { get; }
    }
}
