/*
 * Models the Device Classification section of an EDS. DeviceClassification holds numbered ClassN
 * entries, and each ClassN holds Classification items that pair a ClassificationField with a
 * vendor string. ClassN rejects number 0, and no constructor creates the lists, so ClasseList and
 * ClassificationList are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 多分類裝置
    /// </summary>
    public class ClassN
    {
        public class Classification
        {
            /// <summary>
            /// 分類
            /// </summary>
            public ClassificationField ClassificationField { get; set; }

            /// <summary>
            /// 供應商字串
            /// </summary>
            public string VendorID_VendorSpecificField { get; set; }
        }

        public ClassN(uint number)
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

        public IReadOnlyList<Classification> ClassificationList { get; set; }
    }


    /// <summary>
    /// 裝置分類
    /// </summary>
    public class DeviceClassification
    {
        public IReadOnlyList<ClassN> ClasseList { get; set; }
    }
}
