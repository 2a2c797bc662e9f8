/*
 * One SubItem of a dictionary DataType, as DicDataTypeInfo.SubItems holds it.
 */
using System;

namespace Obledex.ESIPaser
{
    [Serializable]
    public class SubItemInfo
    {
        public uint? SubIdx { get; set; }

        public String Name { get; set; }

        public String Type { get; set; }

        public int BitSize { get; set; }

        public int BitOffs { get; set; }

        /// <summary>
        /// Utility.CreateFlagsAccess and CreateFlagsMapping turn this flag and the next into text
        /// such as Rw and TR.
        /// </summary>
        public Access FlagsAccess { get; set; }

        public PdoMapping FlagsPdoMapping { get; set; }
    }
}
