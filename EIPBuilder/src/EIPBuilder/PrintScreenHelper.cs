using System.Drawing;
using EIPBuilder.EIP;

namespace EIPBuilder
{
    /// <summary>
    /// Captures the network diagram as an image, for Print screen and the ECAT report.
    /// </summary>
    public static class PrintScreenHelper
    {
        public static Image CaptureDiagram(NetworkDiagram diagram)
        {
            return diagram.CaptureDiagram();
        }
    }
}
