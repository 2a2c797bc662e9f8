namespace EIPBuilder
{
    /// <summary>
    /// Values of the hardware configuration that the data exchange table checks against.
    /// </summary>
    public static class HWCONFIG
    {
        /// <summary>
        /// Vendor codes; the maker's own modules have 799.
        /// </summary>
        public enum INDUSTRIAL_TYPE
        {
            DELTA_MODULE = 799
        }
    }
}
