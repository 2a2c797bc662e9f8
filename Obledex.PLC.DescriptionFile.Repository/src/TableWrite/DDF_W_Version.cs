/*
 * Firmware version of a DDF device; its Id owns products and user defines.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Version
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public string FWVer { get; set; }
    }
}
