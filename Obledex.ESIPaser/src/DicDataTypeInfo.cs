using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// A DataType of the dictionary. enumInfo maps each enum value to its text.
    /// </summary>
    [Serializable]
    public class DicDataTypeInfo
    {
        public DicDataTypeInfo()
        {
            this.SubItems = new List<SubItemInfo>();
        }

        public String Name { get; set; }

        public String BaseType { get; set; }

        public int BitSize { get; set; }

        public int? LBound { get; set; }

        public int? Elements { get; set; }

        public Dictionary<string, string> enumInfo { get; set; }

        public List<SubItemInfo> SubItems { get; set; }
    }
}
