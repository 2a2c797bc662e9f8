/*
 * Enum entry belonging to a DataTypeType through id_DataTypeType, owning its own comment and text
 * child collections.
 */
using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType_EnumInfoType
    {
        /// <summary>
        /// Both collections start empty so children can be added to a new entry before it is saved.
        /// </summary>
        public DataTypeType_EnumInfoType()
        {
            this.DataTypeType_EnumInfoType_Comment = new HashSet<DataTypeType_EnumInfoType_Comment>();
            this.DataTypeType_EnumInfoType_Text = new HashSet<DataTypeType_EnumInfoType_Text>();
        }
    
        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public string Enum { get; set; }
    
        public virtual DataTypeType DataTypeType { get; set; }
        public virtual ICollection<DataTypeType_EnumInfoType_Comment> DataTypeType_EnumInfoType_Comment { get; set; }
        public virtual ICollection<DataTypeType_EnumInfoType_Text> DataTypeType_EnumInfoType_Text { get; set; }
    }
}
