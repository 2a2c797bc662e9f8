/*
 * Models the Ethernet Link Class section of an EDS as two lists of numbered entries: one of
 * interface labels and one of byte interface types. Both nested entry types reject number 0 and
 * keep it read-only. Labels and types are held apart, and nothing here links a label to the type
 * that has the same number.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 乙太網連接物件類別
    /// </summary>
    public class EthernetLinkClass : CommonObjectClassEntry
    {
        /// <summary>
        /// 介面標籤
        /// </summary>
        public class InterfaceLabelN
        {
            public InterfaceLabelN(uint number)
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

            /// <summary>
            /// 介面標籤
            /// </summary>
            public string InterfaceLabel { get; set; }
        }

        /// <summary>
        /// 介面型態
        /// </summary>
        public class InterfaceTypeN
        {
            public InterfaceTypeN(uint number)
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

            public byte InterfaceType { get; set; }
        }

        /// <summary>
        /// Both lists start empty so readers can enumerate them without null checks. Adding entries
        /// requires casting back to List or assigning a new list.
        /// </summary>
        public EthernetLinkClass()
        {
            this.InterfaceLabelList = new List<InterfaceLabelN>();
            this.InterfaceTypeList = new List<InterfaceTypeN>();
        }

        public IReadOnlyList<InterfaceLabelN> InterfaceLabelList { get; set; }

        public IReadOnlyList<InterfaceTypeN> InterfaceTypeList { get; set; }
    }
}
