/*
 * Row attaching one VendorSpecificType string, held as text, to an InfoType through id_InfoType.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class InfoType_VendorSpecific
    {
        public long id { get; set; }
        public long id_InfoType { get; set; }
        public string VendorSpecificType { get; set; }
    
        public virtual InfoType InfoType { get; set; }
    }
}
