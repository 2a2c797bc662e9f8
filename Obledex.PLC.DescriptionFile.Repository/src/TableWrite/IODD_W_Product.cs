/*
 * Product entry of an IODD device, linked through DeviceId to IODD_W_Device.Id and removed with
 * that device by DB.RemoveIodd.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class IODD_W_Product
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductText { get; set; }
        public string DeviceSymbol { get; set; }
        public string DeviceIcon { get; set; }
    }
}
