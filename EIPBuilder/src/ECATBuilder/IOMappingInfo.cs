/*
 * Holds one IO mapping entry of a node: the device, PDO and object entry it belongs to, plus its
 * name, bit length, data type, direction, symbol and comment; it is marked serializable.
 */
using Obledex.ESIPaser;
using System;

namespace ECATBuilder
{
    [Serializable]
    public class IOMappingInfo
    {
        public string DeviceName { get; set; }
        public UInt32 NodeID { get; set; }
        public string Name { get; set; }
        public int BitLen { get; set; }
        public string DataType { get; set; }
        public PdoType Type { get; set; } //0:input, 1:output
        public int PdoIndex { get; set; }
        public int EntryIndex { get; set; }
        public int EntrySubIndex { get; set; }
        public string Symbol { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Strings start empty rather than null; numeric fields and Type keep their defaults.
        /// </summary>
        public IOMappingInfo()
        {
            DeviceName = string.Empty;
            Name = string.Empty;
            DataType = string.Empty;
            Symbol = string.Empty;
            Comment = string.Empty;
        }
    }

}
