/*
 * Holds a network line's protocol, display colour and a new Guid per instance; Name joins protocol
 * and Id, so it changes when either is reassigned.
 */
using System;
using System.Drawing;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Structure
{
    public sealed class LineInfo
    {
        public LineInfo(ProtocolType protocol)
        {
            Protocol = protocol;
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public Color Color { get; set; }

        public ProtocolType Protocol { get; set; }

        public string Name => $"{Protocol}_{Id}";
    }
}
