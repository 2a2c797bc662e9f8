using System;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// A name or comment in one language; LcId stays 0 when the element has no LcId attribute.
    /// </summary>
    [Serializable]
    public class NameTypeInfo
    {
        public int LcId { get; set; }

        public String Name { get; set; }
    }
}
