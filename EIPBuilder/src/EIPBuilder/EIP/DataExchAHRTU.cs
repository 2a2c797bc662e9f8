using System;
using System.Collections.Generic;
using System.IO;
using Delta.IO;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// The devices of each AH RTU station as its RIO.dlhw project file lists them (section
    /// RTUpkt): the RTU connection, the digital I/O of the rack and each analog module.
    /// </summary>
    public class DataExchAHRTU
    {
        public Dictionary<ushort, List<AHRTUDevice>> RTUDic;
        private ModuleInfo TModuleInfo;

        public DataExchAHRTU(ModuleInfo moduleInfo)
        {
            TModuleInfo = moduleInfo;
            RTUDic = new Dictionary<ushort, List<AHRTUDevice>>();
        }

        /// <summary>
        /// Reads the devices of the station whose folder is RTUCreateTime under RTUIndex. The
        /// index always gets a list, empty when the file is missing or cannot be read.
        /// </summary>
        public bool UpdateRTUListFromFile(ushort RTUIndex, string RTUCreateTime)
        {
            List<AHRTUDevice> deviceList = new List<AHRTUDevice>();
            RTUDic[RTUIndex] = deviceList;
            string devConfigPath = ProjectInfo.ProjectPath + @"\" + RTUCreateTime + @"\RIO.dlhw";
            if (!File.Exists(devConfigPath))
            {
                return false;
            }
            try
            {
                Ini ini = new Ini(devConfigPath);
                // RTU: device id, 0, 0, T->O instance, O->T instance, connection key, RPI (ms),
                // multicast, time-out, trigger mode.
                AHRTUDevice rtu = ReadDevice(ini.ReadString("RTUpkt", "RTU", "", 1000), RTUIndex, RTUCreateTime);
                rtu.isRTU = true;
                deviceList.Add(rtu);

                if (ini.ReadInteger("RTUpkt", "DIO_cnt", 0) > 0)
                {
                    // DIO_IOLength holds the input and output words of the digital modules.
                    string[] lengths = ini.ReadString("RTUpkt", "DIO_IOLength", "0,0", 1000).Split(',');
                    AHRTUDevice dio = ReadDevice(ini.ReadString("RTUpkt", "RTU", "", 1000), RTUIndex, RTUCreateTime);
                    dio.T2OSize = (ushort)(Convert.ToInt32(lengths[0]) * 2);
                    dio.O2TSize = (ushort)(Convert.ToInt32(lengths[1]) * 2);
                    dio.ConfigData = HexToBytes(ini.ReadString("RTUpkt", "DIO_ConfigData", "", 10000));
                    deviceList.Add(dio);
                }

                // AIO_n: as RTU, with the module's backplane and slot in fields 1 and 2 and its
                // configuration data (hex) in field 10.
                int aioCount = ini.ReadInteger("RTUpkt", "AIO_cnt", 0);
                for (int i = 1; i <= aioCount; i++)
                {
                    string entry = ini.ReadString("RTUpkt", "AIO_" + i, "", 10000);
                    AHRTUDevice aio = ReadDevice(entry, RTUIndex, RTUCreateTime);
                    string[] fields = entry.Split(',');
                    aio.isAIO = true;
                    aio.Position = Convert.ToInt32(fields[1]);
                    aio.Slot = Convert.ToInt32(fields[2]);
                    aio.ConfigData = fields.Length > 10 ? HexToBytes(fields[10]) : null;
                    deviceList.Add(aio);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static AHRTUDevice ReadDevice(string entry, ushort rtuIndex, string createTime)
        {
            string[] fields = entry.Split(',');
            AHRTUDevice device = new AHRTUDevice();
            device.RTUNodeId = rtuIndex;
            device.DeviceID = fields[0];
            device.T2O_inst = Convert.ToUInt32(fields[3]);
            device.O2T_inst = Convert.ToUInt32(fields[4]);
            device.ConnectionKey = fields[5];
            // The file keeps the RPI in milliseconds, the device in microseconds.
            device.RPI = Convert.ToInt32(fields[6]) * 1000;
            device.Multicast = fields[7];
            device.TimeOut = fields[8];
            device.TriggerMode = fields[9];
            device.CreateTime = createTime;
            device.EDSPathName = MainForm.GetEDSFileName(device.DeviceID);
            return device;
        }

        private static byte[] HexToBytes(string hex)
        {
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return data;
        }
    }
}
