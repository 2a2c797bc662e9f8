/*
 * Sub item row under an ObjectType_ObjectInfoType, with a name and its own default string, min,
 * max and default data and values and unit, each stored as text.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class ObjectType_ObjectInfoType_SubItem
    {
        public long id { get; set; }
        /// <summary>
        /// Holds the parent ObjectType_ObjectInfoType id, though this column name drops the
        /// ObjectType_ prefix that the parent's class name carries.
        /// </summary>
        public long id_ObjectInfoType { get; set; }
        public string Name { get; set; }
        public string Info_DefaultString { get; set; }
        public string Info_MinData { get; set; }
        public string Info_MaxData { get; set; }
        public string Info_DefaultData { get; set; }
        public string Info_MinValue { get; set; }
        public string Info_MaxValue { get; set; }
        public string Info_DefaultValue { get; set; }
        public string Info_Unit { get; set; }

        public virtual ObjectType_ObjectInfoType ObjectType_ObjectInfoType { get; set; }
    }
}
