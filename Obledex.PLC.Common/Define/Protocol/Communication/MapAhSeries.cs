namespace Obledex.PLC.Define.Protocol.Communication
{
    /// <summary>
    /// What the machine codes of AH CPUs, racks and modules say about them. A CPU's code gives its
    /// family in the high byte (0x50 AH5x0, 0x51 AH5x1, 0x56 AH560, 0x5E motion EMC) and ends in 2
    /// for a model with an Ethernet port (EN). A rack's code gives its kind in the high byte (0x01
    /// main, 0x02 extension, 0x03 redundant main rack with two power supplies) and its I/O slots in
    /// the low byte.
    /// </summary>
    public static class MapAhSeries
    {
        public static bool IsAh5x0(ushort cpuCode)
        {
            return (cpuCode >> 8) == 0x50;
        }

        public static bool IsAh5x0EN(ushort cpuCode)
        {
            return IsAh5x0(cpuCode) && (cpuCode & 0x0F) == 0x02;
        }

        public static bool IsAh5x1(ushort cpuCode)
        {
            return (cpuCode >> 8) == 0x51;
        }

        public static bool IsAh5x1EN(ushort cpuCode)
        {
            return IsAh5x1(cpuCode) && (cpuCode & 0x0F) == 0x02;
        }

        public static bool IsAh560(ushort cpuCode)
        {
            return (cpuCode >> 8) == 0x56;
        }

        /// <summary>Motion CPU (EMC), as a CPU or as a module.</summary>
        public static bool IsAhEmc(ushort code)
        {
            return (code >> 8) == 0x5E;
        }

        /// <summary>I/O slots of a rack.</summary>
        public static int GetSlotNumber(bool isAhEmc, bool isMaster, int rackId)
        {
            return rackId & 0xFF;
        }

        /// <summary>Whether the rack is the main rack of a redundant system.</summary>
        public static bool IsRundantRack(bool isMaster, int rackId)
        {
            return isMaster && (rackId >> 8) == 0x03;
        }

        /// <summary>Whether a module (hex code) can run in a redundant system: every one but a motion CPU.</summary>
        public static bool IsModuleIdSupportRundantdantMode(string moduleId)
        {
            return !IsAhEmc(System.Convert.ToUInt16(moduleId, 16));
        }
    }
}
