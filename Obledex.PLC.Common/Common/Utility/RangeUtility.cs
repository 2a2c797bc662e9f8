using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Address sections (a start and a length) and the check that one does not overlap others.
    /// </summary>
    public static class RangeUtility
    {
        public class Section
        {
            public Section(uint startValue, uint length)
            {
                StartValue = startValue;
                Length = length;
            }

            public uint StartValue { get; set; }

            public uint Length { get; set; }
        }

        /// <summary>
        /// True when target shares no address with any of sections. Empty sections overlap nothing.
        /// </summary>
        public static bool IsLegalSection(IEnumerable<Section> sections, Section target)
        {
            return sections.All(s => s.Length == 0 || target.Length == 0
                                     || (ulong)target.StartValue + target.Length <= s.StartValue
                                     || (ulong)s.StartValue + s.Length <= target.StartValue);
        }
    }
}
