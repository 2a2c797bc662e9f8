/*
 * AutoMapper converter that picks a DeviceType from a product-series string by case-insensitive
 * prefix. Prefixes are checked in order AS, AH, IFD, and anything else maps to DVP.
 */
using AutoMapper;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    internal class StringProdSeriesConverter : ITypeConverter<string, DeviceType>
    {
        public DeviceType Convert(string source, DeviceType destination, ResolutionContext context)
        {
            if (source.ToUpper().StartsWith("AS"))
            {
                destination = DeviceType.AS;
            }
            else if (source.ToUpper().StartsWith("AH"))
            {
                destination = DeviceType.AH;
            }
            else if (source.ToUpper().StartsWith("IFD"))
            {
                destination = DeviceType.IFD;
            }
            else
            {
                // Catch-all branch: "DVP12SE", empty text and unknown series all become DVP.
                destination = DeviceType.DVP;
            }

            return destination;
        }
    }
}
