namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of function card box.
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum FunctionCardBoxType
    {
    }
}
