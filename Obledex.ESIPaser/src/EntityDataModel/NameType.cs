/*
 * Locale entity that other rows point at through their NameType_LocaleID columns. Comments, texts,
 * display names, names and property names on data types, sub items and objects link here, and this
 * class holds the reverse collection for each of those ten relations. Those columns are named
 * after LocaleID, and Description carries the text for that locale.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Collections.Generic;
    
    public partial class NameType
    {
        /// <summary>
        /// Starts every reverse collection empty, so adding a localized row to a new NameType needs
        /// no null check.
        /// </summary>
        public NameType()
        {
            this.DataTypeType_Comment = new HashSet<DataTypeType_Comment>();
            this.DataTypeType_EnumInfoType_Comment = new HashSet<DataTypeType_EnumInfoType_Comment>();
            this.DataTypeType_EnumInfoType_Text = new HashSet<DataTypeType_EnumInfoType_Text>();
            this.DataTypeType_SubItemType_Comment = new HashSet<DataTypeType_SubItemType_Comment>();
            this.DataTypeType_SubItemType_DisplayName = new HashSet<DataTypeType_SubItemType_DisplayName>();
            this.DataTypeType_SubItemType_PropertyType = new HashSet<DataTypeType_SubItemType_PropertyType>();
            this.ObjectType_Comment = new HashSet<ObjectType_Comment>();
            this.ObjectType_Name = new HashSet<ObjectType_Name>();
            this.DataTypeType_PropertyType = new HashSet<DataTypeType_PropertyType>();
            this.ObjectType_PropertyType = new HashSet<ObjectType_PropertyType>();
        }
    
        /// <summary>
        /// ObjectType_Comment and ObjectType_Name hold their link to this value as a plain long and
        /// so always name a locale, while the DataTypeType_EnumInfoType and
        /// DataTypeType_SubItemType children and ObjectType_PropertyType use Nullable&lt;long&gt;.
        /// </summary>
        public long LocaleID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<DataTypeType_Comment> DataTypeType_Comment { get; set; }
        public virtual ICollection<DataTypeType_EnumInfoType_Comment> DataTypeType_EnumInfoType_Comment { get; set; }
        public virtual ICollection<DataTypeType_EnumInfoType_Text> DataTypeType_EnumInfoType_Text { get; set; }
        public virtual ICollection<DataTypeType_SubItemType_Comment> DataTypeType_SubItemType_Comment { get; set; }
        public virtual ICollection<DataTypeType_SubItemType_DisplayName> DataTypeType_SubItemType_DisplayName { get; set; }
        public virtual ICollection<DataTypeType_SubItemType_PropertyType> DataTypeType_SubItemType_PropertyType { get; set; }
        public virtual ICollection<ObjectType_Comment> ObjectType_Comment { get; set; }
        public virtual ICollection<ObjectType_Name> ObjectType_Name { get; set; }
        public virtual ICollection<DataTypeType_PropertyType> DataTypeType_PropertyType { get; set; }
        public virtual ICollection<ObjectType_PropertyType> ObjectType_PropertyType { get; set; }
    }
}
