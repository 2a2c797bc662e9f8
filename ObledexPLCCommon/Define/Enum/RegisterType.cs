namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Register type of a legacy data exchange block.
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum RegisterType
    {
    }
}
