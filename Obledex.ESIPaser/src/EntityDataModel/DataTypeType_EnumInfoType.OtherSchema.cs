/*
 * Adds text columns to DataTypeType_EnumInfoType; OrderIdx and the min, max and default data stay
 * unparsed strings.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType_EnumInfoType
    {
        public string TraceEnum { get; set; }
        public string OrderIdx { get; set; }
        public string Info_MinData { get; set; }
        public string Info_MaxData { get; set; }
        public string Info_DefaultData { get; set; }
    }
}
