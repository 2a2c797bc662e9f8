/*
 * Builds request packets and exchanges them with a device through the communication library. The
 * constructor points the library at the given address on port 502. SetStationID sets the slave ID
 * on the shared qip factory. Each Send* method only fills the caller's SendPack buffer with a
 * packed request and returns false if building throws. SendThenRecvPack then sends such a buffer,
 * retrying with a per-attempt timeout, and returns the first non-null reply.
 */
using System;
using System.Threading.Tasks;
using Delta.Communication.Protocol;
using EIPBuilder.ParameterBackup;
using EIPBuilder.Utility;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

namespace EIPBuilder.UpDown.UpDownload
{
    internal class ParamBackupConn
    {
        public COMMGRLib comLib = new COMMGRLib();
        public QIPPacketFactory qip = new QIPPacketFactory();
        /// <summary>
        /// Only SendPacket writes this field; SendThenRecvPack's parameter of the same name hides
        /// it.
        /// </summary>
        private byte[] RecvPack;

        public ParamBackupConn(string IPPAddr)
        {
            // Parse throws on a malformed string and nothing here catches it, so construction
            // fails.
            var ip = System.Net.IPAddress.Parse(IPPAddr);
            var ip2Bytes = ip.GetAddressBytes();
            Array.Reverse(ip2Bytes);
            var new_ServerEngineIP = BitConverter.ToUInt32(ip2Bytes, 0);
            comLib.SetCOMMGRParams(CommSetInfo.GetDriverId(), new_ServerEngineIP, 502);
        }

        public void SetStationID(string ID)
        {
            // Text that is not a number from 0 to 255, such as "300" or "abc", makes the
            // conversion throw; the exception is swallowed and the slave ID becomes 0.
            byte nID = 0;
            try
            {
                nID = Convert.ToByte(ID);
            }
            catch (Exception)
            {
            }
            qip.SetSlaveID(nID);
        }

        public bool Send2B(int DeviceIDCode, int ObjectID, ref byte[] SendPack)
        {
            try
            {
                // SendPack is assigned only after both calls succeed, so on an exception the
                // caller's buffer keeps its earlier contents.
                qip.Set2BFuncParams(DeviceIDCode, ObjectID);
                SendPack = qip.Pack(null, 0, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Send47011A(int ByteLength, int StartAddr, int ReadCount, ref byte[] SendPack)
        {
            try
            {
                qip.Set47011AFuncParams(ByteLength, StartAddr, ReadCount);
                SendPack = qip.Pack(null, 0, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Send470117(int byteLen, ref byte[] SendPack, byte[] data)
        {
            try
            {
                qip.Set470117FuncParams(byteLen);
                // A null data array throws at data.Length, which is caught and reported as false.
                SendPack = qip.Pack(data, data.Length, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Send470119(int byteLen, int startAddr, int readCount, ref byte[] SendPack, byte[] data)
        {
            try
            {
                qip.Set470119FuncParams(byteLen, startAddr, readCount);
                SendPack = qip.Pack(data, data.Length, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Send470114(ref byte[] SendPack)
        {
            try
            {
                // The arguments are fixed, so every call builds the same request.
                qip.Set470114FuncParams(0, 1);
                SendPack = qip.Pack(null, 0, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool Send470118(ref byte[] SendPack, byte[] data)
        {
            try
            {
                // Fixed parameters; only the data payload varies between calls.
                qip.Set470118FuncParams(24, 0, 10);
                SendPack = qip.Pack(data, data.Length, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool Send4229(ref byte[] SendPack)
        {
            try
            {
                // A new factory is made for each call, and the station number comes from
                // CommSetInfo rather than from the slave ID set by SetStationID.
                var ahPacketFactory = new AHPacketFactory();
                ahPacketFactory.Set4229FuncParams(CommSetInfo.GetStationNo());
                SendPack = ahPacketFactory.Pack(null, 0);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool Send4224(ref byte[] SendPack, bool ToStop)
        {
            try
            {
                var ahPacketFactory = new AHPacketFactory();
                // ToStop chooses between the stop and run status codes; the two remaining
                // arguments are always 0.
                if (ToStop)
                    ahPacketFactory.Set4224FuncParams(CommSetInfo.GetStationNo(), AHPacketFactory.Status.switch_To_Stop, 0, 0);
                else
                    ahPacketFactory.Set4224FuncParams(CommSetInfo.GetStationNo(), AHPacketFactory.Status.switch_To_Run, 0, 0);
                SendPack = ahPacketFactory.Pack(null, 0);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SendThenRecvPack(byte[] SendPack, ref byte[] RecvPack)
        {
            try
            {
                // With RetryTimes at 0 nothing is sent, and the result is false.
                RecvPack = null;
                // Example with RetryTimes 3: attempt 1 times out, attempt 2 returns null, attempt
                // 3 gets a reply, so the result is true.
                for (var iRetry = 0; iRetry < ParamBackup.RetryTimes; iRetry++)
                {
                    // Running the exchange on a task lets the wait be bounded; the inner catch
                    // turns any failure into null, which counts as a failed attempt.
                    var task = Task<byte[]>.Factory.StartNew(() =>
                    {
                        try
                        {
                            return comLib.SendThenRecv(SendPack);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    });
                    // If the wait times out, the task is not cancelled. It keeps running, but its
                    // reply is only used by this attempt.
                    var taskCompleted = task.Wait(ParamBackup.TimesOut);
                    //如果成功完成，則結束一切收送動作..
                    if ((taskCompleted) && (task.Result != null))
                    {
                        RecvPack = task.Result;
                        break;
                    }
                }
                // The caller's buffer receives only a reply from an attempt that completed in time.
                if (RecvPack == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// On success the reply stays in the RecvPack field; a null reply or an exception gives
        /// false.
        /// </summary>
        private bool SendPacket(byte[] SendPack)
        {
            try
            {
                // This writes the class field, not a local.
                RecvPack = comLib.SendThenRecv(SendPack);
                if (RecvPack == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
