namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Collections.Generic;

    public partial class DataTypeType_EnumInfoType
    {
        /// <summary>
        /// One enum entry of a data type; its texts and comments start as empty sets.
        /// </summary>
        public DataTypeType_EnumInfoType()
        {
            this.DataTypeType_EnumInfoType_Comment = new HashSet<DataTypeType_EnumInfoType_Comment>();
            this.DataTypeType_EnumInfoType_Text = new HashSet<DataTypeType_EnumInfoType_Text>();
        }

        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public string TraceEnum { get; set; }
        /// <summary>
        /// The order index is text, so sorting on it is lexical unless parsed first.
        /// </summary>
        public string OrderIdx { get; set; }
        public string Info_MinData { get; set; }
        public string Info_MaxData { get; set; }
        public string Info_DefaultData { get; set; }

        public virtual ICollection<DataTypeType_EnumInfoType_Comment> DataTypeType_EnumInfoType_Comment { get; set; }
        public virtual DataTypeType DataTypeType { get; set; }
        public virtual ICollection<DataTypeType_EnumInfoType_Text> DataTypeType_EnumInfoType_Text { get; set; }
    }
}
