/*
 * Row for one execution unit of an InfoType, tied through id_InfoType, with Type, RxDelay and
 * TxDelay stored as strings.
 */
namespace Obledex.ESIPaser.EntityDataModel
{
    using System;
    
    public partial class InfoType_ExecutionUnit
    {
        public long id { get; set; }
        public long id_InfoType { get; set; }
        public string Type { get; set; }
        public string RxDelay { get; set; }
        public string TxDelay { get; set; }
    
        public virtual InfoType InfoType { get; set; }
    }
}
