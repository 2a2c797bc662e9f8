using System.Drawing;

namespace FileManager.Ecat
{
    /// <summary>
    /// One EtherCAT device as the wizard lists it, from a parsed ESI file or from ESICache.xml.
    /// </summary>
    public class ECATInfo
    {
        public string VendorId { get; set; }
        public string ProductCode { get; set; }
        public string RevisionNo { get; set; }
        public string IniPath { get; set; }
        public string ESIFileName { get; set; }
        public string VendorName { get; set; }
        public string Description { get; set; }
        public Image DeviceImage { get; set; }
        public bool ImgChanged { get; set; }
    }
}
