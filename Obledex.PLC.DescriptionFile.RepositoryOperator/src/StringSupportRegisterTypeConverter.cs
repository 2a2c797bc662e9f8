/*
 * AutoMapper converter that parses a register-type string into DataType, with blank input giving
 * Invalid.
 */
using AutoMapper;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    internal class StringSupportRegisterTypeConverter : ITypeConverter<string, DataType>
    {
        public DataType Convert(string source, DataType destination, ResolutionContext context)
        {
            DataType value = DataType.Invalid;

            if (string.IsNullOrWhiteSpace(source))
            { return value; }

            // Enum.TryParse here matches member names case-sensitively and also accepts numeric
            // text.
            System.Enum.TryParse(source, out value);

            return value;
        }
    }
}
