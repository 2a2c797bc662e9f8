namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Why a hardware configuration compile failed.
    /// </summary>
    public enum CompileFailedState
    {
        None,
        AddModule,
        ApiFailed,
        DeviceRangeInsufficient
    }
}
