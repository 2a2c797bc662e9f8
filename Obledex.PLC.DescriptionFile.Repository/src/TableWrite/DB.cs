/*
 * Keeps one in-memory DbStructure for the writable tables. It loads the structure lazily from the
 * JSON file at ProjectInfo.DATABASE_PATH and writes it back on Save. Loading checks the stored
 * DB_FILE_VERSION first; a missing file, a version mismatch or a failed deserialize each give an
 * empty structure stamped with the current version. The Remove and ClearAll methods edit the
 * shared lists in memory only, so their changes reach disk only when Save runs. Each of them
 * detaches the matching DIA_W_Devices links and then calls ClearDia, which drops DIA rows left
 * with no link at all.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Project;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Text;

namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public static class DB
    {
        #region Private Data Region...

        /// <summary>
        /// Null until Database is first read; ReloadDb replaces it as a whole.
        /// </summary>
        private static DbStructure _db = null;

        #endregion

        #region Public Property Region...

        /// <summary>
        /// Loads on first access; after that, every caller shares and mutates this one instance
        /// until ReloadDb swaps it out.
        /// </summary>
        public static DbStructure Database
        {
            get
            {
                if (_db == null)
                {
                    _db = LoadDb();
                }

                return _db;
            }
        }

        #endregion

        #region Public Method Region...

        /// <summary>
        /// Unsaved in-memory edits are lost, and any reference still held to the old structure or
        /// its lists points at the discarded copy.
        /// </summary>
        public static void ReloadDb()
        {
            _db = LoadDb();
        }

        public static void Save()
        {
            // Going through Database means that calling Save before anything was loaded first
            // loads the file and then writes that content back.
            string dbJson = Database.SerializeObject();

            ProjectInfo.DATABASE_PATH.WriteTextWheneverDirectoryExistsOrNot(dbJson);
        }

        /// <summary>
        /// Returns true only when the file exists and its DB_FILE_VERSION string equals
        /// ProjectInfo.DATABASE_VERSION exactly.
        /// </summary>
        public static bool CheckVersionCorrect()
        {
            if (!File.Exists(ProjectInfo.DATABASE_PATH))
            {
                return false;
            }

            // Read as dynamic so the version field can be inspected without binding the whole file
            // to DbStructure; this parse sits outside the try, so only the lookup and comparison
            // below are covered by the catch.
            var dbObj = File.ReadAllText(ProjectInfo.DATABASE_PATH, Encoding.UTF8).DeserializeObjectByLoose<dynamic>();

            try
            {
                // If the version is missing or not a string, the lookup, the cast or Equals
                // throws, and the catch turns that into false.
                if (!((string)dbObj.DB_FILE_VERSION).Equals(ProjectInfo.DATABASE_VERSION))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Falls back to a fresh structure stamped with the current version when the file is
        /// absent, its version differs, or deserializing throws.
        /// </summary>
        public static DbStructure LoadDb()
        {
            var db = new DbStructure
            {
                DB_FILE_VERSION = ProjectInfo.DATABASE_VERSION
            };

            if (!File.Exists(ProjectInfo.DATABASE_PATH))
            {
                return db;
            }

            // A mismatched file is ignored rather than deleted; it stays on disk until the next
            // Save overwrites it with the empty structure.
            if (!CheckVersionCorrect())
            {
                return db;
            }

            try
            {
                db = File.ReadAllText(ProjectInfo.DATABASE_PATH, Encoding.UTF8).DeserializeObject<DbStructure>();

                return db;
            }
            catch
            {
                return db;
            }
        }

        /// <summary>
        /// Cascades by hand from the device to its versions, then each version's products and user
        /// defines, then each user define's EDS links and machine codes. After that it removes the
        /// device's completes, its versions and the device row itself. Versions are removed only
        /// after the loop, because the loop enumerates DDF_W_Versions. Example: device 5 with
        /// versions 10 and 11 loses every product and user define with VersionId 10 or 11, plus
        /// their children, before those two versions go.
        /// </summary>
        public static void RemoveDdf(int deviceId)
        {
            foreach (var version in Database.DDF_W_Versions.Where(x => x.DeviceId == deviceId))
            {
                Database.DDF_W_Products.RemoveAll(x => x.VersionId == version.Id);

                // The children of each user define are removed while the user define rows can
                // still be found; DDF_W_UserDefines is pruned only after this inner loop ends.
                foreach (var userDefine in Database.DDF_W_UserDefines.Where(x => x.VersionId == version.Id))
                {
                    Database.DDF_W_UserDefine_ExternalLink_EDSs.RemoveAll(x => x.UserDefineId == userDefine.Id);

                    Database.DDF_W_UserDefine_MachineCodes.RemoveAll(x => x.UserDefineId == userDefine.Id);
                }

                Database.DDF_W_UserDefines.RemoveAll(x => x.VersionId == version.Id);
            }

            Database.DDF_W_Completes.RemoveAll(x => x.DeviceId == deviceId);
            Database.DDF_W_Versions.RemoveAll(x => x.DeviceId == deviceId);
            Database.DDF_W_Devices.RemoveAll(x => x.Id == deviceId);

            // Only the first DIA row linked to this device is touched, and only its link is
            // cleared; ClearDia then deletes the row if no other link remains.
            var diaDevice = Database.DIA_W_Devices.FirstOrDefault(x => x.DdfDeviceId == deviceId);

            if (diaDevice != null)
            {
                diaDevice.DdfDeviceId = null;
            }

            ClearDia();
        }

        /// <summary>
        /// deviceId must match an existing DIA row, because FirstOrDefault gives null otherwise and
        /// the property access below throws. Each Remove call clears its own link, so ClearDia can
        /// delete the row once every link it follows is gone; the EsiDeviceId link is not followed,
        /// so a row that holds one survives.
        /// </summary>
        public static void RemoveDia(int deviceId)
        {
            var diaDevice = Database.DIA_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (diaDevice.DdfDeviceId != null)
            {
                RemoveDdf((int)diaDevice.DdfDeviceId);
            }

            // The local diaDevice reference stays readable even if ClearDia inside RemoveDdf has
            // already taken the row out of the list.
            if (diaDevice.EdsDeviceId != null)
            {
                RemoveEds((int)diaDevice.EdsDeviceId);
            }

            if (diaDevice.IoddDeviceId != null)
            {
                RemoveIodd((int)diaDevice.IoddDeviceId);
            }

            ClearDia();
        }

        public static void RemoveEds(int deviceId)
        {
            // EDS imports are matched on EdsId and completes on DeviceId, both against the same
            // device Id.
            Database.EDS_W_Completes.RemoveAll(x => x.DeviceId == deviceId);
            Database.EDS_W_Imports.RemoveAll(x => x.EdsId == deviceId);
            Database.EDS_W_Devices.RemoveAll(x => x.Id == deviceId);

            var diaDevice = Database.DIA_W_Devices.FirstOrDefault(x => x.EdsDeviceId == deviceId);

            if (diaDevice != null)
            {
                diaDevice.EdsDeviceId = null;
            }

            ClearDia();
        }

        public static void RemoveIodd(int deviceId)
        {
            // Products and completes are matched on their DeviceId field, the device row on Id.
            Database.IODD_W_Completes.RemoveAll(x => x.DeviceId == deviceId);
            Database.IODD_W_Products.RemoveAll(x => x.DeviceId == deviceId);
            Database.IODD_W_Devices.RemoveAll(x => x.Id == deviceId);

            var diaDevice = Database.DIA_W_Devices.FirstOrDefault(x => x.IoddDeviceId == deviceId);

            if (diaDevice != null)
            {
                diaDevice.IoddDeviceId = null;
            }

            ClearDia();
        }

        /// <summary>
        /// Empties every DDF list and nulls the DDF link on all DIA rows, so ClearDia drops any row
        /// whose only remaining link was DDF.
        /// </summary>
        public static void ClearAllDdf()
        {
            Database.DDF_W_Completes.Clear();
            Database.DDF_W_Devices.Clear();
            Database.DDF_W_Products.Clear();
            Database.DDF_W_UserDefines.Clear();
            Database.DDF_W_UserDefine_ExternalLink_EDSs.Clear();
            Database.DDF_W_UserDefine_MachineCodes.Clear();
            Database.DDF_W_Versions.Clear();

            foreach (var device in Database.DIA_W_Devices)
            {
                device.DdfDeviceId = null;
            }

            ClearDia();
        }

        /// <summary>
        /// Same pattern as ClearAllDdf, for the three EDS lists.
        /// </summary>
        public static void ClearAllEds()
        {
            Database.EDS_W_Completes.Clear();
            Database.EDS_W_Devices.Clear();
            Database.EDS_W_Imports.Clear();

            foreach (var device in Database.DIA_W_Devices)
            {
                device.EdsDeviceId = null;
            }

            ClearDia();
        }

        /// <summary>
        /// Same pattern as ClearAllDdf, for the three IODD lists.
        /// </summary>
        public static void ClearAllIodd()
        {
            Database.IODD_W_Completes.Clear();
            Database.IODD_W_Devices.Clear();
            Database.IODD_W_Products.Clear();

            foreach (var device in Database.DIA_W_Devices)
            {
                device.IoddDeviceId = null;
            }

            ClearDia();
        }

        #endregion

        #region Private Method Region...

        /// <summary>
        /// A DIA row survives while any one of its four links is set; none of the methods here
        /// clears EsiDeviceId, so a row that has one is kept.
        /// </summary>
        private static void ClearDia()
        {
            Database.DIA_W_Devices.RemoveAll(x =>
                                                x.DdfDeviceId == null &&
                                                x.EdsDeviceId == null &&
                                                x.IoddDeviceId == null &&
                                                x.EsiDeviceId == null);
        }

        #endregion
    }
}
