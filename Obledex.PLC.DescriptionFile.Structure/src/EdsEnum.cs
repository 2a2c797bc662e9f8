/*
 * Holds one enumeration entry: a key, a number and the value/string pairs in EnumN.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Newtonsoft.Json;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsEnum : IEdsEnum
    {
        /// <summary>
        /// Shared by the type; individual instances carry their own identity in Key and Number.
        /// </summary>
        public static readonly int EntryId = 28;

        /// <inheritdoc />
        public string Key { get; set; }

        /// <inheritdoc />
        public int Number { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(ConcreteConverter<List<EdsEnumItem>>))]
        public List<IEdsEnumItem> EnumN { get; set; }
    }
}
