/*
 * Holds one assembly entry of an EDS description: its key, number, name, path, size, descriptor
 * and the ordered member list AssemN. The list is typed by interface, and the converter attribute
 * names the concrete List<EdsAssemItem> type for Json.NET to use with it.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Newtonsoft.Json;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsAssem : IEdsAssem
    {
        /// <summary>
        /// Static, so it belongs to the type rather than to an entry; its value differs from every
        /// other EntryId in this document.
        /// </summary>
        public static readonly int EntryId = 974;

        /// <inheritdoc />
        public string Key { get; set; }

        /// <inheritdoc />
        public int Number { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public string Path { get; set; }

        /// <inheritdoc />
        public uint Size { get; set; }

        /// <inheritdoc />
        public ushort Descriptor { get; set; }

        /// <inheritdoc />
        public string Reserved1 { get; set; }

        /// <inheritdoc />
        public string Reserved2 { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(ConcreteConverter<List<EdsAssemItem>>))]
        public List<IEdsAssemItem> AssemN { get; set; }
    }
}
