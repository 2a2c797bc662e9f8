/*
 * Row of object info for one ObjectType, tied through id_ObjectType, keeping the default string,
 * the min, max and default data and values and the unit as strings, with sub item rows beneath it.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Collections.Generic;
    
	#region ObjectType_ObjectInfoType
    public partial class ObjectType_ObjectInfoType
    {
        public long id { get; set; }
        public long id_ObjectType { get; set; }
        public string DefaultString { get; set; }
        public string MinData { get; set; }
        public string MaxData { get; set; }
        public string DefaultData { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string DefaultValue { get; set; }
        public string Unit { get; set; }

        public virtual ObjectType ObjectType { get; set; }
        public virtual ICollection<ObjectType_ObjectInfoType_SubItem> ObjectType_ObjectInfoType_SubItem { get; set; }
    	/// <summary>
    	/// Starts the sub item collection empty, so new rows can take sub items straight away.
    	/// </summary>
    	public ObjectType_ObjectInfoType() { this.ObjectType_ObjectInfoType_SubItem = new HashSet<ObjectType_ObjectInfoType_SubItem>(); }
	    }
	#endregion
}
