namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    
    public partial class DataTypeType_Comment
    {
        /// <summary>
        /// Localized comment on a data type; the locale may be null.
        /// </summary>
        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public Nullable<long> NameType_LocaleID { get; set; }
        public string Comment { get; set; }
    
        public virtual DataTypeType DataTypeType { get; set; }
        public virtual NameType NameType { get; set; }
    }
}
