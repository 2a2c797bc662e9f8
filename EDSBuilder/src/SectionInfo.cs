using System.Collections.Generic;

namespace EDS_Builder
{
    /// <summary>
    /// One section of the EDS being edited, with its keys in file order.
    /// </summary>
    public class SectionInfo
    {
        public SectionInfo(string name)
        {
            Name = name;
            KeyList = new List<KeyInfo>();
        }

        public string Name { get; set; }
        public List<KeyInfo> KeyList { get; set; }
    }
}
