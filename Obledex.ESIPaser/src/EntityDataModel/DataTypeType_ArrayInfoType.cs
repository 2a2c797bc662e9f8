/*
 * Array bounds row for one DataTypeType, tied by id_DataTypeType; LBound and Elements stay as
 * text.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType_ArrayInfoType
    {
        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public string LBound { get; set; }
        public string Elements { get; set; }
    
        public virtual DataTypeType DataTypeType { get; set; }
    }
}
