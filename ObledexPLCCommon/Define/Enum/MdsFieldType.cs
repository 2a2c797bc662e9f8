namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Field type of a legacy parameter.
    /// Only its number is used by the description-file parts; named values come with the parts that name them.
    /// </summary>
    public enum MdsFieldType
    {
    }
}
