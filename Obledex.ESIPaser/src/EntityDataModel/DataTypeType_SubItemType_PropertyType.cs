/*
 * Row holding one property name for a DataTypeType_SubItemType through
 * id_DataTypeType_SubItemType; NameType_LocaleID is nullable, leaving the link to a NameType
 * optional.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;

    public partial class DataTypeType_SubItemType_PropertyType
    {
        public long id { get; set; }
        public long id_DataTypeType_SubItemType { get; set; }
        public Nullable<long> NameType_LocaleID { get; set; }
        public string Name { get; set; }

        public virtual DataTypeType_SubItemType DataTypeType_SubItemType { get; set; }
        public virtual NameType NameType { get; set; }
    }
}
