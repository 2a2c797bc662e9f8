/*
 * Adds the array info's minimum, maximum and default data, each kept as text.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType_ArrayInfoType
    {
        public string Info_MinData { get; set; }
        public string Info_MaxData { get; set; }
        public string Info_DefaultData { get; set; }
    }
}
