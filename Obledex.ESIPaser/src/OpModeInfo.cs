using System;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// A DC OpMode. The latch flags tell whether the mode has CycleTimeSync0 / CycleTimeSync1.
    /// </summary>
    [Serializable]
    public class OpModeInfo
    {
        public String Name { get; set; }

        public uint AssignActivate { get; set; }

        public String Description { get; set; }

        public bool Latch0Enabled { get; set; }

        public bool Latch1Enabled { get; set; }
    }
}
