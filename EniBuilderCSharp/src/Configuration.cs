/*
 * Plain data holder for one build's settings: version, ESI path, ENI file name, one Device and its
 * Slaves.
 */
using System;
using System.Collections.Generic;

namespace EniBuilderCSharp
{
    public class Configuration
    {
        public Version CurrentVersion { get; set; }
        public string EsiPath { get; set; }
        public string EniFileName { get; set; }
        public Device Device { get; private set; }

        public List<Slave> Slaves { get; private set; }

        /// <summary>
        /// Device and Slaves are created here and have private setters, so they are never null and
        /// can't be replaced.
        /// </summary>
        public Configuration()
        {
            Device = new Device();
            Slaves = new List<Slave>();
        }
    }
}
