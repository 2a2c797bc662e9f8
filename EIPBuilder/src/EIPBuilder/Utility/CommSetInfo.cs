/*
 * Holds the selected communication manager driver, station number and IP in static fields, and
 * looks drivers up in EIPConfig.ini. Every lookup reads the file again through ReadDriver, and the
 * name searches scan ids 0 to 255. SetDriverName derives the stored id and type from a name, while
 * the station number and IP are set and read as given; CommRtuApi, for example, puts GetStationNo
 * into each request it builds.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace EIPBuilder.Utility
{
    /// <summary>
    /// 通訊設定: 通訊管理員 (COMMGR) 的驅動程式, 站號與IP.
    /// 驅動程式清單在程式資料夾的 EIPConfig.ini [COMMGR_DRIVER] 中, 一行一個: 編號=名稱,種類,IP1;IP2...
    /// (種類: ETHERNET_PORT, USB_PORT, COM_PORT). 通訊管理員的埠號是 [COMMGR] PORT, 預設 8895.
    /// </summary>
    public static class CommSetInfo
    {
        public enum DriverType
        {
            ETHERNET_PORT,
            USB_PORT,
            COM_PORT
        }

        /// <summary>
        /// -1 means no driver has been found under the name set.
        /// </summary>
        private static int _driverId = -1;
        private static string _driverName = "";
        private static DriverType _driverType = DriverType.ETHERNET_PORT;
        private static int _stationNo = 0;
        private static string _ipAddress = "0.0.0.0";

        private static Delta.IO.Ini GetConfigIni()
        {
            return new Delta.IO.Ini(ProjectInfo.GetEipExePath() + "\\EIPConfig.ini");
        }

        /// <summary>
        /// 讀出驅動程式 id 的那一行: 名稱, 種類, IP 清單. 沒有這個 id 時回傳 null.
        /// </summary>
        private static string[] ReadDriver(int driverId)
        {
            string value = GetConfigIni().ReadIni("COMMGR_DRIVER", driverId.ToString(), 500);
            if (string.IsNullOrEmpty(value))
                return null;
            string[] items = value.Split(',');
            // Missing fields become empty. A line "USB1,USB_PORT" gives name USB1, type USB_PORT
            // and no IPs. Because the IPs are separated by ';', splitting on ',' keeps them in one
            // field.
            string[] result = new string[3] { items[0].Trim(), "", "" };
            if (items.Length > 1) result[1] = items[1].Trim();
            if (items.Length > 2) result[2] = items[2].Trim();
            return result;
        }

        public static int GetCommgrPort()
        {
            return GetConfigIni().ReadInteger("COMMGR", "PORT", 8895);
        }

        /// <summary>
        /// 通訊管理員是否在執行 (能否連上它的埠)
        /// </summary>
        public static bool CheckCommgrStatus(out string err)
        {
            err = "";
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // A completed connection to the port on the local machine counts as running,
                    // and any exception counts as not running, with a localized message in err.
                    client.Connect("127.0.0.1", GetCommgrPort());
                }
                return true;
            }
            catch (Exception)
            {
                err = Resource.Resx.MultiLanguage.GetString("Main", "LAUNCH_COMMGR");
                return false;
            }
        }

        public static void GetDriverNameList(ref List<string> drivers)
        {
            drivers.Clear();
            // Ids without a line are skipped, so the list follows id order with gaps closed up.
            for (int id = 0; id < 256; id++)
            {
                string[] driver = ReadDriver(id);
                if (driver != null)
                    drivers.Add(driver[0]);
            }
        }

        /// <summary>
        /// 由名稱找驅動程式 id, 找不到時 driverId 不變且回傳 false
        /// </summary>
        public static bool GetDriverId(string driverName, ref int driverId)
        {
            for (int id = 0; id < 256; id++)
            {
                string[] driver = ReadDriver(id);
                // The comparison is exact and case-sensitive, and with duplicate names the lowest
                // id wins.
                if (driver != null && driver[0] == driverName)
                {
                    driverId = id;
                    return true;
                }
            }
            return false;
        }

        public static int GetDriverId()
        {
            return _driverId;
        }

        public static bool GetDriverType(int driverId, out DriverType driverType)
        {
            driverType = DriverType.ETHERNET_PORT;
            string[] driver = ReadDriver(driverId);
            if (driver == null)
                return false;
            // The parse ignores case. An unknown type returns false and leaves driverType at
            // Enum.TryParse's default, ETHERNET_PORT, while a numeric text such as "1" parses as
            // USB_PORT.
            return Enum.TryParse(driver[1], true, out driverType);
        }

        public static DriverType GetDriverType()
        {
            return _driverType;
        }

        public static void SetDriverType(DriverType driverType)
        {
            _driverType = driverType;
        }

        public static string GetDriverName()
        {
            return _driverName;
        }

        /// <summary>
        /// 設定驅動程式名稱, 同時設定它的 id 與種類
        /// </summary>
        public static void SetDriverName(string driverName)
        {
            _driverName = driverName;
            // For a name that is not found, the id stays -1, and the type becomes ETHERNET_PORT
            // unless a line with key -1 exists.
            int driverId = -1;
            GetDriverId(driverName, ref driverId);
            _driverId = driverId;
            GetDriverType(driverId, out _driverType);
        }

        public static void GetIpList(int driverId, ref List<string> ipList)
        {
            ipList.Clear();
            string[] driver = ReadDriver(driverId);
            if (driver == null)
                return;
            foreach (string ip in driver[2].Split(';'))
            {
                if (ip.Trim() != "")
                    ipList.Add(ip.Trim());
            }
        }

        public static int GetStationNo()
        {
            return _stationNo;
        }

        public static void SetStationNo(int stationNo)
        {
            _stationNo = stationNo;
        }

        public static string GetIpAddress()
        {
            return _ipAddress;
        }

        public static uint GetUIntIpAddress()
        {
            return DataHandling.IpStrToUint(_ipAddress);
        }

        public static void SetIpAddress(string ip)
        {
            _ipAddress = ip;
        }
    }
}
