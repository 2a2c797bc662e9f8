/*
 * Keeps, per RTU index, a list of RTU device descriptions read from each RTU's RIO.dlhw settings
 * file in the project folder. UpdateASRTUListFromFile replaces any earlier entry for the index.
 * The dictionary therefore holds exactly one list per loaded index: a single device on success, or
 * an empty list when the file is missing or a value fails to parse.
 */
using Delta.IO;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System;
using System.Collections.Generic;
using System.IO;

namespace EIPBuilder.EIP
{
    public class DataExchASRTU
    {
        /// <summary>
        /// Public map from RTU index to its device list; it is filled only by
        /// UpdateASRTUListFromFile, so each list holds one device at most.
        /// </summary>
        public Dictionary<ushort, List<RTUDevice>> ASRTUDic;
        private ModuleInfo TModuleInfo;

        public DataExchASRTU(ModuleInfo moduleInfo)
        {
            TModuleInfo = moduleInfo;
            ASRTUDic = new Dictionary<ushort, List<RTUDevice>>();
        }

        /// <summary>
        /// Add RTU Device List By Index
        /// </summary>
        /// <param name="RTUIndex">RTU Index</param>
        /// <param name="RTUCreateTime">Create Time</param>
        /// <returns>Add list is success</returns>
        public bool UpdateASRTUListFromFile(ushort RTUIndex, string RTUCreateTime)
        {
            // Created before the try so that the catch can still store an empty list for the
            // index.
            List<RTUDevice> tmpDeviceList = new List<RTUDevice>();
            try
            {
                if (ASRTUDic.ContainsKey(RTUIndex))
                {
                    // Removing the old entry first lets the later Add calls succeed on a reload
                    // instead of throwing on a duplicate key.
                    ASRTUDic.Remove(RTUIndex);
                }

                ConnectionEds TConnectionEds = new ConnectionEds();
                // The path is ProjectPath\<create time>\RIO.dlhw, the same file that
                // WriteDeltaASRTUToDlhwFile writes.
                string devConfigPath = ProjectInfo.ProjectPath + @"\" + RTUCreateTime + @"\RIO.dlhw";

                if (!File.Exists(devConfigPath))
                {
                    ASRTUDic.Add(RTUIndex, tmpDeviceList);
                    return false;
                }
                Ini ProjectFile = new Ini(devConfigPath);
                RTUDevice tmpDevice = new RTUDevice();
                tmpDevice.RTUNodeId = RTUIndex;
                string rtu = ProjectFile.ReadString("RTUpkt", "RTU", "", 1000);
                int IO16 = ProjectFile.ReadInteger("RTUpkt", "IO16", 0);
                string Fault_state = "0";
                // The RTU value is comma-separated, and fields 0 and 3 to 9 are read in the order
                // WriteDeltaASRTUToDlhwFile writes them; a value with fewer than ten fields throws
                // and lands in the catch.
                tmpDevice.DeviceID = rtu.Split(',')[0];
                #region Matching I/O
                tmpDevice.T2O_inst = Convert.ToUInt16(rtu.Split(',')[3]);
                tmpDevice.O2T_inst = Convert.ToUInt16(rtu.Split(',')[4]);
                tmpDevice.ConnectionKey = rtu.Split(',')[5];
                // The stored value is multiplied by 1000, so 20 becomes 20000; the writer divides
                // the uploaded value by 1000 before storing it.
                tmpDevice.RPI = Convert.ToInt32(rtu.Split(',')[6]) * 1000;
                tmpDevice.Multicast = rtu.Split(',')[7];
                tmpDevice.TimeOut = rtu.Split(',')[8];
                tmpDevice.TriggerMode = rtu.Split(',')[9];

                tmpDevice.CreateTime = RTUCreateTime;

                tmpDevice.Fault_state = Convert.ToUInt16(Fault_state);
                tmpDevice.isASRTU = true;

                string IO_length = ProjectFile.ReadString("RTUpkt", "IOLength", "", 1000);//28,28,24,24   
                // The first two IOLength fields are word counts, doubled here into bytes.
                int readAmount = Convert.ToInt32(IO_length.Split(',')[0]) * 2;
                int writeAmount = Convert.ToInt32(IO_length.Split(',')[1]) * 2;
                // 20 bytes are taken off each direction, so 28 words gives 56 bytes and a size of
                // 36; a doubled count below 20 wraps around in the ushort cast.
                tmpDevice.T2OSize = (ushort)(readAmount - 20);
                tmpDevice.O2TSize = (ushort)(writeAmount - 20);
                tmpDevice.ConfigData = null;
                #endregion
                tmpDeviceList.Add(tmpDevice);
                ASRTUDic.Add(RTUIndex, tmpDeviceList);
                return true;
            }
            catch (Exception)
            {
                // Any parse failure still records an empty list for the index and returns false.
                ASRTUDic.Add(RTUIndex, tmpDeviceList);
                return false;
            }
        }
    }
}
