using System;

namespace Obledex.ESIPaser
{
    /// <summary>
    /// A CoE InitCmd. Data is the hex text of the file; CompleteAccess stays null when the
    /// attribute is absent.
    /// </summary>
    [Serializable]
    public class InitCmdInfo
    {
        public Trans InitCmdTrans { get; set; }

        public uint Index { get; set; }

        public uint SubIndex { get; set; }

        public String Data { get; set; }

        public String Comment { get; set; }

        public uint? CompleteAccess { get; set; }
    }
}
