/*
 * Exposes a description file's device, firmware version text and two images, of which only the
 * images are writable.
 */
using System.Drawing;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IBasic
    {
        IDdfDevice Device { get; }

        Image SimulateIcon { get; set; }

        Image NetworkIcon { get; set; }

        string FWVer { get; }
    }
}
