/*
 * Row for one sub item of a DataTypeType, joined through id_DataTypeType, whose index, sizes,
 * offsets, limits, flags and info values are all stored as strings. Its comments and display names
 * hang off it as child collections that point back through id_DataTypeType_SubItemType.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Collections.Generic;

    public partial class DataTypeType_SubItemType
    {
        /// <summary>
        /// Starts both child collections as empty sets, so a new row can take comments and display
        /// names without null checks.
        /// </summary>
        public DataTypeType_SubItemType()
        {
            this.DataTypeType_SubItemType_Comment = new HashSet<DataTypeType_SubItemType_Comment>();
            this.DataTypeType_SubItemType_DisplayName = new HashSet<DataTypeType_SubItemType_DisplayName>();
        }

        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public string SubIdx { get; set; }
        /// <summary>
        /// BitSize and BitOffs are text, so any caller doing bit arithmetic must parse them first
        /// and handle empty values.
        /// </summary>
        public string BitSize { get; set; }
        public string BitOffs { get; set; }
        public string InfoUnit { get; set; }
        public string DefaultValue { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Flags_Access { get; set; }
        public string Flags_PdoMapping { get; set; }
        public string InfoTypeInfo { get; set; }
        public string InfoType_MinData { get; set; }
        public string InfoType_MaxData { get; set; }
        public string InfoType_DefaultData { get; set; }

        public virtual ICollection<DataTypeType_SubItemType_Comment> DataTypeType_SubItemType_Comment { get; set; }
        public virtual DataTypeType DataTypeType { get; set; }
        public virtual ICollection<DataTypeType_SubItemType_DisplayName> DataTypeType_SubItemType_DisplayName { get; set; }
    }
}
