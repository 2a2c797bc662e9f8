// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): its global settings.
namespace EcEniEngine
{
    public static class EcBaseDefaultSettings
    {
        /// <summary>
        /// Every XML file the engine writes afterwards (ENI, ESI cache) is indented.
        /// </summary>
        public static bool IndentXmlFiles { get; set; }

        /// <summary>
        /// Type-specific slave data (EcEniSlave.XmlSlaveData) may be changed.
        /// </summary>
        public static bool EnableXmlSlaveSupport { get; set; } = true;
    }
}
