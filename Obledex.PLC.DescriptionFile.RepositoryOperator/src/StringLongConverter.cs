/*
 * AutoMapper converter from string to long; text that long.TryParse rejects, including null,
 * yields zero.
 */
using AutoMapper;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    internal class StringLongConverter : ITypeConverter<string, long>
    {
        public long Convert(string source, long destination, ResolutionContext context)
        {
            long.TryParse(source, out long result);
            return result;
        }
    }
}
