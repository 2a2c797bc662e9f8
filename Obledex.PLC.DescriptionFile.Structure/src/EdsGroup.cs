/*
 * Holds one parameter group: key, number, display name, a member count and the member list GroupN,
 * each item pairing a parameter number with an IEdsParam. NumberOfMembers is not derived from
 * GroupN, so the filler must set both.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Newtonsoft.Json;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsGroup : IEdsGroup
    {
        public static readonly int EntryId = 994;

        /// <inheritdoc />
        public string Key { get; set; }

        /// <inheritdoc />
        public int Number { get; set; }

        /// <inheritdoc />
        public string GroupNameString { get; set; }

        /// <inheritdoc />
        public uint NumberOfMembers { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(ConcreteConverter<List<EdsGroupItem>>))]
        public List<IEdsGroupItem> GroupN { get; set; }
    }
}
