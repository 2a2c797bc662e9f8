/*
 * Converts the project's own Parity and StopBits enums to the System.IO.Ports enums that the
 * serial connectors take, one matching member at a time. Any value outside the listed members
 * throws NotImplementedException.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO.Ports;

namespace Obledex.PLC.Network.Structure.Node.Connector.UartOption
{
    public static class Extension
    {
        /// <summary>
        /// Maps by name, so None, Odd, Even, Mark and Space each become the System.IO.Ports member
        /// of the same name.
        /// </summary>
        public static System.IO.Ports.Parity ToSystem_IO_Parity(this Obledex.PLC.Network.Structure.Node.Connector.UartOption.Parity parity)
        {
            switch (parity)
            {
                case Parity.None:
                    return System.IO.Ports.Parity.None;
                case Parity.Odd:
                    return System.IO.Ports.Parity.Odd;
                case Parity.Even:
                    return System.IO.Ports.Parity.Even;
                case Parity.Mark:
                    return System.IO.Ports.Parity.Mark;
                case Parity.Space:
                    return System.IO.Ports.Parity.Space;
                default:
                    // Reached for undefined values, such as an integer cast to the enum with no
                    // named member.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Maps None, One, Two and OnePointFive to the System.IO.Ports members of the same name.
        /// </summary>
        public static System.IO.Ports.StopBits ToSystem_IO_StopBits(this Obledex.PLC.Network.Structure.Node.Connector.UartOption.StopBits stopBits)
        {
            switch (stopBits)
            {
                case StopBits.None:
                    return System.IO.Ports.StopBits.None;
                case StopBits.One:
                    return System.IO.Ports.StopBits.One;
                case StopBits.Two:
                    return System.IO.Ports.StopBits.Two;
                case StopBits.OnePointFive:
                    return System.IO.Ports.StopBits.OnePointFive;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
