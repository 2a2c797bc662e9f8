/*
 * Entity for one InfoType row whose electrical, state machine, mailbox, controller and
 * identification settings are all stored as strings. Its id is the parent key for four child
 * collections, device features, execution units, ports and vendor specific entries, each of which
 * points back through id_InfoType.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System.Collections.Generic;
    
    public partial class InfoType
    {
        /// <summary>
        /// Starts all four child collections empty, so children can be added before the entity is
        /// saved.
        /// </summary>
        public InfoType()
        {
            this.InfoType_DeviceFeature = new HashSet<InfoType_DeviceFeature>();
            this.InfoType_ExecutionUnit = new HashSet<InfoType_ExecutionUnit>();
            this.InfoType_Port = new HashSet<InfoType_Port>();
            this.InfoType_VendorSpecific = new HashSet<InfoType_VendorSpecific>();
        }
    
        public long id { get; set; }
        public string Electrical { get; set; }
        public string Electrical_EBusCurrent { get; set; }
        public string StateMachine { get; set; }
        /// <summary>
        /// Timeouts, sizes and counts here are kept as text; callers parse them and must handle
        /// empty or non-numeric strings.
        /// </summary>
        public string StateMachine_PreopTimeout { get; set; }
        public string StateMachine_SafeopOpTimeout { get; set; }
        public string StateMachine_BackToInitTimeout { get; set; }
        public string StateMachine_BackToSafeopTimeout { get; set; }
        public string StateMachine_Behavior { get; set; }
        public string Mailbox_RequestTimeout { get; set; }
        public string Mailbox_ResponseTimeout { get; set; }
        public string EtherCATController_DpramSize { get; set; }
        public string EtherCATController_SmCount { get; set; }
        public string EtherCATController_FmmuCount { get; set; }
        public string StationAliasSupported { get; set; }
        public string IdentificationAdo { get; set; }
        public string IdentificationReg134 { get; set; }
    
        public virtual ICollection<InfoType_DeviceFeature> InfoType_DeviceFeature { get; set; }
        public virtual ICollection<InfoType_ExecutionUnit> InfoType_ExecutionUnit { get; set; }
        public virtual ICollection<InfoType_Port> InfoType_Port { get; set; }
        public virtual ICollection<InfoType_VendorSpecific> InfoType_VendorSpecific { get; set; }
    }
}
