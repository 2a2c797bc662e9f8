/*
 * Entity row with an id key and a Version string.
 */
using System;

namespace Obledex.ESIPaser.EntityDataModel
{
    public class DatabaseInfo
    {
        public long id { get; set; }
        public string Version { get; set; }
    }
}
