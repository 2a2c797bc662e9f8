/*
 * Polls each job's target device for status. It sends one QIP request (function 0x47, command type
 * 0x01, number 0x14) and decodes LED words and error and warning codes from the reply into a
 * JobInfo. threadRun clears updateList and walks jobList by index, running ProcJob either inline
 * or on the thread pool depending on queue. ProcJob picks the Ethernet path or the serial/USB path
 * from the current driver type. Outcomes are appended to updateList through AddResult. The serial
 * path wraps the request in a 0x47/0x01/0x07 forwarding layer when the target is not the master
 * station, and unwraps the reply layer by layer.
 */
using Delta.Communication.Protocol;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System;
using System.Collections.Generic;
using System.Net;

namespace EIPBuilder.NetworkNode
{
    class MonitorInfo
    {
        /// <summary>
        /// Reassigned from ProjectInfo.GetOperator() at the start of each EIPMonitor or
        /// COMPortMonitor call, and shared by every pool work item of this instance.
        /// </summary>
        private BaseOperator Operator;

        #region Member
        /// <summary>
        /// Milliseconds passed to EIPCommon.EIPPing; the Ethernet path sends no QIP packet until
        /// this ping succeeds.
        /// </summary>
        private static int PING_TIMEOUT = 500;
        public static int iCount = 0;
        /// <summary>
        /// Job List
        /// </summary>
        public List<JobInfo> jobList = new List<JobInfo>();
        /// <summary>
        /// Results are written here by ProcJob. The Chinese note says "shared area, do not write".
        /// Writes to it lock on the list itself, because it is filled from pool threads when queue
        /// is false.
        /// </summary>
        public List<JobInfo> updateList = new List<JobInfo>();//公用區請勿寫入
        /// <summary>
        /// When true, jobs run one after another on the calling thread, so updateList is complete
        /// when threadRun returns. When false, threadRun returns after queuing and results arrive
        /// later.
        /// </summary>
        public bool queue = true;

        #endregion

        /// <summary>
        /// Threading Run
        /// </summary>
        public void threadRun()
        {
            // SetMaxThreads is process-wide, so this cap of 10 worker and 10 I/O threads also
            // limits every other thread pool user in the process.
            System.Threading.ThreadPool.SetMaxThreads(10, 10);
            // Locked because work items queued by an earlier run may still be calling AddResult.
            lock (updateList)
            {
                updateList.Clear();
            }

            for (int i = 0; i < jobList.Count; i++)
            {
                if (queue)
                {
                    ProcJob(i);
                    continue;
                }
                // The index is boxed to fit WaitCallback and unboxed with (int) in the monitor
                // methods; jobList must not change while queued items still index into it.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ProcJob), i);
            }
        }

        /// <summary>
        /// The single point where results enter updateList; the lock serialises concurrent pool
        /// threads.
        /// </summary>
        private void AddResult(JobInfo result)
        {
            lock (updateList)
            {
                updateList.Add(result);
            }
        }

        /// <summary>
        /// Create QIP Packet Start To Thread
        /// </summary>
        /// <param name="i"></param>
        public void ProcJob(object i)
        {
            // Driver type is read per job, and driver types other than Ethernet, USB and COM
            // produce no result for the job.
            int driverID = CommSetInfo.GetDriverId();
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(driverID, out driverType);
            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT) //Ethernet
            {
                EIPMonitor(i);
            }
            else if (driverType == CommSetInfo.DriverType.USB_PORT
                || driverType == CommSetInfo.DriverType.COM_PORT) //USB, COM PORT
            {
                COMPortMonitor(i);
            }
        }

