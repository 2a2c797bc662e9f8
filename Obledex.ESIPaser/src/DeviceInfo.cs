using System;
using System.Collections.Generic;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// One Device element of an ESI file. The PDO and init command lists start empty; InfoType,
    /// Profile and Dc stay null when the file has no such element.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        public DeviceInfo()
        {
            this.RxPdos = new List<PdoInfo>();
            this.TxPdos = new List<PdoInfo>();
            this.InitCmd = new List<InitCmdInfo>();
        }

        public String Physics { get; set; }

        public uint ProductCode { get; set; }

        public uint RevisionNo { get; set; }

        public uint UseLrdLwr { get; set; }

        /// <summary>
        /// Text of the Type element.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Text of the Name element.
        /// </summary>
        public String DetailName { get; set; }

        public String GroupType { get; set; }

        public String DeviceImageData16x14 { get; set; }

        public InfoTypeInfo InfoType { get; set; }

        public ProfileInfo Profile { get; set; }

        public List<PdoInfo> RxPdos { get; set; }

        public List<PdoInfo> TxPdos { get; set; }

        public List<InitCmdInfo> InitCmd { get; set; }

        public DCInfo Dc { get; set; }
    }
}
