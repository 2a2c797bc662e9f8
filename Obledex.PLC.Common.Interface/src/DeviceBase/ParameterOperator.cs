namespace Obledex.PLC.Common.Interface.DeviceBase
{
    using System.Collections.Generic;
    using System.Linq;
    using Utility.Extension;

    /// <summary>
    ///     IDdfParameterValue 操作
    /// </summary>
    public static class ParameterOperator
    {
        /// <summary>
        ///     取得 IDdfParameterValue 之間的位址長度
        /// </summary>
        /// <param name="beginParam">
        ///     開始的參數
        /// </param>
        /// <param name="endParam">
        ///     結尾的參數
        /// </param>
        /// <returns>
        ///     begin parameter 到 end parameter 之間的長度
        /// </returns>
        public static uint GetAddressLengthBetweenParams(IDdfParameterValue beginParam, IDdfParameterValue endParam)
        {
            // Addresses are hex strings. The length runs from the start of the first parameter to
            // the end of the last. For example, begin "10" (16) and end "14" (20) with Size 2 give
            // 20 + 2 - 16 = 6. The math is done in long, and a negative result wraps to a large
            // uint in the cast.
            return (uint)(endParam.Address.ConvertHexStringToInt32() +
                          (long)    endParam.Size -
                          beginParam.Address.ConvertHexStringToInt32());
        }

        /// <summary>
        ///     取得位址偏移量
        /// </summary>
        /// <param name="newValue">
        ///     新值
        /// </param>
        /// <param name="oldValue">
        ///     舊值
        /// </param>
        /// <returns>
        ///     newValue.Address 與 oldValue.Address 之間差距了幾個 oldValue.Size
        /// </returns>
        public static uint GetAddressOffset(IDdfParameterValue newValue, IDdfParameterValue oldValue)
        {
            var newValueAddress = newValue.Address.ConvertHexStringToInt32();
            var oldValueAddress = oldValue.Address.ConvertHexStringToInt32();
            // This is the gap between the end of the old value and the start of the new one. For
            // example, old "10" with Size 2 and new "14" give 20 - 16 - 2 = 2, and adjacent values
            // give 0. If the new value starts before the old one ends, the result wraps in the
            // cast.
            return (uint)(newValueAddress - oldValueAddress - (long)oldValue.Size);
        }

        /// <summary>
        ///     取得所有參數的 word count
        /// </summary>
        /// <param name="parameters">
        ///     要得到總和的 IDdfParameterValue
        /// </param>
        /// <returns>
        ///     parameters 的 word count
        /// </returns>
        public static uint GetWordSizeOfTotalParameters(this IEnumerable<IDdfParameterValue> parameters)
        {
            // Sizes are summed as long so the running total cannot overflow uint. An empty
            // sequence gives 0.
            return (uint)parameters.Sum(x => (long)x.Size);
        }
    }
}
