/*
 * Five read-only flags reporting which communication operations a device supports.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    public interface ICommunication
    {
        bool SupportUpload { get; }
        bool SupportDownload { get; }
        bool SupportScan { get; }
        bool SupportOnline { get; }
        bool SupportForceCoil { get; }
    }
}
