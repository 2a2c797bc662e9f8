using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// Mappings between the legacy HWCONFIG codes and the description-file (DDF) values.
    /// </summary>
    public static class DdfMappingTable
    {
        /// <summary>
        /// The DDF field type of a legacy parameter field type: both keep the same field number.
        /// </summary>
        public static FieldType GetFieldType(MdsFieldType mdsFieldType)
        {
            return (FieldType)(int)mdsFieldType;
        }
    }
}
