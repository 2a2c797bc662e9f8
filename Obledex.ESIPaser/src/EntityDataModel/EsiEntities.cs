/*
 * Entity Framework 6 context that maps the entity classes to database tables, one DbSet per
 * entity. Either constructor picks the connection, and every query, insert or update goes through
 * the DbSet properties and is saved by the context. Because OnModelCreating throws, the model must
 * come from the mapping metadata named in the connection string, never from Code First
 * conventions.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class EsiEntities : DbContext
    {
        /// <summary>
        /// Takes either a full connection string or a name= reference and hands it unchanged to
        /// DbContext.
        /// </summary>
        public EsiEntities(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Reads the connection string named EsiEntities from the application configuration file;
        /// the name= form makes Entity Framework require that entry to exist.
        /// </summary>
        public EsiEntities()
            : base("name=EsiEntities")
        {
        }
    
        /// <summary>
        /// Entity Framework calls this only when building a model by Code First; throwing
        /// UnintentionalCodeFirstException stops that, so a connection string without model
        /// metadata fails instead of producing a schema by convention.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each DbSet queries and tracks one entity type; InfoTypes is the only property whose name
        /// differs from its entity type, so code searching for an InfoType set must use that plural
        /// name.
        /// </summary>
        public virtual DbSet<DataTypeType> DataTypeType { get; set; }
        public virtual DbSet<DataTypeType_ArrayInfoType> DataTypeType_ArrayInfoType { get; set; }
        public virtual DbSet<DataTypeType_Comment> DataTypeType_Comment { get; set; }
        public virtual DbSet<DataTypeType_EnumInfoType> DataTypeType_EnumInfoType { get; set; }
        public virtual DbSet<DataTypeType_EnumInfoType_Comment> DataTypeType_EnumInfoType_Comment { get; set; }
        public virtual DbSet<DataTypeType_EnumInfoType_Text> DataTypeType_EnumInfoType_Text { get; set; }
        public virtual DbSet<DataTypeType_SubItemType> DataTypeType_SubItemType { get; set; }
        public virtual DbSet<DataTypeType_SubItemType_Comment> DataTypeType_SubItemType_Comment { get; set; }
        public virtual DbSet<DataTypeType_SubItemType_DisplayName> DataTypeType_SubItemType_DisplayName { get; set; }
        public virtual DbSet<DataTypeType_SubItemType_PropertyType> DataTypeType_SubItemType_PropertyType { get; set; }
        public virtual DbSet<NameType> NameType { get; set; }
        public virtual DbSet<ObjectType> ObjectType { get; set; }
        public virtual DbSet<ObjectType_Comment> ObjectType_Comment { get; set; }
        public virtual DbSet<ObjectType_Name> ObjectType_Name { get; set; }
        public virtual DbSet<ObjectType_ObjectInfoType_SubItem> ObjectType_ObjectInfoType_SubItem { get; set; }
    	public virtual DbSet<DatabaseInfo> DatabaseInfo { get; set;  }
    	public virtual DbSet<ObjectType_ObjectInfoType> ObjectType_ObjectInfoType { get; set;  }
        public virtual DbSet<DataTypeType_PropertyType> DataTypeType_PropertyType { get; set; }
        public virtual DbSet<ObjectType_PropertyType> ObjectType_PropertyType { get; set; }
        public virtual DbSet<InfoType_DeviceFeature> InfoType_DeviceFeature { get; set; }
        public virtual DbSet<InfoType_DeviceFeature_Register> InfoType_DeviceFeature_Register { get; set; }
        public virtual DbSet<InfoType_ExecutionUnit> InfoType_ExecutionUnit { get; set; }
        public virtual DbSet<InfoType_Port> InfoType_Port { get; set; }
        public virtual DbSet<InfoType_VendorSpecific> InfoType_VendorSpecific { get; set; }
        public virtual DbSet<InfoType> InfoTypes { get; set; }
    }
}
