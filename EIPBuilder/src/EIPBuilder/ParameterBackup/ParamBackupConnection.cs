using System;
using EIPBuilder.UpDown.UpDownload;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// The connection of a parameter backup or restore: ParamBackupConn's requests, plus the
    /// forwarded request (4707) and the backup requests that name their register area.
    /// </summary>
    internal class ParamBackupConnection : ParamBackupConn
    {
        public ParamBackupConnection(string ipAddr) : base(ipAddr)
        {
        }

        public void SetStationId(string id)
        {
            SetStationID(id);
        }

        /// <summary>
        /// A request passed on by the controller: time-out, route, port and the count bytes of
        /// data that form the request to pass on.
        /// </summary>
        public bool Send470107(int timeout, int route, int port, int count, byte[] data, ref byte[] sendPack)
        {
            return Build(() => qip.Set470107FuncParams(timeout, route, port, count, data), null, ref sendPack);
        }

        public bool Send470114(int startAddr, int readCount, ref byte[] sendPack)
        {
            return Build(() => qip.Set470114FuncParams(startAddr, readCount), null, ref sendPack);
        }

        public bool Send470115(int addr, int value, ref byte[] sendPack)
        {
            return Build(() => qip.Set470115FuncParams(addr, value), null, ref sendPack);
        }

        public bool Send470118(int byteLen, int startAddr, int readCount, ref byte[] sendPack, byte[] data)
        {
            return Build(() => qip.Set470118FuncParams(byteLen, startAddr, readCount), data, ref sendPack);
        }

        public bool Send47011B(int errorId, int count, ref byte[] sendPack)
        {
            return Build(() => qip.Set47011BFuncParams(errorId, count), null, ref sendPack);
        }

        public bool Send47011C(int startAddr, int readCount, ref byte[] sendPack)
        {
            return Build(() => qip.Set47011CFuncParams(startAddr, readCount), null, ref sendPack);
        }

        /// <summary>
        /// Writes the size of the backup file (the data) to the device information area.
        /// </summary>
        public bool Send47011D(int startAddr, int count, ref byte[] sendPack, byte[] fileSize)
        {
            return Build(() => qip.Set47011DFuncParams(startAddr, count), fileSize, ref sendPack);
        }

        /// <summary>
        /// As the other requests: false on any exception, leaving sendPack as it was.
        /// </summary>
        private bool Build(Action setParams, byte[] data, ref byte[] sendPack)
        {
            try
            {
                setParams();
                sendPack = qip.Pack(data, data == null ? 0 : data.Length, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
