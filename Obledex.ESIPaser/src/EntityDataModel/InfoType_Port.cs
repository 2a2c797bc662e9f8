/*
 * Row for one port of an InfoType, tied through id_InfoType; the type, connector, label, RxDelay
 * and TxDelay values are all stored as strings.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    
    public partial class InfoType_Port
    {
        public long id { get; set; }
        public long id_InfoType { get; set; }
        public string Type { get; set; }
        public string Connector { get; set; }
        public string Label { get; set; }
        public string RxDelay { get; set; }
        public string TxDelay { get; set; }
    
        public virtual InfoType InfoType { get; set; }
    }
}
