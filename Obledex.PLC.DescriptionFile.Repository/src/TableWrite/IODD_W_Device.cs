/*
 * Row of an IODD device; products, completes and DIA links refer to its Id, not to its own
 * DeviceId field.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class IODD_W_Device
    {
        public int Id { get; set; }
        public string ProfileRevision { get; set; }
        /// <summary>
        /// VendorId and DeviceId are plain ints describing the device; DB matches rows on Id
        /// instead when removing.
        /// </summary>
        public int VendorId { get; set; }
        public int DeviceId { get; set; }
        public string FileName { get; set; }
        public int Lock { get; set; }
        public string VendorName { get; set; }
        public string DeviceFamily { get; set; }
        public string DeviceName { get; set; }
        public string CycleTime { get; set; }
        public string DataStorage { get; set; }
        public string VendorLogo { get; set; }
    }
}
