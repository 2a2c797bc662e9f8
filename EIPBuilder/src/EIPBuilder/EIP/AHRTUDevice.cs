using System;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// A device of an AH remote I/O chassis as the data exchange table lists it: the RTUDevice
    /// record and the product name of its EDS.
    /// </summary>
    public class AHRTUDevice : RTUDevice
    {
        public string devName { get; set; }

        public UInt16 t2OSize { get { return T2OSize; } set { T2OSize = value; } }

        public UInt16 O2tSize { get { return O2TSize; } set { O2TSize = value; } }
    }
}