        /// <summary>
        /// Create QIP Packet via UDP MSG
        /// </summary>
        /// <param name="i"></param>
        public void EIPMonitor(object i)
        {
            Operator = ProjectInfo.GetOperator();
            int idx = (int)i;
            byte[] recvBytes = null;
            // Copies the job's identity fields so a caller can match the result back to its job;
            // Status keeps its default until a branch sets it.
            JobInfo result = new JobInfo();
            result.NodeID = jobList[idx].NodeID;
            result.ModuleType = jobList[idx].ModuleType;
            result.IsRight = jobList[idx].IsRight;
            result.SlotIdx = jobList[idx].SlotIdx;
            result.IP = jobList[idx].IP;

            if (!EIPCommon.EIPPing(jobList[idx].IP, PING_TIMEOUT))//Ping
            {
                // An unreachable host is recorded as PingFailed and no QIP request is sent.
                result.Status = JobStatusType.PingFailed;
                AddResult(result);
                return;
            }


            System.Console.WriteLine("Send " + jobList[idx].IP);

            System.Net.IPAddress ipAddr;
            ipAddr = System.Net.IPAddress.Parse(jobList[idx].IP);
            byte[] byteIP = ipAddr.GetAddressBytes();

            Array.Reverse(byteIP);

            uint iIPAddr = BitConverter.ToUInt32(byteIP, 0);
            COMMGRLib commgr = new COMMGRLib();
            commgr.SetCOMMGRParams(CommSetInfo.GetDriverId(), iIPAddr, 502);

            NodeInfo node = Operator.GetNode(result.NodeID);

            QIPPacketFactory qipPackage = new QIPPacketFactory();

            // The only difference between the two branches is the second argument to
            // Set470114FuncParams: 6 for AH500-series CPUs and 10 otherwise.
            if (EIPCommon.IsAH500Series(node.CpuModule.DeltaModuleId))
            {
                qipPackage.Set470114FuncParams(0x0000, 6); //IDLE 
            }
            else
            {
                qipPackage.Set470114FuncParams(0x0000, 10); //STOP 
            }

            // Packs a standalone request with no inner payload, using the same true flag the
            // serial path applies to the layer it actually sends.
            recvBytes = commgr.SendThenRecv(qipPackage.Pack(null, 0, true));

            if (recvBytes == null)
            {
                result.Status = JobStatusType.QIPFailed;
                AddResult(result);
                return;
            }

            // If Unpack returns false, no result is added for this job.
            if (qipPackage.Unpack(recvBytes, true))
            {
                // Accepts only a reply that echoes function 0x47, command 0x01/0x14 and carries at
                // least 12 data bytes, because bytes 0 to 11 are read below.
                if (qipPackage.RequestBlock.FuncCode == qipPackage.ResponseBlock.FuncCode &&
                   qipPackage.ResponseBlock.FuncCode == 0x47 &&
                   qipPackage.ResponseBlock.CommandType == 0x01 &&
                   qipPackage.ResponseBlock.CommandNo == 0x14 &&
                   qipPackage.ResponseBlock.Data.Length >= 12)
                {
                    result.Status = JobStatusType.QIPSuccess;
                    // Big-endian 16-bit read: Data[0]=0x12 and Data[1]=0x34 give 0x1234. Bytes 2
                    // and 3 are not read.
                    result.QIPSWLED = (short)(qipPackage.ResponseBlock.Data[0] << 8 | qipPackage.ResponseBlock.Data[1]);
                    // Big-endian 32-bit read into a signed int, so a first byte of 0x80 or more
                    // makes the value negative.
                    result.QIPErrCode = (qipPackage.ResponseBlock.Data[4] << 24) |
                                        (qipPackage.ResponseBlock.Data[5] << 16) |
                                        (qipPackage.ResponseBlock.Data[6] << 8) |
                                        (qipPackage.ResponseBlock.Data[7]);//bit2-8=Slot=2 ~ 8, bit10-16=Port=2 ~ 8
                    result.QIPWarnCode = (qipPackage.ResponseBlock.Data[8] << 24) |
                                         (qipPackage.ResponseBlock.Data[9] << 16) |
                                         (qipPackage.ResponseBlock.Data[10] << 8) |
                                         (qipPackage.ResponseBlock.Data[11]);//bit2-8=Slot=2 ~ 8, bit10-16=Port=2 ~ 8
                    // The EIP fields are filled only when the reply has at least 20 bytes;
                    // otherwise they stay 0.
                    if (qipPackage.ResponseBlock.Data.Length >= 20)
                    {
                        result.EIPSWLED = (short)(qipPackage.ResponseBlock.Data[12] << 8 | qipPackage.ResponseBlock.Data[13]);
                        result.EIPNSMSLED = (short)(qipPackage.ResponseBlock.Data[14] << 8 | qipPackage.ResponseBlock.Data[15]);
                        result.EIPErrCode = (qipPackage.ResponseBlock.Data[16] << 24) |
                                            (qipPackage.ResponseBlock.Data[17] << 16) |
                                            (qipPackage.ResponseBlock.Data[18] << 8) |
                                            (qipPackage.ResponseBlock.Data[19]);//bit2-8=Slot=2 ~ 8, bit10-16=Port=2 ~ 8
                    }
                    AddResult(result);
                }
                else
                {
                    result.Status = JobStatusType.QIPFailed;
                    AddResult(result);
                }
            }

        }

