/*
 * Models the Capacity section of an EDS: a Capacity object with optional connection limits and a
 * list of numbered TSpecN traffic specs. Each TSpecN rejects number 0 in its constructor. The
 * limits are nullable, so an absent entry reads null instead of 0.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 容量
    /// </summary>
    public class Capacity
    {
        public Capacity()
        {
            // Created empty so the list can be enumerated at once. Because it is typed
            // IReadOnlyList, new entries go in by casting back to List or by assigning a new list.
            this.TrafficSpecList = new List<TSpecN>();
        }

        public IReadOnlyList<TSpecN> TrafficSpecList { get; set; }

        public float? ConnOverhead { get; set; }

        public ushort? MaxCIPConnections { get; set; }

        public ushort? MaxIOConnections { get; set; }

        public ushort? MaxMsgConnections { get; set; }

        public ushort? MaxIOProducers { get; set; }

        public ushort? MaxIOConsumers { get; set; }

        public ushort? MaxIOProduceConsume { get; set; }

        public ushort? MaxIOMcastProducers { get; set; }

        public ushort? MaxIOMcastConsumers { get; set; }

        public ushort? MaxConsumersPerMcast { get; set; }
    }

    /// <summary>
    /// TSpec
    /// </summary>
    public class TSpecN
    {
        public TSpecN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        /// <summary>
        /// 編號
        /// </summary>
        public uint Number { get; }

        public Capacity_TSpecN_TxRx TxRx { get; set; }

        public ushort ConnSize { get; set; }

        public uint PacketsPerSecond { get; set; }
    }
}
