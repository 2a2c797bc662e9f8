namespace Obledex.ESIPaser.EntityDataModel
{
    public partial class DataTypeType
    {
        /// <summary>
        /// Holds the type's own name; the "1" suffix keeps the property from clashing with the
        /// class name.
        /// </summary>
        public string DataTypeType1 { get; set; }
        /// <summary>
        /// The base type's bit size is text, as are the min, max and default values.
        /// </summary>
        public string BaseType_BitSize { get; set; }
        public string InfoUnit { get; set; }
        public string DefaultValue { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string Info_MinData { get; set; }
        public string Info_MaxData { get; set; }
        public string Info_DefaultData { get; set; }
    }
}
