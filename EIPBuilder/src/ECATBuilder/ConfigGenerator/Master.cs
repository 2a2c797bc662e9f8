namespace ECATBuilder.ConfigGenerator
{
    /// <summary>
    /// The Master part of config.xml: the bus cycle time and the distributed clock mode.
    /// </summary>
    public class Master
    {
        public class MasterDc
        {
            public string DcMode { get; set; }
        }

        public string Name { get; set; }
        public uint CycleTimeUs { get; set; }

        /// <summary>
        /// No Dc element is written while this is null.
        /// </summary>
        public MasterDc Dc { get; set; }
    }
}
