using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// An Object of the dictionary. Each ObjSubItem entry is { name, default value }.
    /// </summary>
    [Serializable]
    public class DicObjectInfo
    {
        public uint Index { get; set; }

        public String Name { get; set; }

        public String Type { get; set; }

        public int BitSize { get; set; }

        public String InfoDefaultString { get; set; }

        public String InfoDefaultData { get; set; }

        public ulong? InfoDefaultValue { get; set; }

        public List<string[]> ObjSubItem { get; set; }

        public Access FlagsAccess { get; set; }

        public PdoMapping FlagsPdoMapping { get; set; }
    }
}
