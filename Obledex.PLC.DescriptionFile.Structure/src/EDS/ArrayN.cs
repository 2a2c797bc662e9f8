using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 陣列
    /// </summary>
    public class ArrayN
    {
        /// <summary>
        /// The number is the entry's index within its section and must be at least 1; zero throws
        /// an ArgumentException before any field is set.
        /// </summary>
        public ArrayN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
            // Starts empty so readers can add dimension counts without a null check; the setter
            // can still replace it with null.
            this.NumberOfDimensionElementsList = new List<uint>();
        }

        /// <summary>
        /// 陣列編號
        /// </summary>
        public uint Number { get; }

        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 位置
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public ushort? Descriptor { get; set; }

        /// <summary>
        /// 說明
        /// </summary>
        public string HelpString { get; set; }

        /// <summary>
        /// 陣列元素大小
        /// </summary>
        public ushort? ArrayElementSize { get; set; }

        /// <summary>
        /// 陣列成員元素類型
        /// </summary>
        public object ArrayElementType { get; set; }

        /// <summary>
        /// 陣列成員元素類型
        /// </summary>
        public Assembly_Array_ArrayElementType ArrayElementTypeField { get; set; }

        /// <summary>
        /// 陣列維度數量
        /// </summary>
        public byte NumberOfDimensions { get; set; }

        /// <summary>
        /// 陣列每個維度的成員元素數量
        /// </summary>
        public IReadOnlyList<uint> NumberOfDimensionElementsList { get; set; }
    }
}
