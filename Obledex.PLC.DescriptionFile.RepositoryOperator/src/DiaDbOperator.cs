/*
 * Maintains the DIA_W_Device rows held in DB.Database, where each row ties a row Id to optional
 * DDF, EDS, ESI and IODD device ids. Import methods either add a row with an Id from GetAutoId or
 * find a row by one id and write another id into it. DDF and EDS ids can therefore be linked in
 * either order: one import adds the row, and the other finds that row and fills in the second id.
 * Lookup methods translate between the row Id and one kind of device id, and report a miss as -1,
 * as 0, or as a false result with an out value. Rows are removed through DB.RemoveDia, and SaveDb
 * hands changes to DB.Save.
 */
using System.Collections.Generic;
using System.Linq;

using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Repository.TableWrite;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    internal sealed class DiaDbOperator
    {
        public DiaDbOperator(bool isReload = false)
        {
        }

        /// <summary>
        /// The list is read from DB.Database.DIA_W_Devices on every access rather than being kept
        /// in a field of this class.
        /// </summary>
        private static List<DIA_W_Device> _DIA_W_Device
        {
            get
            {
                return DB.Database.DIA_W_Devices;
            }
        }

        public void SaveDb()
        {
            DB.Save();
        }

        public void ReloadDb()
        {
            DB.ReloadDb();
        }

        /// <summary>
        /// A row is added only when no row already carries this DDF id, so repeated imports of one
        /// id leave a single row. The id is stored as int, and the result is always true.
        /// </summary>
        public bool ImportDdfDeviceId(long ddfId)
        {
            var device = _DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == ddfId);
            if (device == null)
            {
                var autoId = _DIA_W_Device.GetAutoId();
                DIA_W_Device d = new DIA_W_Device() { Id = autoId, DdfDeviceId = (int)ddfId };
                _DIA_W_Device.Add(d);
            }

            return true;
        }

        /// <summary>
        /// Finds the row that carries this EDS id, for example one added by ImportEdsDeviceIdFirst,
        /// and writes the DDF id into it so both ids share one row Id.
        /// </summary>
        public bool ImportDdfDeviceIdAfterEdsDeviceId(long edsId, long ddfId)
        {
            var device = _DIA_W_Device.FirstOrDefault(x => x.EdsDeviceId == edsId);
            device.DdfDeviceId = (int)ddfId;

            return true;
        }

        /// <summary>
        /// This is the other order: it finds the row that carries this DDF id and records the EDS
        /// id on it.
        /// </summary>
        public bool ImportEdsDeviceId(long ddfDeviceId, long edsDeviceId)
        {
            var device = _DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == ddfDeviceId);
            device.EdsDeviceId = (int?)edsDeviceId;
            return true;
        }
        /// <summary>
        /// Always adds a new row holding only the EDS id, without first searching for a row that
        /// already has it.
        /// </summary>
        public bool ImportEdsDeviceIdFirst(long deviceId)
        {
            var autoId = _DIA_W_Device.GetAutoId();
            DIA_W_Device d = new DIA_W_Device() { Id = autoId, EdsDeviceId = (int)deviceId };
            _DIA_W_Device.Add(d);
            return true;
        }

        /// <summary>
        /// Removes the row for the IODD id, if there is one.
        /// </summary>
        public void RemoveIoddRow(long ioddDeivceId)
        {
            // Only the first row matching the IODD id is removed.
            var device = _DIA_W_Device.FirstOrDefault(x => x.IoddDeviceId == ioddDeivceId);
            if (device != null)
            {
                _DIA_W_Device.Remove(device);
            }
        }


        /// <summary>
        /// Works like ImportDdfDeviceId for IODD ids: a row is added only when none holds this id.
        /// </summary>
        public bool ImportIoddDeviceId(long ioddId)
        {

            var device = _DIA_W_Device.FirstOrDefault(x => x.IoddDeviceId == ioddId);
            if (device == null)
            {
                var autoId = _DIA_W_Device.GetAutoId();
                DIA_W_Device d = new DIA_W_Device() { Id = autoId, IoddDeviceId = (int)ioddId };
                _DIA_W_Device.Add(d);
            }


            return true;
        }

        public void Refresh()
        {
            // A row whose DDF, EDS, ESI and IODD ids are all null links nothing, and its Id is
            // passed to DB.RemoveDia.
            var all = _DIA_W_Device.Where(x => x.DdfDeviceId == null && x.EdsDeviceId == null && x.EsiDeviceId == null && x.IoddDeviceId == null);
            foreach (var x in all)
            {
                DB.RemoveDia(x.Id);
            }
        }

        public void ClearAll()
        {
            // The Ids are materialized with ToList before the loop, so the loop does not rely on
            // _DIA_W_Device staying unchanged while each Id goes to DB.RemoveDia.
            var all = _DIA_W_Device.Select(x => x.Id).ToList();
            foreach (var x in all)
            {
                DB.RemoveDia(x);
            }
        }


        /// <summary>
        /// Collects the non-null ids of the chosen kind in row order. For rows with Eds 5, Eds null
        /// and Eds 9, the code ElectronicData gives [5, 9]. Any code without a case gives an empty
        /// list.
        /// </summary>
        public List<long> GetDeviceIdListByFileType(FileTypeCode fileTypeCode)
        {
            List<long> returnValues = new List<long>();
            switch (fileTypeCode)
            {
                case FileTypeCode.ElectronicData:
                    foreach (var x in _DIA_W_Device)
                    {
                        if (x.EdsDeviceId != null)
                        {
                            returnValues.Add(x.EdsDeviceId.Value);
                        }
                    }
                    break;
                case FileTypeCode.DeviceDescriptionFile:
                    foreach (var x in _DIA_W_Device)
                    {
                        if (x.DdfDeviceId != null)
                        {
                            returnValues.Add(x.DdfDeviceId.Value);
                        }
                    }
                    break;
                case FileTypeCode.IODeviceDescription:
                    foreach (var x in _DIA_W_Device)
                    {
                        if (x.IoddDeviceId != null)
                        {
                            returnValues.Add(x.IoddDeviceId.Value);
                        }
                    }
                    break;

            }
            return returnValues;

        }


        #region DiaDeviceId基本查詢

        /// <summary>
        /// Returns 0 when no row has this DDF id, while GetDiaDeviceId(long) returns -1 for the
        /// same miss, so callers must test for the value of the method they call.
        /// </summary>
        public long GetDiaDeivceId(long ddfDeviceId)
        {
            long returnValue = 0;
            var device = _DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == ddfDeviceId);
            if (device == null)
            {
                return returnValue;
            }
            returnValue = device.Id;
            return returnValue;
        }

        /// <summary>
        /// Lists every row Id, including rows that link no device id.
        /// </summary>
        public List<long> GetDiaDeviceId()
        {
            List<long> returnValues = new List<long>();

            foreach (var x in _DIA_W_Device)
            {
                returnValues.Add(x.Id);
            }
            return returnValues;
        }
        #endregion


        /// <summary>
        /// Returns false and leaves the out value at -1 both when no row has this Id and when the
        /// row has no DDF id.
        /// </summary>
        public bool GetDdfDeviceId(long diaDeviceId, out long ddfDeviceId)
        {
            ddfDeviceId = -1;
            var device = _DIA_W_Device.FirstOrDefault(x => x.Id == diaDeviceId);
            if (device == null)
            {
                return false;
            }
            if (device.DdfDeviceId == null)
            {
                return false;
            }
            ddfDeviceId = device.DdfDeviceId.Value;
            return true;
        }
        public bool GetEdsDeviceId(long deviceId, out long edsDeviceId)
        {
            edsDeviceId = -1;
            // Matches only a row with this Id that also has an EDS id, so a missing row and a row
            // without an EDS id both give false with -1.
            var device = _DIA_W_Device.FirstOrDefault(x => x.Id == deviceId && x.EdsDeviceId != null);
            if (device == null)
            {
                return false;
            }
            int? temp = device.EdsDeviceId;
            if(temp == null)
            {
                return false;
            }
            edsDeviceId = temp.Value;
            return true;
        }
        public bool GetIoddDeviceId(long diaDeviceId, out long ioddDeviceId)
        {
            ioddDeviceId = -1;
            // Matches only a row with this Id that has an IODD id, so any miss gives false with
            // the out value -1.
            var device = _DIA_W_Device.FirstOrDefault(x => x.Id == diaDeviceId && x.IoddDeviceId != null);
            if (device == null)
            {
                return false;
            }
            var temp = device.IoddDeviceId;
            if(temp == null)
            {
                return false;
            }
            ioddDeviceId = temp.Value;
            return true;
        }

        /// <summary>
        /// Same lookup as GetDiaDeivceId, but it returns -1 rather than 0 when no row matches.
        /// </summary>
        public long GetDiaDeviceId(long ddfDeviceId)
        {
            long returnValue = -1;
            var device = _DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == ddfDeviceId);
            if (device == null)
            {
                return returnValue;
            }
            returnValue = device.Id;
            return returnValue;
        }

        /// <summary>
        /// Returns the DDF ids of all rows that have one, in row order.
        /// </summary>
        public List<long> GetDdfDeviceIdList()
        {
            long ddfId = 0;
            List<long> returnValues = new List<long>();
            var all = _DIA_W_Device.Where(x=>x.DdfDeviceId != null).ToList();
            foreach (var x in all)
            {
                if (x.DdfDeviceId != null)
                {
                    ddfId = x.DdfDeviceId.Value;
                    returnValues.Add(ddfId);
                }
            }
            return returnValues;
        }
        /// <summary>
        /// Returns row Ids, not IODD ids, for the rows that carry an IODD id.
        /// </summary>
        public List<long> GetDiaDeviceIdListHaveIodd()
        {
            List<long> returnValues = new List<long>();

            var all = _DIA_W_Device.Where(x => x.IoddDeviceId != null).ToList();
            foreach (var x in all)
            {
                returnValues.Add(x.Id);
            }

            return returnValues;
        }


        /// <summary>
        /// Returns the EDS ids of all rows that have one, in row order.
        /// </summary>
        public List<long> GetEdsDeviceIdList()
        {
            long edsId = 0;
            List<long> returnValues = new List<long>();

            var all = _DIA_W_Device.Where(x => x.EdsDeviceId != null).ToList();
            foreach (var x in all)
            {
                if (x.EdsDeviceId != null)
                {
                    edsId = x.EdsDeviceId.Value;
                    returnValues.Add(edsId);

                }
            }
            return returnValues;
        }

        public bool IsDataUpdateRequired()
        {
            // Inverts the result of DB.CheckVersionCorrect, so a false from that check means an
            // update is required.
            return !DB.CheckVersionCorrect();
        }

        /// <summary>
        /// Returns the row Id of the first row whose id of the given kind matches deviceId. A code
        /// without a case returns -1.
        /// </summary>
        public int GetDiaDeviceIdByDeviceId(FileTypeCode fileTypeCode, long deviceId)
        {
            switch (fileTypeCode)
            {
                case FileTypeCode.DeviceDescriptionFile:
                    return _DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == deviceId).Id;
                case FileTypeCode.ElectronicData:
                    return _DIA_W_Device.FirstOrDefault(x => x.EdsDeviceId == deviceId).Id;
                case FileTypeCode.IODeviceDescription:
                    return _DIA_W_Device.FirstOrDefault(x => x.IoddDeviceId == deviceId).Id;
                default:
                    return -1;
            }
        }
    }
}
