/*
 * Maps an index to a fixed label of its UTC offset. The list runs in ascending offset order, so
 * index order and offset order agree, and each label carries only the offset, not a region name.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Define.Protocol.HWCONFIG
{
    /// <summary>
    /// Time zones that a TIME_ZONE parameter of the hardware configuration selects by index.
    /// </summary>
    public static class TimeZone
    {
        /// <summary>
        /// Index 0 is "(UTC-12:00)", 14 is "(UTC)" and 27 is "(UTC+08:00)"; the valid range is 0 to
        /// 37, and any other index throws from the indexer.
        /// </summary>
        public static IReadOnlyList<string> TimeZoneENGArray { get; } = new[]
        {
            "(UTC-12:00)", "(UTC-11:00)", "(UTC-10:00)", "(UTC-09:30)", "(UTC-09:00)", "(UTC-08:00)",
            "(UTC-07:00)", "(UTC-06:00)", "(UTC-05:00)", "(UTC-04:00)", "(UTC-03:30)", "(UTC-03:00)",
            "(UTC-02:00)", "(UTC-01:00)", "(UTC)", "(UTC+01:00)", "(UTC+02:00)", "(UTC+03:00)",
            "(UTC+03:30)", "(UTC+04:00)", "(UTC+04:30)", "(UTC+05:00)", "(UTC+05:30)", "(UTC+05:45)",
            "(UTC+06:00)", "(UTC+06:30)", "(UTC+07:00)", "(UTC+08:00)", "(UTC+08:45)", "(UTC+09:00)",
            "(UTC+09:30)", "(UTC+10:00)", "(UTC+10:30)", "(UTC+11:00)", "(UTC+12:00)", "(UTC+12:45)",
            "(UTC+13:00)", "(UTC+14:00)"
        };
    }
}
