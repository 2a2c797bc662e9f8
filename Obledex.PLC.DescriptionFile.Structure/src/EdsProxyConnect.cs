/*
 * A connection entry identical to EdsConnect, except that its own EntryId hides the base value.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsProxyConnect : EdsConnect, IEdsProxyConnect
    {
        public static readonly int EntryId = 984;
    }
}
