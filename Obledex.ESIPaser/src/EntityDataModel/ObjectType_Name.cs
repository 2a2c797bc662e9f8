/*
 * Row holding one name for an ObjectType; id_ObjectType and NameType_LocaleID are both plain
 * longs, so each name carries a locale.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class ObjectType_Name
    {
        public long id { get; set; }
        public long id_ObjectType { get; set; }
        public long NameType_LocaleID { get; set; }
        public string Name { get; set; }
    
        public virtual NameType NameType { get; set; }
        public virtual ObjectType ObjectType { get; set; }
    }
}
