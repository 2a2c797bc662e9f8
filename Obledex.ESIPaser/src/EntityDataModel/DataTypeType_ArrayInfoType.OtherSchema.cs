namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType_ArrayInfoType
    {
        /// <summary>
        /// Array bounds: the lower bound and the element count are stored as text.
        /// </summary>
        public long id { get; set; }
        public long id_DataTypeType { get; set; }
        public string LBound { get; set; }
        public string Elements { get; set; }
        public string Info_MinData { get; set; }
        public string Info_MaxData { get; set; }
        public string Info_DefaultData { get; set; }

        public virtual DataTypeType DataTypeType { get; set; }
    }
}
