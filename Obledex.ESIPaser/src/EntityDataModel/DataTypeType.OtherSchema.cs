namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Collections.Generic;

    public partial class DataTypeType
    {
        /// <summary>
        /// Data type with array, enum and sub-item details; every child collection starts empty.
        /// </summary>
        public DataTypeType()
        {
            this.DataTypeType_ArrayInfoType = new HashSet<DataTypeType_ArrayInfoType>();
            this.DataTypeType_Comment = new HashSet<DataTypeType_Comment>();
            this.DataTypeType_EnumInfoType = new HashSet<DataTypeType_EnumInfoType>();
            this.DataTypeType_PropertyType = new HashSet<DataTypeType_PropertyType>();
            this.DataTypeType_SubItemType = new HashSet<DataTypeType_SubItemType>();
        }

        public long id { get; set; }
        /// <summary>
        /// Holds the type's own name; the "1" suffix keeps the property from clashing with the
        /// class name.
        /// </summary>
        public string DataTypeType1 { get; set; }
        public string BitSize { get; set; }
        /// <summary>
        /// Base type and its bit size are text, as are the min, max and default values.
        /// </summary>
        public string BaseType { get; set; }
        public string BaseType_BitSize { get; set; }
        public string InfoUnit { get; set; }
        public string DefaultValue { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string Info_MinData { get; set; }
        public string Info_MaxData { get; set; }
        public string Info_DefaultData { get; set; }

        public virtual ICollection<DataTypeType_ArrayInfoType> DataTypeType_ArrayInfoType { get; set; }
        public virtual ICollection<DataTypeType_Comment> DataTypeType_Comment { get; set; }
        public virtual ICollection<DataTypeType_EnumInfoType> DataTypeType_EnumInfoType { get; set; }
        public virtual ICollection<DataTypeType_PropertyType> DataTypeType_PropertyType { get; set; }
        public virtual ICollection<DataTypeType_SubItemType> DataTypeType_SubItemType { get; set; }
    }
}
