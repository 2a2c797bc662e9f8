/*
 * Row of a DDF device, at the root of the DDF tables: versions, completes and DIA links point at
 * its Id, and DB.RemoveDdf deletes them with it.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Device
    {
        public int Id { get; set; }
        public string VendorCode { get; set; }
        public string ProdClass { get; set; }
        public string ProdSeries { get; set; }
        public string ProdType { get; set; }
        public string ProdCode { get; set; }
        public string FileName { get; set; }
        public string IconName { get; set; }

        public int Lock { get; set; }
    }
}
