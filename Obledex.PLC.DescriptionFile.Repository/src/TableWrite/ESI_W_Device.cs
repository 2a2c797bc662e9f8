/*
 * Row of an ESI device, identified by vendor, product code and revision number, all stored as
 * strings.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class ESI_W_Device
    {
        public int Id { get; set; }
        public string VendorId { get; set; }
        public string ProductCode { get; set; }
        public string RevisionNo { get; set; }
        public int Lock { get; set; }
    }
}
