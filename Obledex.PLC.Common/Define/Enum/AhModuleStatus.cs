namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Status of an AH module.
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum AhModuleStatus
    {
        Stop = 0,
        Run = 1,
        EXECUCTION = Run,
        Normal,
        Abnormal
    }
}
