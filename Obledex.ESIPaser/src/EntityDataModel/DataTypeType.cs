/*
 * Entity row for a data type, holding its textual index, name, base type and bit size. It owns
 * five child collections; array info, comment and enum info rows point back to it through
 * id_DataTypeType.
 */
using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType
    {
        /// <summary>
        /// Starts every child collection as an empty HashSet so a new instance can take children
        /// before saving without null checks.
        /// </summary>
        public DataTypeType()
        {
            this.DataTypeType_ArrayInfoType = new HashSet<DataTypeType_ArrayInfoType>();
            this.DataTypeType_Comment = new HashSet<DataTypeType_Comment>();
            this.DataTypeType_EnumInfoType = new HashSet<DataTypeType_EnumInfoType>();
            this.DataTypeType_SubItemType = new HashSet<DataTypeType_SubItemType>();
            this.DataTypeType_PropertyType = new HashSet<DataTypeType_PropertyType>();
        }
    
        public long id { get; set; }
        public string Index { get; set; }
        public string Name { get; set; }
        public string BaseType { get; set; }
        /// <summary>
        /// BitSize, like Index, is stored as text, so numeric use needs parsing first.
        /// </summary>
        public string BitSize { get; set; }
    
        public virtual ICollection<DataTypeType_ArrayInfoType> DataTypeType_ArrayInfoType { get; set; }
        public virtual ICollection<DataTypeType_Comment> DataTypeType_Comment { get; set; }
        public virtual ICollection<DataTypeType_EnumInfoType> DataTypeType_EnumInfoType { get; set; }
        public virtual ICollection<DataTypeType_SubItemType> DataTypeType_SubItemType { get; set; }
        public virtual ICollection<DataTypeType_PropertyType> DataTypeType_PropertyType { get; set; }
    }
}
