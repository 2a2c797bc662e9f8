namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of function card slot.
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum FunctionCardSlotType
    {
    }
}
