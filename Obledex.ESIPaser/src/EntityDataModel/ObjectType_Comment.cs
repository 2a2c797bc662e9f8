/*
 * Row holding one comment for an ObjectType; id_ObjectType and NameType_LocaleID are both plain
 * longs, so each comment carries a locale.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class ObjectType_Comment
    {
        public long id { get; set; }
        public long id_ObjectType { get; set; }
        public long NameType_LocaleID { get; set; }
        public string Comment { get; set; }
    
        public virtual NameType NameType { get; set; }
        public virtual ObjectType ObjectType { get; set; }
    }
}
