/*
 * Declares an internal Hardware class that holds no data and has only a default constructor.
 */
using System.Windows.Forms;

using EIPBuilder.Parameter;

namespace EIPBuilder.HardwareConfig.Data
{
    class Hardware
    {
        public Hardware()
        {
        }
    }
}
