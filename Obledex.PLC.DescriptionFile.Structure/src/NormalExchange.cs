/*
 * Holds the input and output exchange item lists; both start null because there is no constructor
 * to create them.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class NormalExchange : INormalExchange
    {
        public IReadOnlyList<INormalExchangeItem> InputList { get; set; }
        public IReadOnlyList<INormalExchangeItem> OutputList { get; set; }
    }
}
