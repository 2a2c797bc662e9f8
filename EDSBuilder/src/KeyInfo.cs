using System.Collections.Generic;

namespace EDS_Builder
{
    /// <summary>
    /// One key of a section, with its values in file order.
    /// </summary>
    public class KeyInfo
    {
        public KeyInfo(string name)
        {
            Name = name;
            ValueList = new List<ValueInfo>();
        }

        public string Name { get; set; }
        public List<ValueInfo> ValueList { get; set; }
    }
}
