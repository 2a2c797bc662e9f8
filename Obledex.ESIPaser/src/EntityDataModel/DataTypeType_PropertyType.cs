/*
 * Row naming one property of a DataTypeType, tied to it through id_DataTypeType, without a locale
 * column.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType_PropertyType
    {
        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public string Name { get; set; }
    
        public virtual DataTypeType DataTypeType { get; set; }
    }
}
