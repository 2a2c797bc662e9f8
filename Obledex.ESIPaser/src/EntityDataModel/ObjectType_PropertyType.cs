/*
 * Row naming one property of an ObjectType, tied through id_ObjectType; NameType_LocaleID is
 * nullable, so the property name may have no locale.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;

    public partial class ObjectType_PropertyType
    {
        public long id { get; set; }
        public long id_ObjectType { get; set; }
        public Nullable<long> NameType_LocaleID { get; set; }
        public string Name { get; set; }

        public virtual NameType NameType { get; set; }
        public virtual ObjectType ObjectType { get; set; }
    }
}
