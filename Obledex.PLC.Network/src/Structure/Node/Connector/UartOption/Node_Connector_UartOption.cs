/*
 * Defines UART parity and stop-bit choices; each value's Display name holds a short text form,
 * such as "e" for Even or "1.5" for OnePointFive.
 */
using System.ComponentModel.DataAnnotations;

namespace Obledex.PLC.Network.Structure.Node.Connector.UartOption
{
    public enum Parity
    {
        [Display(Name = "n")]
        None,
        [Display(Name = "o")]
        Odd,
        [Display(Name = "e")]
        Even,
        [Display(Name = "m")]
        Mark,
        [Display(Name = "s")]
        Space
    }

    public enum StopBits
    {
        [Display(Name = "0")]
        None,
        [Display(Name = "1")]
        One,
        [Display(Name = "2")]
        Two,
        [Display(Name = "1.5")]
        OnePointFive
    }

}
