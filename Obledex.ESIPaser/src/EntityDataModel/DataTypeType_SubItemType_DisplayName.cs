/*
 * Row holding one display name for a DataTypeType_SubItemType through id_DataTypeType_SubItemType,
 * with a nullable NameType_LocaleID, so the name may have no locale.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    
    public partial class DataTypeType_SubItemType_DisplayName
    {
        public long id { get; set; }
        public long id_DataTypeType_SubItemType { get; set; }
        public Nullable<long> NameType_LocaleID { get; set; }
        public string DisplayName { get; set; }
    
        public virtual DataTypeType_SubItemType DataTypeType_SubItemType { get; set; }
        public virtual NameType NameType { get; set; }
    }
}
