namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// Whether an IODD parameter can be written and whether its value differs from the one it
    /// had when the device was made.
    /// </summary>
    public enum ValueState
    {
        ReadOnly,
        Writeable,
        Changed
    }
}
