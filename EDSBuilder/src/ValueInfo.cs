namespace EDS_Builder
{
    /// <summary>
    /// One value of a key. A value paired with a field of Format.xml (HasFormat) carries that
    /// field's name, type, required flag and comment.
    /// </summary>
    public class ValueInfo
    {
        public enum ValueType
        {
            None,
            String,
            Uint,
        }

        public ValueInfo(string value, bool hasFormat)
        {
            Value = value;
            HasFormat = hasFormat;
        }

        public string Name { get; set; }
        public string Value { get; set; }
        public string Comment { get; set; }
        public ValueType Type { get; set; }
        public bool Reguired { get; set; }
        public bool HasFormat { get; set; }
    }
}
