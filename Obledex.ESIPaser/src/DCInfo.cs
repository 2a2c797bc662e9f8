/*
 * The Dc element of a device, as DeviceInfo.Dc holds it: the OpModes it lists.
 */
using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser
{
    [Serializable]
    public class DCInfo
    {
        public DCInfo()
        {
            // Starts empty, so modes can be added without a null check.
            this.OpModes = new List<OpModeInfo>();
        }

        public List<OpModeInfo> OpModes { get; set; }
    }
}
