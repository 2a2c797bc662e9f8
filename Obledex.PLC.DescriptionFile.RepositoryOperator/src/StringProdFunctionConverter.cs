/*
 * AutoMapper converter that maps a product-function string onto a DetailModuleType. Matching is
 * case-insensitive: any text containing "CPU" wins first, and otherwise the whole string must
 * equal one of the listed codes. The incoming destination value is always overwritten. source must
 * not be null, because ToUpper is called on it.
 */
using AutoMapper;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    internal class StringProdFunctionConverter : ITypeConverter<string, DetailModuleType>
    {
        public DetailModuleType Convert(string source, DetailModuleType destination, ResolutionContext context)
        {
            // Substring test, so a name such as "ah-cpu500" becomes CPU before the exact-match
            // switch below runs.
            if (source.ToUpper().Contains("CPU"))
            {
                destination = DetailModuleType.CPU;
                return destination;
            }

            // Exact match only: "dio" maps to DIO, but "DIO-16" falls through to NULL.
            switch (source.ToUpper())
            {
                case "CPU":
                    destination = DetailModuleType.CPU;
                    break;
                case "PWR":
                    destination = DetailModuleType.PWR;
                    break;
                case "DIO":
                    destination = DetailModuleType.DIO;
                    break;
                case "AIO":
                    destination = DetailModuleType.AIO;
                    break;
                case "NIO":
                    destination = DetailModuleType.NIO;
                    break;
                case "MIO":
                    destination = DetailModuleType.MIO;
                    break;
                case "PIO":
                    destination = DetailModuleType.PIO;
                    break;
                case "COMM_CARD":
                    destination = DetailModuleType.COMM_CARD;
                    break;
                case "TIO":
                    destination = DetailModuleType.TIO;
                    break;
                case "EBD":
                    destination = DetailModuleType.EBD;
                    break;
                case "MBD":
                    destination = DetailModuleType.MBD;
                    break;
                // Any unlisted code becomes DetailModuleType.NULL rather than throwing.
                default:
                    destination = DetailModuleType.NULL;
                    break;
            }
            return destination;
        }
    }
}
