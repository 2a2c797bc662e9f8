/*
 * Models the TCP/IP Interface Class section of an EDS as two lists of numbered entries. Each
 * ENetQCTN has two ushort values and each ENetQCON has one. Both nested types reject number 0 in
 * their constructor and keep it read-only, and the class constructor creates both lists empty.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// TCP/IP物件類別
    /// </summary>
    public class TcpIpInterfaceClass : CommonObjectClassEntry
    {
        public class ENetQCTN
        {
            public ENetQCTN(uint number)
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

            public ushort ReadForConnectionTime { get; set; }

            public ushort CipConnectionTime { get; set; }
        }

        public class ENetQCON
        {
            public ENetQCON(uint number)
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

            public ushort ConnectionOriginationTime { get; set; }
        }

        public TcpIpInterfaceClass()
        {
            this.ENetQCTList = new List<ENetQCTN>();
            this.ENetQCOList = new List<ENetQCON>();
        }

        /// <summary>
        /// Typed as IReadOnlyList over the List made in the constructor, so new entries go in by
        /// casting back or by assigning a new list.
        /// </summary>
        public IReadOnlyList<ENetQCTN> ENetQCTList { get; set; }

        public IReadOnlyList<ENetQCON> ENetQCOList { get; set; }
    }
}
