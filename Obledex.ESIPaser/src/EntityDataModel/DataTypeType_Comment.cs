/*
 * Comment text attached to a DataTypeType, optionally tied to a NameType through the nullable
 * NameType_LocaleID key.
 */
using System;

namespace Obledex.ESIPaser.EntityDataModel
{
    public class DataTypeType_Comment
    {
        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public Nullable<long> NameType_LocaleID { get; set; }
        public string Comment { get; set; }
    
        public virtual DataTypeType DataTypeType { get; set; }
        public virtual NameType NameType { get; set; }
    }
}
