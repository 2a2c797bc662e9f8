/*
 * One port of a device's Info element; RxDelay and TxDelay are nullable, so a port can lack either
 * one.
 */
using System;

namespace Obledex.ESIPaser
{
    [Serializable]
    public class InfoTypePortInfo
    {
        public PortType Type { get; set; }

        public String Connector { get; set; }

        public String Label { get; set; }

        public int? RxDelay { get; set; }

        public int? TxDelay { get; set; }
    }
}
