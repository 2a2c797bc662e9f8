/*
 * Row holding one comment for a DataTypeType_EnumInfoType through id_DataTypeType_EnumInfoType;
 * NameType_LocaleID is nullable, so a comment may carry no locale.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    
    public partial class DataTypeType_EnumInfoType_Comment
    {
        public long id { get; set; }
        public long id_DataTypeType_EnumInfoType { get; set; }
        public Nullable<long> NameType_LocaleID { get; set; }
        public string Comment { get; set; }
    
        public virtual DataTypeType_EnumInfoType DataTypeType_EnumInfoType { get; set; }
        public virtual NameType NameType { get; set; }
    }
}
