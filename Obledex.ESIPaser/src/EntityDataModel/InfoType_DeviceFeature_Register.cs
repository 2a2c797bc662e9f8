/*
 * Register entry of a device feature, with start address, length and bit mask as text; its parent
 * id is nullable, so a register can exist unattached.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    
    public partial class InfoType_DeviceFeature_Register
    {
        public long id { get; set; }
        public Nullable<long> id_InfoType_DeviceFeature { get; set; }
        public string StartAddress { get; set; }
        public string Length { get; set; }
        public string BitMask { get; set; }
    
        public virtual InfoType_DeviceFeature InfoType_DeviceFeature { get; set; }
    }
}
