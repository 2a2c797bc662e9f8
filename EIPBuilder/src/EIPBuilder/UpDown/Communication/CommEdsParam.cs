/*
 * Runs the EDS parameter transfer for one module of a node through two methods that fit the
 * up/down handler signature. Each one builds an EdsParamHandling for the node and module and
 * parses the EDS. When the active driver is Ethernet, it pings the module's ports to pick the port
 * index for the transfer. Upload writes the result to a file in the project folder whether or not
 * the transfer succeeds. Download first loads the values to send from a temp file. On failure both
 * return false with a ReturnMessage holding the error text; on success they return true with a
 * null message.
 */
using System.Text;

using EIPBuilder.Parameter;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using EIPBuilder.UpDown;
using EIPBuilder.EIP;

using DevExpress.XtraEditors;
using Resource.Resx;

namespace EIPBuilder.UpDown.Communication
{
    class CommEdsParam
    {
        public NodeInfo NodeInfo { get; set; }
        public ModuleInfo ModuleInfo { get; set; }

        public CommEdsParam(NodeInfo nodeInfo, ModuleInfo moduleInfo)
        {
            NodeInfo = nodeInfo;
            ModuleInfo = moduleInfo;
        }

        public bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            // The path is built as ProjectPath\<CPU CreateTime>\~<module CreateTime>.para1. For
            // example, project "C:\P", CPU time "A" and module time "B" give "C:\P\A\~B.para1".
            string savePath = ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + "\\~" + ModuleInfo.CreateTime + ".para1";
            EdsParamHandling edsParam = new EdsParamHandling(NodeInfo, ModuleInfo);
            edsParam.ParseEds(false);

            //Check IP can usable..
            CommSetInfo.DriverType driverType;
            bool RetValue = CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);

            string ipAddr;
            // Starts at 0, so a driver other than Ethernet transfers through port index 0 without
            // any ping.
            int portIndex = 0;
            // Only the Ethernet driver is probed; if no port answers, the method returns the
            // TIMEOUT text before any transfer is tried.
            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
                if (!FindUsableIpByPing(out ipAddr, out portIndex))
                {
                    message = new ReturnMessage();
                    message.ErrorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                    return false;
                }

            string errorMessage;
            if (!edsParam.Upload(null, portIndex, out errorMessage))
            {
                message = new ReturnMessage();
                message.ErrorMessage = errorMessage;
                // The file is written on failure too, so whatever the handler holds after a
                // partial upload is kept on disk.
                edsParam.SaveToFile(savePath);
                return false;
            }
            edsParam.SaveToFile(savePath);

            message = null;
            return true;
        }

        public bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            //從aioxdd_upload temp file載回EdsParam內容..
            EdsParamHandling edsParam = new EdsParamHandling(NodeInfo, ModuleInfo);
            edsParam.ParseEds(false);
            edsParam.LoadFromTempFile();

            //Check IP can usable..
            CommSetInfo.DriverType driverType;
            bool RetValue = CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);

            string ipAddr;
            int portIndex = 0;
            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
                if (!FindUsableIpByPing(out ipAddr, out portIndex))
                {
                    message = new ReturnMessage();
                    message.ErrorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                    return false;
                }

            string errorMessage;
            // Unlike Upload, nothing is saved to file here on either outcome.
            if (!edsParam.Download(null, portIndex, out errorMessage))
            {
                message = new ReturnMessage();
                message.ErrorMessage = errorMessage;
                return false;
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Walks PortList in order and pings each port's IP string with a 1000 timeout; the first
        /// port that answers wins. If ports 0 and 1 exist and only 1 answers, portIndex is 1. An
        /// empty list or no reply gives "", -1 and false.
        /// </summary>
        private bool FindUsableIpByPing(out string ipAddr, out int portIndex)
        {
            for (int i = 0; i < ModuleInfo.PortList.Count; i++)
            {
                PortInfo portInfo = ModuleInfo.PortList[i];

                if (EIP.EIPCommon.EIPPing(portInfo.GetIPAddrStr(), 1000))
                {
                    ipAddr = portInfo.GetIPAddrStr();
                    portIndex = i;
                    return true;
                }
            }

            ipAddr = "";
            portIndex = -1;
            return false;
        }
    }
}
