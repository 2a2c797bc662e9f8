namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Field type of a legacy parameter, kept in one byte.
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum MdsFieldType : byte
    {
        Undefined = 0
    }
}
