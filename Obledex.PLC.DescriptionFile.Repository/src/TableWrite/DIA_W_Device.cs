/*
 * Ties devices from the description tables together through nullable Ids; DB.ClearDia deletes the
 * row once all four are null.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DIA_W_Device
    {
        public int Id { get; set; }
        public int? DdfDeviceId { get; set; }
        public int? EdsDeviceId { get; set; }
        public int? EsiDeviceId { get; set; }
        public int? IoddDeviceId { get; set; }
    }
}
