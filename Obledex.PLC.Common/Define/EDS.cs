namespace Obledex.PLC.Define
{
    /// <summary>
    /// Section and keyword names of an EDS file.
    /// </summary>
    public static class EDS
    {
        /// <summary>
        /// Section names.
        /// </summary>
        public static class SECTION
        {
            public const string ASSEMBLY = "Assembly";
        }

        /// <summary>
        /// Entry keywords of the [Assembly] section; each is followed by the entry number.
        /// </summary>
        public static class KEY
        {
            public const string ASSEM = "Assem";
            public const string ASSEMEXA = "AssemExa";
            public const string PROXYASSEM = "ProxyAssem";
            public const string PROXYASSEMEXA = "ProxyAssemExa";
            public const string PROXIEDASSEM = "ProxiedAssem";
            public const string PROXIEDASSEMEXA = "ProxiedAssemExa";
            public const string VARIANT = "Variant";
            public const string VARIANTEXA = "VariantExa";
            public const string BITSTRINGVARIANT = "BitStringVariant";
            public const string ARRAY = "Array";
        }
    }
}
