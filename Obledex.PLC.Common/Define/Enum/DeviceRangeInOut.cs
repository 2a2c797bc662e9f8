namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Input or output side of a device range or of process data.
    /// </summary>
    public enum DeviceRangeInOut
    {
        In = 0,
        INPUT = In,
        Input = In,
        InDeviceRange = In,
        DeviceRangeInput = In,
        Out,
        OUTPUT = Out,
        Output = Out,
        OutDeviceRange = Out
    }
}
