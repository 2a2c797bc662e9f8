/*
 * Row holding one text string for a DataTypeType_EnumInfoType through
 * id_DataTypeType_EnumInfoType; NameType_LocaleID is nullable, so the text may carry no locale.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    
    public partial class DataTypeType_EnumInfoType_Text
    {
        public long id { get; set; }
        public long id_DataTypeType_EnumInfoType { get; set; }
        public Nullable<long> NameType_LocaleID { get; set; }
        public string Text { get; set; }
    
        public virtual DataTypeType_EnumInfoType DataTypeType_EnumInfoType { get; set; }
        public virtual NameType NameType { get; set; }
    }
}
