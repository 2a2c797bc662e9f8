/*
 * Row of an EDS device. Its Id is the key that EDS_W_Complete.DeviceId, EDS_W_Import.EdsId and
 * DIA_W_Device.EdsDeviceId point at, and DB.RemoveEds deletes all of these together.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class EDS_W_Device
    {
        public int Id { get; set; }
        /// <summary>
        /// Vendor, product and revision codes are strings here, while
        /// DDF_W_UserDefine_ExternalLink_EDS holds the same kinds of values as ints.
        /// </summary>
        public string VendCode { get; set; }
        public string VendName { get; set; }
        public string ProdType { get; set; }
        public string ProdTypeStr { get; set; }
        public string ProdCode { get; set; }
        public string MajRev { get; set; }
        public string MinRev { get; set; }
        public string ProdName { get; set; }
        public string Catalog { get; set; }
        public string ExcludeFromAdapterRackConnection { get; set; }
        public string Icon { get; set; }
        public string IconContents { get; set; }
        public string DeviceStatusAssembly { get; set; }
        public string DeviceStatusAssembly2 { get; set; }
        public int Lock { get; set; }
    }
}
