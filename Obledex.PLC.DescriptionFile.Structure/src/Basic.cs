/*
 * Top-level device record whose constructor creates a DdfDevice, so Device is non-null until
 * replaced; both icons and FWVer start null.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class Basic : IBasic
    {
        public Basic()
        {
            this.Device = new DdfDevice();
        }

        public IDdfDevice Device { get; set; }
        public System.Drawing.Image SimulateIcon { get; set; }
        public System.Drawing.Image NetworkIcon { get; set; }
        public string FWVer { get; set; }
    }
}