        /// <summary>
        /// Create QIP Packet via serial monitor
        /// </summary>
        /// <param name="i"></param>
        public void COMPortMonitor(object i)
        {
            // Index 0 holds the inner 4701 14 request, and indices 1 to mCount hold the forwarding
            // layers wrapped around it.
            List<QIPPacketFactory> qipPackageList = new List<QIPPacketFactory>();
            // 0 when the target is the master station and is addressed directly, 1 when one
            // forwarding layer is needed.
            int mCount = 0; //Depth
            byte[] pkg = null; //QIP Package
            int timeoutValue = 3000; //timeout
            int station = 0;  //Station
            int slot = 0; //Slot
            int port = 0;  //Port
            int ipFlag = 0; //是否送IP
            // This one-byte zero array is passed when ipFlag stays 0; the non-master branch
            // replaces it with five bytes.
            byte[] ip = new byte[] { 0 };  //IP [0], [1] IP index
            int idx = (int)i; //job index
            JobInfo result = new JobInfo();
            result.NodeID = jobList[idx].NodeID;
            result.ModuleType = jobList[idx].ModuleType;
            result.IsRight = jobList[idx].IsRight;
            result.SlotIdx = jobList[idx].SlotIdx;
            result.IP = jobList[idx].IP;


            Operator = ProjectInfo.GetOperator();

            //Monitor Target (Slave Module)
            NodeInfo masterStation = Operator.GetMasterNode();
            NodeInfo slaveStation = Operator.GetNode(result.NodeID);

            //非Master Station
            if (masterStation == null || masterStation.Id != result.NodeID)
            {
                mCount = 1; //Depth = 1
                // With no master, or no connection line from the master on the monitor network,
                // the job is recorded with Status None.
                if (masterStation == null || !Operator.IsExistsNodeConnectLine(masterStation.Id, ProjectInfo.MonitorNetworkId))
                {
                    result.Status = JobStatusType.None;
                    AddResult(result);
                    return;
                }

                List<ConnectionInfo> connAry = Operator.GetAllConnection(masterStation.Id, ProjectInfo.MonitorNetworkId);//重新抓取Connection(Slot Index更新)

                // The first returned connection decides which master-side module forwards the
                // request.
                ModuleInfo module = Operator.GetModule(masterStation.Id, connAry[0].IsRightModule, connAry[0].SlotIdx, connAry[0].ModuleType); //取第一筆Connection的Module做Slave

                if (module.Type == ModuleType.CPU)
                {
                    station = 0; //Local:0;
                }
                else
                {
                    // Rack goes in the high byte and slot in the low byte: rack 1, slot 3 gives
                    // 0x0103 = 259.
                    station = (module.Rack << 8) | module.Slot; // Station = Rack+SlotIndex
                }

                port = DataHandling.GetPortNumber(module, connAry[0].PortIdx);
                // -1 from GetPortNumber means no usable port, and the job is recorded with Status
                // None.
                if (port == -1)
                {
                    result.Status = JobStatusType.None;
                    AddResult(result);
                    return;
                }

                ipFlag = 1;
                byte[] sendIpAddr = IPAddress.Parse(result.IP).GetAddressBytes();
                ip = new byte[5];
                // The four target IPv4 bytes are followed by a trailing zero in a five-byte
                // buffer.
                Array.Copy(sendIpAddr, 0, ip, 0, 4);
                ip[4] = 0;
            }

            //Create New QIPPacket
            for (int j = 0; j <= mCount; j++)
            {
                QIPPacketFactory qipPackage = new QIPPacketFactory();
                qipPackageList.Add(qipPackage);
            }

            //Set 4714 Func Params
            if (EIPCommon.IsAH500Series(slaveStation.CpuModule.DeltaModuleId))
            {
                qipPackageList[0].Set470114FuncParams(0x0000, 6);// IDLE
            }
            else
            {
                qipPackageList[0].Set470114FuncParams(0x0000, 10); //STOP
            }
            //Create QIP Package
            if (mCount == 0) //無 Depth
            {
                // With no depth, the inner request itself gets slave ID 0 and the true flag and is
                // sent as is.
                qipPackageList[0].SetSlaveID(0x00);
                pkg = qipPackageList[0].Pack(null, 0, true);
            }
            else
            {
                // Packed with false because it becomes the payload of the forwarding layers below.
                pkg = qipPackageList[0].Pack(null, 0, false);
            }

            //Set 4701(Depth)
            for (int j = mCount; j >= 1; j--)
            {
                qipPackageList[j].Set470107FuncParams(timeoutValue, station, port, ipFlag, ip);
                if (j != 1)
                {
                    pkg = qipPackageList[j].Pack(pkg, pkg.Length, false);
                }
                else
                {
                    qipPackageList[j].SetSlaveID(0x00);
                    pkg = qipPackageList[j].Pack(pkg, pkg.Length, true);
                }
            }

            //Set COMM Param
            COMMGRLib commgr = new COMMGRLib();
            // Address 0 targets the local device; the remote target is reached through the
            // station, port and IP in the forwarding layer.
            commgr.SetCOMMGRParams(CommSetInfo.GetDriverId(), 0x0000, 502); //Local

            //Send QIP Package To Local
            pkg = commgr.SendThenRecv(pkg);

            // A null or empty reply is recorded as QIPFailed before any unpacking.
            if (pkg == null || pkg.Length == 0)
            {
                result.Status = JobStatusType.QIPFailed;
                AddResult(result);
                return;
            }

            // Unwraps from the outside in: layer 1 parses the raw reply, and each deeper layer
            // parses the previous layer's Data.
            for (int j = 1; j <= mCount; j++)//Depth
            {
                if (j != 1)
                {
                    qipPackageList[j].Unpack(qipPackageList[j - 1].ResponseBlock.Data, false);
                }
                else
                {
                    qipPackageList[j].Unpack(pkg, true); //Station QIP
                }

                //Check Response
                if (qipPackageList[j].ResponseBlock.FuncCode != 0x47 ||
                  qipPackageList[j].ResponseBlock.CommandType != 0x01 ||
                  qipPackageList[j].ResponseBlock.CommandNo != 0x07)
                {
                    result.Status = JobStatusType.QIPFailed;
                    AddResult(result);
                    return;
                }
            }

            //QIP Response
            if (mCount > 0)
            {
                // The inner response is taken from the deepest forwarding layer's Data.
                qipPackageList[0].Unpack(qipPackageList[mCount].ResponseBlock.Data, false);
            }
            else
            {
                qipPackageList[0].Unpack(pkg, true);
            }

            // The same acceptance test and byte layout as the Ethernet path.
            if (qipPackageList[0].RequestBlock.FuncCode == qipPackageList[0].ResponseBlock.FuncCode &&
                qipPackageList[0].ResponseBlock.FuncCode == 0x47 &&
                qipPackageList[0].ResponseBlock.CommandType == 0x01 &&
                qipPackageList[0].ResponseBlock.CommandNo == 0x14 &&
                qipPackageList[0].ResponseBlock.Data.Length >= 12)
            {

                result.Status = JobStatusType.QIPSuccess;
                result.QIPSWLED = (short)(qipPackageList[0].ResponseBlock.Data[0] << 8 | qipPackageList[0].ResponseBlock.Data[1]);
                result.QIPErrCode = (qipPackageList[0].ResponseBlock.Data[4] << 24) |
                                            (qipPackageList[0].ResponseBlock.Data[5] << 16) |
                                            (qipPackageList[0].ResponseBlock.Data[6] << 8) |
                                            (qipPackageList[0].ResponseBlock.Data[7]);//bit2-8=Slot=2 ~ 8, bit10-16=Port=2 ~ 8
                result.QIPWarnCode = (qipPackageList[0].ResponseBlock.Data[8] << 24) |
                                          (qipPackageList[0].ResponseBlock.Data[9] << 16) |
                                          (qipPackageList[0].ResponseBlock.Data[10] << 8) |
                                          (qipPackageList[0].ResponseBlock.Data[11]);//bit2-8=Slot=2 ~ 8, bit10-16=Port=2 ~ 8
                if (qipPackageList[0].ResponseBlock.Data.Length >= 20)
                {
                    result.EIPSWLED = (short)(qipPackageList[0].ResponseBlock.Data[12] << 8 | qipPackageList[0].ResponseBlock.Data[13]);
                    result.EIPNSMSLED = (short)(qipPackageList[0].ResponseBlock.Data[14] << 8 | qipPackageList[0].ResponseBlock.Data[15]);
                    result.EIPErrCode = (qipPackageList[0].ResponseBlock.Data[16] << 24) |
                                                (qipPackageList[0].ResponseBlock.Data[17] << 16) |
                                                (qipPackageList[0].ResponseBlock.Data[18] << 8) |
                                                (qipPackageList[0].ResponseBlock.Data[19]);//bit2-8=Slot=2 ~ 8, bit10-16=Port=2 ~ 8
                }
                AddResult(result);

            }
            else
            {
                result.Status = JobStatusType.QIPFailed;
                AddResult(result);
            }

        }
    }

    /// <summary>
    /// Serves both as a job description (node, module, side, slot, IP) and as the result, with
    /// Status and decoded fields. NodeID and SlotIdx default to -1.
    /// </summary>
    public class JobInfo
    {
        /// <summary>
        /// NodeID
        /// </summary>
        public int NodeID = -1;

        /// <summary>
        /// Module
        /// </summary>
        public ModuleType ModuleType;

        /// <summary>
        /// 區塊
        /// </summary>
        public bool IsRight;

        /// <summary>
        /// SlotIndex
        /// </summary>
        public int SlotIdx = -1;

        /// <summary>
        /// IP
        /// </summary>
        public string IP = "";

        /// <summary>
        /// 結果
        /// </summary>
        public JobStatusType Status;

        /// <summary>
        /// These and the fields below are set only on QIPSuccess and otherwise stay 0.
        /// </summary>
        public short QIPSWLED;
        public int QIPErrCode;
        public int QIPWarnCode;

        public short EIPSWLED;
        public short EIPNSMSLED;
        public int EIPErrCode;
    }
}
