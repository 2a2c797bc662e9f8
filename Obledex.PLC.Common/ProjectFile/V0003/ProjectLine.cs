/*
 * Holds one saved network line: its identity, name, display colour and protocol.
 */
using System;
using System.Drawing;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved line of a network.
    /// </summary>
    public class ProjectLine
    {
        /// <summary>
        /// Protocol is fixed at creation; the other properties start at their defaults.
        /// </summary>
        public ProjectLine(ProtocolType protocol)
        {
            Protocol = protocol;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public Color Color { get; set; }

        public ProtocolType Protocol { get; set; }
    }
}
