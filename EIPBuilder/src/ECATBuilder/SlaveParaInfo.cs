/*
 * Plain record for one slave parameter, holding two indices, a node id, a database path, and type
 * and value as strings.
 */
using System;

namespace ECATBuilder
{
    class SlaveParaInfo
    {
        public uint Index { get; set; }

        public uint SunIndex { get; set; }

        public string DataType { get; set; }

        /// <summary>
        /// Value is kept as text and is never checked or converted against DataType here.
        /// </summary>
        public string Value { get; set; }

        public string dbPath { get; set; }

        public uint NodeId { get; set; }

        public SlaveParaInfo()
        {
        }
    }
}
