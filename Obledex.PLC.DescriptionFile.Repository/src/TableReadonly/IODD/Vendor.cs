/*
 * Plain record of an IODD vendor: a numeric row Id, a long VendorID, a company name and a web
 * address.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.IODD
{
    public sealed class Vendor
    {
        public int Id { get; set; }
        public long VendorID { get; set; }
        public string CompanyName { get; set; }
        public string WebAddress { get; set; }
    }
}
