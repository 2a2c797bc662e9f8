using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// The object dictionary of a device profile: its data types and objects.
    /// </summary>
    [Serializable]
    public class ProfileInfo
    {
        public ProfileInfo()
        {
            this.DataTypes = new List<DicDataTypeInfo>();
            this.Objects = new List<DicObjectInfo>();
        }

        public List<DicDataTypeInfo> DataTypes { get; set; }

        public List<DicObjectInfo> Objects { get; set; }
    }
}
