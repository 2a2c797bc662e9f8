/*
 * Holds a vendor's numeric id, its name and its 16x14 image data as a string.
 */
using System;

namespace Obledex.ESIPaser
{
    [Serializable]
    public class VendorInfo
    {
        public uint Id { get; set; }

        public String Name { get; set; }

        public String ImageData16x14 {get;set;}
    }
}
