/*
 * Row for one named feature of an InfoType, tied through id_InfoType, holding a value and a
 * description, with a set of register entries beneath it.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Collections.Generic;
    
    public partial class InfoType_DeviceFeature
    {
        /// <summary>
        /// Starts the register collection empty, so registers can be attached at once.
        /// </summary>
        public InfoType_DeviceFeature()
        {
            this.InfoType_DeviceFeature_Register = new HashSet<InfoType_DeviceFeature_Register>();
        }
    
        public long id { get; set; }
        public long id_InfoType { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<InfoType_DeviceFeature_Register> InfoType_DeviceFeature_Register { get; set; }
        public virtual InfoType InfoType { get; set; }
    }
}
