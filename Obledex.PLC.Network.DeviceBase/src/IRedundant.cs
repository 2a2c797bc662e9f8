/*
 * Three settable flags covering redundancy, master connection and fiber optic cable.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    public interface IRedundant
    {
        bool IsRedundant { get; set; }
        bool IsConnectedMaster { get; set; }
        bool IsConnectedFiberOpticCable { get; set; }
    }
}
