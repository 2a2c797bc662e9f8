/*
 * Imports EDS device description files into the import, device and completion lists held by
 * DB.Database, and reads device data, lists and icons back from those lists. An import builds a
 * device row from the parser's five identifying codes and adds one import row for each key and
 * value of each section. It then adds a pending completion row, removes an older device with the
 * same codes, stores the new device row and marks the completion row done. Most readers first
 * require that completion mark, then look up import rows by device id, section and keyword and
 * trim quotes and semicolons from the value. GetEdsList turns positional entry values into JSON
 * using the read-only EDS schema tables, deserializes them into typed objects, and then links
 * parameters into groups, assemblies and connection paths. Icons come from image files beside the
 * EDS file, from a vendor icon folder, or from base64 IconContents text.
 */
using AutoMapper;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Parser;
using Obledex.PLC.DescriptionFile.Repository;
using Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS;
using Obledex.PLC.DescriptionFile.Repository.TableWrite;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    /// <summary>
    /// Keeps no instance state. Every member reads and writes the lists behind DB.Database, so all
    /// instances see and change the same rows.
    /// </summary>
    internal sealed class EdsDbOperator
    {
        /// <summary>
        /// isReload is not read, and construction has no effect.
        /// </summary>
        public EdsDbOperator(bool isReload = false)
        {
            ;
        }

        /// <summary>
        /// Import rows hold one key and value of one section of an EDS file, tied to their device
        /// by EdsId. Rows added or removed through this property are the ones the readers below
        /// query.
        /// </summary>
        private static List<EDS_W_Import> _EDS_W_Import 
        { 
            get
            {
                return DB.Database.EDS_W_Imports;
            }
        }

        /// <summary>
        /// Device rows, one per stored device, hold the five identifying codes as decimal strings
        /// plus the Lock flag.
        /// </summary>
        private static List<EDS_W_Device> _EDS_W_Device
        {
            get 
            {
                return DB.Database.EDS_W_Devices;
            }
        }

        /// <summary>
        /// Completion rows link a DeviceId to IsComplete: 0 while an import is pending and 1 after
        /// SetComplete. CheckImportComplete reads these rows.
        /// </summary>
        private static List<EDS_W_Complete> _EDS_W_Complete
        {
            get
            {
                return DB.Database.EDS_W_Completes;
            }
        }

        /// <summary>
        /// Runs the same three table steps as the import below but never adds the device row to the
        /// device table or marks it complete. The import and completion rows it adds are removed
        /// again before it returns.
        /// </summary>
        public bool CheckImport(string edsPath, string fileName, bool isDeveloper)
        {
            var iconname = string.Empty;

            EDS_W_Device edsDeviceRow = new EDS_W_Device();
            // Only builds the row in memory. Its id tags the temporary import and completion rows
            // so they can be removed again by that id.
            if (!ImportTable_EDS_W_Device(edsPath, fileName, iconname, isDeveloper, out edsDeviceRow))
                return false;
            var checkId = edsDeviceRow.Id;
            // && stops at the first failing step, so a failed import step adds no completion row.
            var checkResult = ImportTable_EDS_W_Import(edsPath, ref edsDeviceRow)
                && ImportTable_EDS_W_Complete(edsPath, ref edsDeviceRow);
            // Cleanup runs whether or not the steps succeeded, so rows from a partly read file are
            // removed too.
            _EDS_W_Import.RemoveAll(x => x.EdsId == checkId);
            _EDS_W_Complete.RemoveAll(x => x.DeviceId == checkId);
            return checkResult;
        }

        /// <summary>
        /// 匯入EDS文件
        /// </summary>
        /// <param name="filePath">文件路徑</param>
        /// <returns></returns>
        public MyResult<long> Import(string filePath, bool isDeveloper)
        {
            if (!File.Exists(filePath))
                return new MyResult<long>() { Result = false, ErrorMessage = "Cannot find file. Path from : " + filePath };

            // Resolves to the overload under Deprecated, which sets the row to null, writes
            // nothing and reports success. The method therefore returns true for any file that
            // exists and leaves the lists unchanged.
            var result = ImportTable_EDS_W_Device(filePath, out EDS_W_Device edsDeviceRow);

            if (!result.Result)
            {
                return new MyResult<long>() { Result = false, ErrorMessage = result.ErrorMessage };
            }

            return new MyResult<long>() { Result = true };
        }

        public (bool Result, long DeviceId) Import(string edsPath, string fileName, string iconName, bool isDeveloper, out EdsDevice edsDevice)
        {
            // On every failure edsDevice is null and DeviceId is -1. On success edsDevice is a
            // new, empty EdsDevice.
            edsDevice = null;

            EDS_W_Device edsDeviceRow = new EDS_W_Device();
            // Any existing device with the same vendor, type, code and revisions is removed below,
            // once the new rows are written, so importing the same file twice replaces it and
            // never adds a duplicate.
            if (!ImportTable_EDS_W_Device(edsPath, fileName, iconName, isDeveloper, out edsDeviceRow))
                return (false, -1);
            // When this step fails, rows of earlier sections may already be in the import list, so
            // they are removed by the new id. The device row itself was never stored.
            if (!ImportTable_EDS_W_Import(edsPath, ref edsDeviceRow))
            {
                _EDS_W_Import.RemoveAll(x => x.EdsId == edsDeviceRow.Id);
                return (false, -1);
            }
            if (!ImportTable_EDS_W_Complete(edsPath, ref edsDeviceRow))
                return (false, -1);

            // The stored codes are parsed back to long so that RemoveRow can rebuild the same
            // decimal strings, e.g. "1" stays "1". RemoveRow removes only the first match, which
            // is the older device because the new row has not been added yet.
            RemoveRow(long.Parse(edsDeviceRow.VendCode), long.Parse(edsDeviceRow.ProdType), long.Parse(edsDeviceRow.ProdCode), long.Parse(edsDeviceRow.MajRev), long.Parse(edsDeviceRow.MinRev));
            // Added only after the removal, so RemoveRow cannot match and delete the new row.
            _EDS_W_Device.Add(edsDeviceRow);

            // Marks the pending completion row added above as done. Until then every reader
            // guarded by CheckImportComplete throws ArgumentException for this id.
            SetComplete(ref edsDeviceRow);

            edsDevice = new EdsDevice();

            return (true, edsDeviceRow.Id);
        }

        public bool SetComplete(ref EDS_W_Device edsDeviceRow)
        {
            // The ref row is only read for its Id. The method returns false both when the device
            // has no completion row and when none of its rows is still pending.
            var deviceId = edsDeviceRow.Id;
            //檢查EDS_W_Complete表格是否有相關的行數
            if (!DB.Database.EDS_W_Completes.Any(
                (x) =>
                {
                    return x.DeviceId == deviceId;
                }))
                return false;

            //尋找到EDS_W_Complete of DeviceId

            var edsCompleteRow = DB.Database.EDS_W_Completes.FirstOrDefault(
                (x) =>
                {
                    return x.IsComplete == 0
                    && x.DeviceId == deviceId;
                });
            if (edsCompleteRow is null)
                return false;

            // Only the first pending row is changed. Any other rows for the same device keep their
            // values.
            edsCompleteRow.IsComplete = 1;

            return true;
        }

        /// <summary>
        /// 取得EDS影像
        /// </summary>
        /// <param name="edsFilePath"></param>
        /// <returns></returns>
        public Image GetEdsImage(string edsFilePath)
        {
            // The Unknown resource is returned when no source yields an image. A missing EDS file
            // returns null instead.
            var edsImage = Common.Utility.Properties.Resources.Unknown;

            if (!File.Exists(edsFilePath))
                return null;

            // Sources are tried in order: a .png or .bmp beside the EDS file; then, for the vendor
            // tested by IsVendorForObledex, the ProdNetIcon folder; then the base64 icon embedded
            // in the file.
            if (GetImageFromEdsPath(edsFilePath, ref edsImage))
                return edsImage;

            if (IsVendorForObledex(edsFilePath))
            {
                //取得對應的資料夾
                if (GetImageFromAssignFolder(edsFilePath, ref edsImage))
                    return edsImage;
            }

            GetImageFromEdsFile(edsFilePath, ref edsImage);
            return edsImage;
        }

        public bool GetTypeName(string fileName, out string vendName, out string prodName, out string prodTypeStr)
        {
            vendName = string.Empty;
            prodName = string.Empty;
            prodTypeStr = string.Empty;
            // Reads the Device section straight from the file, not from the lists, so it works
            // before any import. Semicolons are removed anywhere and whitespace is trimmed, but
            // quotes stay: a raw value "Drive"; becomes "Drive" with its quotes.
            var dict = EdsParser.GetAllKeyValues(fileName, "Device");
            if (dict is null)
            {
                return false;
            }
            string readStr;

            readStr = dict["VendName"].Replace(";", string.Empty).Trim();
            if (readStr is null)
                return false;
            vendName = readStr;
            readStr = dict["ProdName"].Replace(";", string.Empty).Trim();
            if (readStr is null)
                return false;
            prodName = readStr;
            readStr = dict["ProdTypeStr"].Replace(";", string.Empty).Trim();
            if (readStr is null)
                return false;
            prodTypeStr = readStr;
            return true;
        }

        /// <summary>
        /// 重置DB表格
        /// </summary>
        public void ResetAll()
        {
            // Same as ClearAll, with its result dropped.
            ClearAll();
        }

        /// <summary>
        /// 移除Eds Devices DB子項目
        /// </summary>
        public bool RemoveRow(IEdsDevice EdsDevice)
        {
            // Forwards the five identifying codes to the overload below.
            return RemoveRow(EdsDevice.VendCode, EdsDevice.ProdType, EdsDevice.ProdCode, EdsDevice.MajRev, EdsDevice.MinRev);
        }


        public bool RemoveRow(long vendCodeValue, long prodTypeValue, long prodCodeValue, long majRevValue, long minRevValue)
        {
            // Codes are stored as decimal strings, so each long is formatted with ToString for the
            // match: 1 matches "1" but not "01". Only the first matching row is removed.
            var edsRow = _EDS_W_Device.FirstOrDefault(
                x =>
                {
                    return x.VendCode == vendCodeValue.ToString()
                    && x.ProdType == prodTypeValue.ToString()
                    && x.ProdCode == prodCodeValue.ToString()
                    && x.MajRev == majRevValue.ToString()
                    && x.MinRev == minRevValue.ToString();
                }
                );
            if (edsRow is null)
                return false;

            // DB.RemoveEds receives only the id. A false return above means no device with those
            // five codes is stored.
            DB.RemoveEds(edsRow.Id);
            
            return true;
        }

        public bool ClearAll()
        {
            // The outcome of the DB call is not checked, so this always returns true.
            DB.ClearAllEds();
            return true;
        }

        public Image GetProductListIcon(long deviceId)
        {
            // Refuses any device whose first completion row is not marked done.
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            Image iconImage = null;
            // The icon embedded in the Device section of the stored rows is tried first.
            if (GetImageFromEdsDb(deviceId, ref iconImage))
                return iconImage;

            // Without a device row, iconImage is still null and is returned as null.
            if (!(_EDS_W_Device.FirstOrDefault(x => x.Id == deviceId) is EDS_W_Device row))
                return iconImage;


            var iconName = string.Empty;
            var dirPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS);

            var dir = new DirectoryInfo(dirPath);

            if (!dir.GetFiles().Any(x => x.Name.Equals(iconName)))
                iconImage = Common.Utility.Properties.Resources.Unknown;
            else
            {
                // The bytes are read in full and the image is copied into a new Bitmap, so neither
                // the file nor the stream is needed after the using block.
                using (var ms = new MemoryStream(File.ReadAllBytes(Path.Combine(dirPath, iconName))))
                {
                    iconImage = Image.FromStream(ms);
                    iconImage = new Bitmap(iconImage);
                }
            }

            return iconImage;
        }

        public string GetDeviceName(long deviceId)
        {
            var result = string.Empty;
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            // Only the first matching row is used. A missing entry gives an empty string, not an
            // exception.
            if (!(_EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Device" && x.Keyword == "ProdName") is EDS_W_Import line))
                return result;

            // Quotes and semicolons are trimmed from both ends only: "Drive X"; gives Drive X, and
            // any inside the text are kept.
            result = line.Value.Trim(new char[] { '\"', ';' });

            return result;
        }

        public string GetVendorName(long deviceId)
        {
            var result = string.Empty;
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            // Same lookup as GetDeviceName, using the VendName keyword.
            if (!(_EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Device" && x.Keyword == "VendName") is EDS_W_Import line))
                return result;


            result = line.Value.Trim(new char[] { '\"', ';' });

            return result;
        }

        public string GetDeviceSeries(long deviceId)
        {
            var result = string.Empty;
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            // Reads ProdTypeStr from the Device section. GetDeviceDescription reads the same
            // keyword from any section.
            if (!(_EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Device" && x.Keyword == "ProdTypeStr") is EDS_W_Import line))
                return result;

            result = line.Value.Trim(new char[] { '\"', ';' });

            return result;
        }

        public EdsDevice GetEdsDevice(long deviceId)
        {
            var result = new EdsDevice();
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            // int.Parse reads the decimal strings written at import, e.g. "257" gives 257.
            var row = _EDS_W_Device.FirstOrDefault(x => x.Id == deviceId);
            result.VendCode = int.Parse(row.VendCode);
            result.ProdType = int.Parse(row.ProdType);
            result.ProdCode = int.Parse(row.ProdCode);
            result.MinRev = int.Parse(row.MinRev);
            result.MajRev = int.Parse(row.MajRev);
            return result;
        }

        public string GetVersion(long deviceId)
        {
            var result = string.Empty;
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            var row = _EDS_W_Device.FirstOrDefault(x => x.Id == deviceId);
            // Joins the stored strings unchanged: MajRev "2" with MinRev "5" gives "2.5", and with
            // MinRev "10" gives "2.10".
            return row.MajRev + "." + row.MinRev;
        }

        public long GetDeviceId(string prodName)
        {
            var result = (long)-1;
            // Searches every value of every device, so a partial match counts: "Drive" also
            // matches a row holding "Drive X". The first such row in list order wins, and
            // completion is checked only after a match is found.
            var row = _EDS_W_Import.FirstOrDefault(x => x.Value.Contains(prodName));
            if (row is null)
                return result;
            if (!CheckImportComplete(row.EdsId))
                throw new ArgumentException();

            result = row.EdsId;
            return result;
        }

        public Image GetProductIcon(long deviceId)
        {
            // Does not check completion. Falls back to Unknown when the device row or its
            // IconContents row is missing.
            Image result = Common.Utility.Properties.Resources.Unknown;

            if (_EDS_W_Device.FirstOrDefault(x => x.Id == deviceId) is EDS_W_Device device)
            {
                // IconContents is looked up in any section, and only the first row is used.
                var imageValueList = _EDS_W_Import.Where(x => x.EdsId == deviceId && x.Keyword == "IconContents").ToList();
                if (!imageValueList.Any())
                    return result;

                var imageValue = imageValueList[0].Value;


                var base64Value = string.Empty;

                // Splitting on ';' and '"' and joining the pieces removes those characters, so
                // "iVBORw0"; becomes iVBORw0. Convert.FromBase64String skips any whitespace left
                // between quoted chunks.
                foreach (var item in imageValue.Split(new char[] { ';', '\"' }))
                {
                    base64Value += item;
                }

                byte[] imageBytes = Convert.FromBase64String(base64Value);

                using (var ms = new MemoryStream(imageBytes))
                using (var streamImage = Image.FromStream(ms))
                {
                    // Copying into a new Bitmap lets the stream and the decoded image be disposed
                    // while the copy stays usable.
                    result = new Bitmap(streamImage);
                }
            }
            return result;
        }

        public string GetDeviceDescription(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();
            var result = string.Empty;

            // No Section filter, so the first ProdTypeStr row of the device in any section is
            // used.
            if (!(_EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Keyword == "ProdTypeStr") is EDS_W_Import line))
                return result;

            result = line.Value.Trim(new char[] { '\"', ';' });

            return result;
        }

        public long GetEdsId(EdsDevice EdsDevice)
        {
            // -1 means a null argument or no device with all five codes. The codes compare as
            // decimal strings, as in RemoveRow.
            var EDS_ID = (long)-1;

            if (EdsDevice is null)
                return EDS_ID;

            var row = _EDS_W_Device.FirstOrDefault(x => 
            {
                if (x.ProdCode == EdsDevice.ProdCode.ToString()
                    && x.ProdType == EdsDevice.ProdType.ToString()
                    && x.MajRev == EdsDevice.MajRev.ToString()
                    && x.MinRev == EdsDevice.MinRev.ToString()
                    && x.VendCode == EdsDevice.VendCode.ToString())
                    return true;

                return false;
            });
            if (row is null)
                return -1;

            EDS_ID = row.Id;

            return EDS_ID;
        }

        public bool CheckFileIsAlreadyExists(EdsDevice EdsDevice)
        {
            // Same five-code match as GetEdsId, with no completion check. The argument is
            // dereferenced, so it must not be null.
            var row = _EDS_W_Device.FirstOrDefault(x =>
            {
                if (x.VendCode == EdsDevice.VendCode.ToString()
                    && x.ProdType == EdsDevice.ProdType.ToString()
                    && x.ProdCode == EdsDevice.ProdCode.ToString()
                    && x.MajRev == EdsDevice.MajRev.ToString()
                    && x.MinRev == EdsDevice.MinRev.ToString())
                {
                    return true;
                }

                return false;
            });

            if (row is null)
                return false;

            return true;
        }

        public bool GetInstallInformation(long deviceId, bool isDeveloper, out EdsDevice edsDevice, out string vendName, out string prodName, out string prodStrType, out Image image)
        {
            // Every output gets an empty default first, so each return leaves them defined.
            // edsDevice stays this new instance on every path.
            edsDevice = new EdsDevice();
            vendName = string.Empty;
            prodName = string.Empty;
            prodStrType = string.Empty;
            image = Common.Utility.Properties.Resources.Unknown;

            var row = _EDS_W_Device.FirstOrDefault(x => x.Id == deviceId);
            if (row is null)
                return false;

            // Rows imported with isDeveloper set carry Lock 1. For a non-developer caller such a
            // row returns true with only the defaults, so true here does not mean the names were
            // read.
            if (!isDeveloper && row.Lock == 1)
                return true;

            // These lookups ignore the section and need no completion mark. A missing keyword
            // returns false, keeping the names read so far.
            var item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Keyword == "VendName");
            if (item is null)
                return false;
            vendName = item.Value.Trim(new char[] { '\"', ';' });

            item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Keyword == "ProdName");
            if (item is null)
                return false;
            prodName = item.Value.Trim(new char[] { '\"', ';' });

            item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Keyword == "ProdTypeStr");
            if (item is null)
                return false;
            prodStrType = item.Value.Trim(new char[] { '\"', ';' });

            image = GetProductIcon(deviceId);


            return true;
        }

        public bool GetUniqueAttribute(long deviceId, out EdsDevice edsDevice)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            edsDevice = new EdsDevice();
            // Checked separately because CheckImportComplete looks only at the completion list,
            // not at the device list.
            var row = _EDS_W_Device.FirstOrDefault(x => x.Id == deviceId);
            if (row is null)
                return false;

            edsDevice = GetEdsDevice(deviceId);
            return true;
        }

        public List<ProductInfo> GetProductList(ProtocolType protocolType)
        {
            var result = new List<ProductInfo>();

            // Any other protocol gives an empty list.
            if (protocolType == ProtocolType.EtherNet_IP)
            {
                foreach (var device in _EDS_W_Device)
                {
                    // A device is listed only when its Class1 value in Device Classification
                    // contains EtherNetIP.
                    var installMark = _EDS_W_Import.FirstOrDefault(x => x.EdsId == device.Id && x.Section == "Device Classification" && x.Keyword == "Class1");
                    if (installMark != null && installMark.Value.Contains("EtherNetIP"))
                    {
                        var row = new ProductInfo();
                        var item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == device.Id && x.Section == "Device" && x.Keyword == "VendName");
                        // Semicolons are removed anywhere, then quotes are trimmed from the ends.
                        // A vendor name containing the text tested below is replaced by one fixed
                        // spelling with a trailing period.
                        row.VendorName = item.Value.Replace(";", string.Empty).Trim(new char[] { '\"' });
                        if (row.VendorName.Contains("Obledex electronics, inc"))
                            row.VendorName = "Obledex electronics, inc.";

                        item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == device.Id && x.Section == "Device" && x.Keyword == "ProdName");

                        row.ProductName = item.Value.Replace(";", string.Empty).Trim(new char[] { '\"' });

                        row.DeviceId = device.Id;
                        // The icon is loaded for each listed device without a completion check.
                        row.ProductIcon = GetProductIcon(device.Id);
                        result.Add(row);
                    }
                }
            }

            return result;
        }

        public CpuProductInfo GetNetworkViewProductInfo(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            var result = new CpuProductInfo();

            // A device with no MaxInst in Ethernet Link Class gives null, not an empty result.
            var specialJudgeTrigger = _EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Ethernet Link Class" && x.Keyword == "MaxInst");
            if (specialJudgeTrigger is null)
                return null;

            var vendName = string.Empty;
            var catlogNumber = string.Empty;
            var prodName = string.Empty;

            result.ProtocolTypeList = new List<ProtocolType>() { ProtocolType.EtherNet_IP };

            var item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Device" && x.Keyword == "VendName");
            vendName = item.Value.Trim(new char[] { '\"', ';' });
            // Uses an exact comparison after trimming, unlike the Contains test in GetProductList,
            // so only the name without the trailing period is rewritten.
            if (vendName.Equals("Obledex electronics, inc"))
                result.Vendor = "Obledex electronics, inc.";
            else
                result.Vendor = vendName;

            item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Device" && x.Keyword == "ProdTypeStr");
            var prodNameTitle = item.Value.Trim(new char[] { '\"', ';' });

            item = _EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Device" && x.Keyword == "ProdName");
            prodName = item.Value.Trim(new char[] { '\"', ';' });
            result.ProductName = prodName;

            return result;
        }

        public string GetEdsCatalog(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            return GetEdsField(deviceId, "Device", "Catalog");
        }

        public string GetEdsProductName(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            return GetEdsField(deviceId, "Device", "ProdName");
        }

        public uint GetEdsEthernetLinkClass(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();
            var result = GetEdsField(deviceId, "Ethernet Link Class", "MaxInst");

            // A missing or blank value gives 0. Other text goes to uint.Parse, which accepts
            // decimal text only and throws FormatException on text such as 0x02.
            if (string.IsNullOrWhiteSpace(result))
                return 0;

            return uint.Parse(result);
        }

        public string GetEdsRevision(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            return GetEdsField(deviceId, "File", "Revision");
        }

        public string GetEdsDlrClass(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            return GetEdsField(deviceId, "DLR Class", "Ring_Supervisor_Capable");
        }

        public uint? GetEdsTcpipInterfaceClass(long deviceId)
        {
            
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();
            var readResult = GetEdsField(deviceId, "TCP/IP Interface Class", "MaxInst");
            // A missing value gives null here, so callers can tell an absent entry from 0.
            if (string.IsNullOrWhiteSpace(readResult))
                return null;
            return uint.Parse(readResult);
        }

        public List<EdsClass> GetEdsClassList(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            var result = new List<EdsClass>();
            // Takes every key in Device Classification that contains Class, e.g. Class1 and
            // Class2.
            var importDict = GetImportDictionary(deviceId, "Device Classification", "Class");
            if (importDict is null)
                return result;
            if (!importDict.Any())
                return result;
            var number = -1;
            foreach (var pair in importDict)
            {
                // Offset 5 is the length of "Class", so Class2 gives 2. A key whose tail is not a
                // number throws.
                if (!GetIntN(pair.Key, 5, out number))
                    throw new Exception();

                var edsClass = new EdsClass()
                {
                    Number = number,
                };

                // The value is split on commas without any schema lookup, e.g. A, B; becomes
                // ["A","B"], and is then read as a List<string>.
                var jsonValue = SplitStringToJsonString(pair.Value);

                edsClass.ClassN = GetEdsField<List<string>>(jsonValue, false);
                result.Add(edsClass);
            }
            return result;
        }

        public List<EdsEnum> GetEdsEnumList(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();
            const string section = "Params";
            const string keyword = "Enum";
            // Enum keys share the Params section with Param keys. Enum3 does not contain Param and
            // Param3 does not contain Enum, so the two lists do not pick up each other's keys.
            var result = GetEdsList<EdsEnum>(deviceId, section, keyword);
            foreach (var item in result)
            {
                // A null EnumN is replaced with an empty list so callers can iterate it.
                if (item.EnumN is null)
                    item.EnumN = new List<IEdsEnumItem>();
            }
            return result;
        }

        public bool GetEdsList(long deviceId, out List<EdsParam> edsParamsList, out List<EdsGroup> edsGroupList, out List<EdsAssem> edsAssemList, out List<EdsConnect> edsConnectionList, out List<EdsProxiedConnect> edsProxiedConnectList, out List<EdsProxyConnect> edsProxyConnectList)
        {
            if (!CheckImportComplete(deviceId))
                throw new ArgumentException();

            edsAssemList = new List<EdsAssem>();
            edsParamsList = new List<EdsParam>();
            edsGroupList = new List<EdsGroup>();
            edsConnectionList = new List<EdsConnect>();
            edsProxiedConnectList = new List<EdsProxiedConnect>();
            edsProxyConnectList = new List<EdsProxyConnect>();

            if (deviceId < 0)
                return false;

            // Parameters are read first because the group, assembly and connection steps below
            // resolve Param references against this list.
            edsParamsList = GetEdsParamsList(deviceId);

            edsGroupList = GetEdsGroupList(deviceId);
            edsGroupList = SetGroupListParameterEntity(edsGroupList, edsParamsList);

            edsAssemList = GetEdsAssemList(deviceId);
            // Members are linked to parameters before SetAssem copies sub-assembly items, so the
            // copied items already carry their MemberEntity.
            edsAssemList = SetAssemListMemberEntity(edsAssemList, edsParamsList);
            edsAssemList = SetAssem(edsAssemList);

            edsConnectionList = GetEdsConnectList(deviceId);
            // Each connection kind gets the same two passes: Param tokens in Path are replaced,
            // then the two bit fields are decoded.
            edsConnectionList = SetConnectPath(edsConnectionList, edsParamsList);
            edsConnectionList = SetConnectStruct(edsConnectionList);

            edsProxiedConnectList = GetEdsProxiedConnectList(deviceId);
            edsProxiedConnectList = SetConnectPath(edsProxiedConnectList, edsParamsList);
            edsProxiedConnectList = SetConnectStruct(edsProxiedConnectList);

            edsProxyConnectList = GetEdsProxyConnectList(deviceId);
            edsProxyConnectList = SetConnectPath(edsProxyConnectList, edsParamsList);
            edsProxyConnectList = SetConnectStruct(edsProxyConnectList);

            return true;
        }

        public bool TestGetJson(int entryId, string multipleFieldValue, out string json)
        {
            // These three pass-throughs expose the private JSON, schema-type and value-conversion
            // helpers.
            return GetFieldJson(entryId, multipleFieldValue, out json);
        }

        public bool TestGetFieldType(string section, string keyeord, string filed, out string resultType)
        {
            return GetFieldType(section, keyeord, filed, out resultType);
        }

        public bool TestConvertToFieldValue(string edsDataType, string value, out object returnValue)
        {
            return ConvertToFieldValue(edsDataType, value, out returnValue);
        }

        #region Private function
        /// <summary>
        /// Builds, but does not store, the device row. An existing row with the same five
        /// identifying codes is kept here, and the new id is taken beside it so the two never
        /// collide.
        /// </summary>
        private bool ImportTable_EDS_W_Device(string edsPath, string fileName, string iconName, bool isDeveloper, out EDS_W_Device deviceRow)
        {
            deviceRow = null;
            // Returns false when the parser yields no identifying attributes.
            var uniqueAttribute = EdsParser.GetUniqueAttridute(edsPath);
            if (uniqueAttribute is null)
                return false;

            // The id is taken while any replaced row is still in the table; Import removes that
            // row once the new rows are all written.
            int edsId = _EDS_W_Device.GetAutoId();

            // Lock is 1 for a developer import. GetInstallInformation uses it to withhold names
            // from non-developer callers.
            deviceRow = new EDS_W_Device()
            {
                Id = edsId,
                VendCode = uniqueAttribute.VendCode.ToString(),
                ProdType = uniqueAttribute.ProdType.ToString(),
                ProdCode = uniqueAttribute.ProdCode.ToString(),
                MajRev = uniqueAttribute.MajRev.ToString(),
                MinRev = uniqueAttribute.MinRev.ToString(),
                Lock = (isDeveloper) ? 1 : 0
            };

            return true;
        }

        private bool ImportTable_EDS_W_Import(string edsPath, ref EDS_W_Device edsDeviceRow)
        {
            // Each section is read again from the file by name. The ref row is only read for its
            // Id, and no device row with that id is stored yet while these rows are added.
            var sections = EdsParser.GetAllSections(edsPath);

            foreach (var section in sections)
            {
                var dictionary = EdsParser.GetAllKeyValues(edsPath, section);
                // A section that cannot be read stops the import. Rows of earlier sections that
                // were already added stay in the table until the caller removes them.
                if (dictionary is null)
                    return false;
                foreach (var item in dictionary)
                {
                    var ID = _EDS_W_Import.GetAutoId();
                    var row = new EDS_W_Import()
                    {
                        Id = ID,
                        EdsId = edsDeviceRow.Id,
                        Section = section,
                        Keyword = item.Key,
                        Value = item.Value,
                    };
                    // Values are stored as the parser returns them. The readers trim quotes and
                    // semicolons when they read them.
                    _EDS_W_Import.Add(row);
                }
            }
            return true;
        }

        private bool ImportTable_EDS_W_Complete(string edsPath, ref EDS_W_Device edsDeviceRow)
        {
            // edsPath is not used. The pending row keeps the device unreadable until SetComplete,
            // and this step always returns true.
            var ID = _EDS_W_Complete.GetAutoId();

            var row = new EDS_W_Complete()
            {
                Id = ID,
                DeviceId = edsDeviceRow.Id,
                IsComplete = 0

            };
            _EDS_W_Complete.Add(row);

            return true;
        }

        private bool GetImageFromEdsPath(string filePath, ref Image edsImage)
        {
            // Looks for a picture with the EDS file's base name in the same folder: dir/Dev.eds
            // gives Dev.png, or else Dev.bmp. Names compare case-sensitively, and .png wins when
            // both exist.
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            filePath = Path.GetDirectoryName(filePath);

            var dirInfo = new DirectoryInfo(filePath);
            var fileList = dirInfo.GetFiles().ToList();
            if (!fileList.Any())
                return false;
            var png = fileList.FirstOrDefault(x => x.Name == fileName + ".png");
            var bmp = fileList.FirstOrDefault(x => x.Name == fileName + ".bmp");
            if (!(png is null))
            {
                // Reading the bytes first and copying into a new Bitmap means the image file is
                // not held open afterwards.
                using (var ms = new MemoryStream(File.ReadAllBytes(Path.Combine(filePath, png.ToString()))))
                using (var streamImage = Image.FromStream(ms))
                {
                    edsImage = new Bitmap(streamImage);
                }
            }
            else if (!(bmp is null))
            {
                using (var ms = new MemoryStream(File.ReadAllBytes(Path.Combine(filePath, bmp.ToString()))))
                using (var streamImage = Image.FromStream(ms))
                {
                    edsImage = new Bitmap(streamImage);
                }
            }
            else
                return false;
            return true;
        }

        private bool IsVendorForObledex(string edsFilePath)
        {
            // Reads the Device section from the file. If that section cannot be read, the result
            // is false.
            var dict = EdsParser.GetAllKeyValues(edsFilePath, "Device");
            if (dict is null)
                return false;

            // The vendor name is compared after removing semicolons and quotes, so "\"Obledex
            // electronics, inc.\";" still matches.
            if (!dict["VendName"].Replace(";", string.Empty).Trim().Replace("\"", string.Empty).Trim().Contains("Obledex electronics, inc"))
                return false;

            return true;
        }

        private bool GetImageFromAssignFolder(string edsFilePath, ref Image edsImage)
        {
            var iconName = Path.GetFileNameWithoutExtension(edsFilePath);
            // Icons live in ProdNetIcon under the EIPEDS description path. A missing folder gives
            // false and leaves edsImage unchanged.
            var dirPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, @"ProdNetIcon");

            if (!Directory.Exists(dirPath))
                return false;
            var dirInfo = new DirectoryInfo(dirPath);

            var fileList = dirInfo.GetFiles().ToList();
            if (fileList is null)
                return false;
            // Matches any file name that contains the EDS base name, so Dev also matches
            // MyDev2.png. When several match, the first returned by GetFiles wins, and that order
            // is not guaranteed.
            var file = fileList.FirstOrDefault(x => x.Name.Contains(iconName));
            if (file is null)
                return false;

            using (var ms = new MemoryStream(File.ReadAllBytes(Path.Combine(dirPath, file.Name))))
            using (var streamImage = Image.FromStream(ms))
            {
                edsImage = new Bitmap(streamImage);
            }
            return true;
        }

        private bool GetImageFromEdsFile(string filePath, ref Image edsImage)
        {
            var dict = EdsParser.GetAllKeyValues(filePath, "Device");
            if (dict is null)
                return false;

            // A missing IconContents key returns false, so GetEdsImage keeps the Unknown resource.
            if (!dict.ContainsKey("IconContents"))
                return false;

            var value = dict["IconContents"];
            if (value is null)
                return false;

            var base64Value = string.Empty;

            // The same quote and semicolon stripping as GetProductIcon joins the quoted chunks
            // into one base64 string.
            foreach (var item in value.Split(new char[] { ';', '\"' }))
            {
                base64Value += item;
            }

            using (var ms = new MemoryStream(Convert.FromBase64String(base64Value)))
            using (var streamImage = Image.FromStream(ms))
            {
                edsImage = new Bitmap(streamImage);
            }
            return true;
        }

        private bool GetFieldlValueFirst(string edsPath, string section, string entry, out object returnFieldValue)
        {
            returnFieldValue = null;
            // Semicolons are stripped from the raw value before the parser splits it into fields.
            // Only the first field is converted.
            var strValueList = EdsParser.GetFieldValueList(EdsParser.GetValue(edsPath, section, entry).Replace(";", string.Empty).Trim());
            if (!strValueList.Any())
                return false;
            var isolateValue = strValueList.First();
            if (string.IsNullOrWhiteSpace(isolateValue))
                return false;

            var edsDataType = string.Empty;
            // The field keyword looked up in the schema is the entry keyword itself, so the schema
            // needs a field named like its entry.
            var keyword = entry;
            if (!GetFieldType(section, entry, keyword, out edsDataType))
                return false;

            return ConvertToFieldValue(edsDataType, isolateValue, out returnFieldValue);
        }

        private bool ConvertToFieldValue(string edsDataType, string value, out object returnValue)
        {
            // returnValue stays null on every false return.
            returnValue = null;
            var readResult = false;
            if (string.IsNullOrWhiteSpace(edsDataType))
                return false;

            if (string.IsNullOrWhiteSpace(value))
                return false;
            //依照不同加上值
            if (edsDataType.Equals("BOOL"))
            {
                //只會有TRUE, FALSE
                byte tranValue = 0;
                try
                {
                    // Only a lowercase 0x prefix selects base 16, and Convert.ToByte with base 16
                    // accepts that prefix itself. A value above 255 throws and lands in the catch,
                    // so 0x100 gives false.
                    if (value.StartsWith("0x"))
                        tranValue = Convert.ToByte(value, 16);
                    else
                        tranValue = Convert.ToByte(value, 10);

                    // Only 0 and 1 are accepted: 0x01 gives true and 2 gives false.
                    if (tranValue == 0)
                    {
                        returnValue = false;
                        readResult = true;
                    }
                    else if (tranValue == 1)
                    {
                        returnValue = true;
                        readResult = true;
                    }
                    else
                        readResult = false;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "USINT" || edsDataType == "BYTE")
            {
                try
                {
                    // USINT, UINT and UDINT all come back as a boxed uint, so callers get the same
                    // type for all three.
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToUInt32(value, 16);
                    else
                        returnValue = Convert.ToUInt32(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "UINT" || edsDataType == "WORD")
            {
                try
                {
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToUInt32(value, 16);
                    else
                        returnValue = Convert.ToUInt32(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "UDINT" || edsDataType == "DWORD")
            {
                try
                {
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToUInt32(value, 16);
                    else
                        returnValue = Convert.ToUInt32(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "ULINT" || edsDataType == "LWORD")
            {
                try
                {
                    // The 64-bit unsigned types come back as a boxed ulong.
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToUInt64(value, 16);
                    else
                        returnValue = Convert.ToUInt64(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "SINT")
            {
                try
                {
                    // SINT, INT and DINT all come back as a boxed int. Hex is read as 32 bits, so
                    // 0xFF gives 255.
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToInt32(value, 16);
                    else
                        returnValue = Convert.ToInt32(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "INT")
            {
                try
                {
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToInt32(value, 16);
                    else
                        returnValue = Convert.ToInt32(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "DINT")
            {
                try
                {
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToInt32(value, 16);
                    else
                        returnValue = Convert.ToInt32(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "LINT")
            {
                try
                {
                    // LINT comes back as a boxed long.
                    if (value.StartsWith("0x"))
                        returnValue = Convert.ToInt64(value, 16);
                    else
                        returnValue = Convert.ToInt64(value, 10);

                    readResult = true;
                }
                catch
                {
                    readResult = false;
                }
            }
            else if (edsDataType == "STRING")
            {
                // Quotes are trimmed from both ends only, so "ab" gives ab.
                returnValue = value.Trim(new char[] { '\"' });

                readResult = true;
            }
            else
            {
                // Any other type name is handled like STRING and always succeeds, so an unknown
                // type never fails conversion.
                returnValue = value.Trim(new char[] { '\"' });

                readResult = true;
            }
            return readResult;
        }

        private bool CheckImportComplete(long deviceId)
        {
            var result = false;
            // Only the first completion row for the device is consulted. No row means false.
            var edsCompleteRow = _EDS_W_Complete.FirstOrDefault(x => x.DeviceId == deviceId);
            if (edsCompleteRow is null)
                return result;

            if (edsCompleteRow.IsComplete == 1)
                result = true;
            else
                result = false;

            return result;
        }

        private bool GetImageFromEdsDb(long deviceId, ref Image image)
        {
            // Needs both the device row and an IconContents row in the Device section. If either
            // is missing, the method returns false and leaves image as it was passed in.
            if (!(_EDS_W_Device.FirstOrDefault(x => x.Id == deviceId) is EDS_W_Device deviceRow))
                return false;

            if (!(_EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == "Device" && x.Keyword == "IconContents") is EDS_W_Import row))
                return false;

            var iconContents = row.Value;

            var base64Value = string.Empty;

            foreach (var item in iconContents.Split(new char[] { ';', '\"' }))
            {
                base64Value += item;
            }

            using (var ms = new MemoryStream(Convert.FromBase64String(base64Value)))
            using (var streamImage = Image.FromStream(ms))
            {
                image = new Bitmap(streamImage);
            }
            return true;
        }

        private string GetSectionFormatString(string section)
        {
            // Wraps the trimmed name in brackets to match the section keywords in the schema list,
            // e.g. " Params " gives [Params].
            var result = string.Empty;
            var sb = new StringBuilder();
            sb.Append("[");
            sb.Append(section.Trim());
            sb.Append("]");
            return sb.ToString();
        }

        private bool GetFieldType(string sectionKeyword, string entryKeyword, string filedKeyword, out string resultType)
        {
            resultType = string.Empty;
            // Walks the read-only schema lists: section by bracketed keyword, then the entry
            // within it, then the field within that entry. The first match at each level is used,
            // and any miss returns false.
            var sectionName = GetSectionFormatString(sectionKeyword);
            var sectionRow = EDS.Sections.FirstOrDefault(x => x.Keyword == sectionName);
            if (sectionRow is null)
                return false;

            var entryRow = EDS.Entrys.FirstOrDefault(x => x.SectionId == sectionRow.Id && x.Keyword == entryKeyword);
            if (entryRow is null)
                return false;

            var fieldRow = EDS.Fields.FirstOrDefault(x => x.EntryId == entryRow.Id && x.Keyword == filedKeyword);
            if (fieldRow is null)
                return false;

            resultType = fieldRow.DataType;

            return true;
        }

        private string GetEdsField(long deviceId, string section, string keyword)
        {
            string result = string.Empty;

            // Quotes and semicolons are trimmed from both ends only. An absent entry gives an
            // empty string.
            if (!(_EDS_W_Import.FirstOrDefault(x => x.EdsId == deviceId && x.Section == section && x.Keyword == keyword) is EDS_W_Import item))
                return result;

            result = item.Value.Trim(new char[] { ';', '\"' });
            return result;
        }

        private string SplitStringToJsonString(string json)
        {
            var result = string.Empty;
            JArray jArray = new JArray();

            // Outer semicolons are trimmed, then the text is split on commas and each piece is
            // trimmed, e.g. A, B; gives the JSON array ["A","B"].
            foreach (var jContent in json.Trim(new char[] { ';' }).Split(new char[] { ',' }))
            {
                jArray.Add(jContent.Trim());
            }

            return jArray.SerializeObject();
        }

        private List<EdsGroup> GetEdsGroupList(long deviceId)
        {
            const string section = "Groups";
            const string keyword = "Group";
            // Takes keys in Groups that contain Group, e.g. Group2 gives number 2. A null GroupN
            // is replaced so SetGroupListParameterEntity can iterate it.
            var result = GetEdsList<EdsGroup>(deviceId, section, keyword);
            foreach (var item in result)
            {
                if (item.GroupN == null)
                    item.GroupN = new List<IEdsGroupItem>();
            }
            return result;
        }

        private List<EdsConnect> GetEdsConnectList(long deviceId)
        {
            // Takes Connection Manager keys that contain Connection, e.g. Connection1.
            // ProxiedConnect and ProxyConnect keys do not contain that word and go to the two
            // methods below.
            const string section = "Connection Manager";
            const string keyword = "Connection";
            return GetEdsList<EdsConnect>(deviceId, section, keyword);
        }

        private List<EdsProxiedConnect> GetEdsProxiedConnectList(long deviceId)
        {
            const string section = "Connection Manager";
            const string keyword = "ProxiedConnect";
            return GetEdsList<EdsProxiedConnect>(deviceId, section, keyword);
        }

        private List<EdsProxyConnect> GetEdsProxyConnectList(long deviceId)
        {
            const string section = "Connection Manager";
            const string keyword = "ProxyConnect";
            return GetEdsList<EdsProxyConnect>(deviceId, section, keyword);
        }

        private List<EdsParam> GetEdsParamsList(long deviceId)
        {
            const string section = "Params";
            const string keyword = "Param";
            return GetEdsList<EdsParam>(deviceId, section, keyword);
        }

        private List<EdsAssem> GetEdsAssemList(long deviceId)
        {
            const string section = "Assembly";
            // Takes keys in Assembly that contain Assem and numbers them from the text after those
            // five letters, e.g. Assem100 gives 100.
            const string keyword = "Assem";
            var result = GetEdsList<EdsAssem>(deviceId, section, keyword);
            foreach (var item in result)
            {
                if (item.AssemN == null)
                    item.AssemN = new List<IEdsAssemItem>();
            }
            return result;
        }

        private List<T> GetEdsList<T>(long deviceId, string section, string keywordContains)
        {
            var result = new List<T>();

            // Keys are taken in list order. The number is the text after the keyword's length, so
            // Param12 gives 12 while a key such as ParamX throws.
            foreach (var pair in GetImportDictionary(deviceId, section, keywordContains))
            {
                int number = -1;
                if (!GetIntN(pair.Key, keywordContains.Length, out number))
                    throw new Exception();

                // T needs a static EntryId field naming its schema entry. The value is turned into
                // JSON by field position and then deserialized into T.
                var edsValue = GetEdsField<T>(pair.Value);
                // Number and Key are set by property name, using EdsParam's names as the names
                // every T shares.
                edsValue.SetPropertyValue(nameof(EdsParam.Number), number);
                edsValue.SetPropertyValue(nameof(EdsParam.Key), pair.Key);
                result.Add(edsValue);
            }

            return result;
        }

        /// <summary>
        /// 轉換 EdsConnect的StructTriggerAndTransport與StructConnectionParameters
        /// </summary>
        /// <param name="edsConnectList"></param>
        /// <returns></returns>
        private List<T> SetConnectStruct<T>(List<T> edsConnectList)
        {
            foreach (var connect in edsConnectList)
            {
                var insideStruct1 = new EdsConnectTriggerAndTransport();
                var insideStruct2 = new EdsConnectionParameters();

                uint? intValue1;
                intValue1 = null;
                uint? intValue2;
                intValue2 = null;

                // Both properties are read by name and cast to uint?, so their values must be uint
                // or null. A null value leaves the matching struct property unset.
                intValue1 = (uint?)connect.GetPropertyValue("TriggerAndTransport");

                intValue2 = (uint?)connect.GetPropertyValue("ConnectionParameters");

                if (intValue1.HasValue)
                {
                    // Example: TriggerAndTransport 0x84010002 gives bits 0–15 = 2, TriggerCyclic
                    // from bit 16, ExclusiveOwner from bit 26, and Direction Master because bit 31
                    // is set.
                    insideStruct1.Bit00_SupportedTransportClasses = intValue1.GetBitRangeValue(0, 15);
                    insideStruct1.Bit16_TriggerCyclic = intValue1.GetBitValue(16);
                    insideStruct1.Bit17_TriggerChangeOfState = intValue1.GetBitValue(17);
                    insideStruct1.Bit18_TriggerApplication = intValue1.GetBitValue(18);
                    insideStruct1.Bit19_TriggerReserved = intValue1.GetBitRangeValue(19, 23);

                    insideStruct1.Bit24_ApplicationTypeListenOnly = intValue1.GetBitValue(24);
                    insideStruct1.Bit25_ApplicationTypeInputOnly = intValue1.GetBitValue(25);
                    insideStruct1.Bit26_ApplicationTypeExclusiveOwner = intValue1.GetBitValue(26);
                    insideStruct1.Bit27_ApplicationTypeRedundantOwner = intValue1.GetBitValue(27);
                    insideStruct1.Bit28_Reserved = intValue1.GetBitRangeValue(28, 30);
                    insideStruct1.Bit31_Direction = intValue1.GetBitValue(31) == 1 ? Direction.Master : Direction.Slave;

                    connect.SetPropertyValue(nameof(EdsConnect.StructTriggerAndTransport), insideStruct1);
                }

                if (intValue2.HasValue)
                {
                    // ConnectionParameters is split the same way. Each single bit or bit range
                    // maps to one named property, reserved bits included.
                    insideStruct2.Bit00_O2tFixedSizeSupported = intValue2.GetBitValue(0);
                    insideStruct2.Bit01_O2tVariableSizeSupported = intValue2.GetBitValue(1);
                    insideStruct2.Bit02_T2oFixedSizeSupported = intValue2.GetBitValue(2);
                    insideStruct2.Bit03_T2oVariableSizeSupported = intValue2.GetBitValue(3);
                    insideStruct2.Bit04_O2tNumberOfBytesPerSlot = intValue2.GetBitRangeValue(4, 5);
                    insideStruct2.Bit06_T2oNumberOfBytesPerSlot = intValue2.GetBitRangeValue(6, 7);
                    insideStruct2.Bit08_O2tRealTimeTransferFormat = intValue2.GetBitRangeValue(8, 10);
                    insideStruct2.Bit11_Reserved = intValue2.GetBitValue(11);
                    insideStruct2.Bit12_T2oRealTimeTransferFormat = intValue2.GetBitRangeValue(12, 14);
                    insideStruct2.Bit15_Reserved = intValue2.GetBitValue(15);

                    insideStruct2.Bit16_O2tConnectionTypeNull = intValue2.GetBitValue(16);
                    insideStruct2.Bit17_O2tConnectionTypeMulticast = intValue2.GetBitValue(17);
                    insideStruct2.Bit18_O2tConnectionTypePoint2point = intValue2.GetBitValue(18);
                    insideStruct2.Bit19_O2tConnectionTypeReserved = intValue2.GetBitValue(19);

                    insideStruct2.Bit20_T2oConnectionTypeNull = intValue2.GetBitValue(20);
                    insideStruct2.Bit21_T2oConnectionTypeMulticast = intValue2.GetBitValue(21);
                    insideStruct2.Bit22_T2oConnectionTypePoint2point = intValue2.GetBitValue(22);
                    insideStruct2.Bit23_T2oConnectionTypeReserved = intValue2.GetBitValue(23);

                    insideStruct2.Bit24_O2tPriorityLow = intValue2.GetBitValue(24);
                    insideStruct2.Bit25_O2tPriorityHigh = intValue2.GetBitValue(25);
                    insideStruct2.Bit26_O2tPriorityScheduled = intValue2.GetBitValue(26);
                    insideStruct2.Bit27_O2tPriorityReserved = intValue2.GetBitValue(27);

                    insideStruct2.Bit28_T2oPriorityLow = intValue2.GetBitValue(28);
                    insideStruct2.Bit29_T2oPriorityHigh = intValue2.GetBitValue(29);
                    insideStruct2.Bit30_T2oPriorityScheduled = intValue2.GetBitValue(30);
                    insideStruct2.Bit31_T2oPriorityReserved = intValue2.GetBitValue(31);

                    connect.SetPropertyValue(nameof(EdsConnect.StructConnectionParameters), insideStruct2);
                }
            }

            return edsConnectList;
        }

        /// <summary>
        /// 轉換 EdsConnect Path 的 Param 数值
        /// </summary>
        /// <param name="connectList"></param>
        /// <param name="edsParamsList"></param>
        /// <returns></returns>
        private List<T> SetConnectPath<T>(List<T> connectList, List<EdsParam> edsParamsList)
        {
            foreach (var connectItem in connectList)
            {
                var path = (string)connectItem.GetPropertyValue(nameof(EdsConnect.Path));

                // The longer prefix is checked first because "01 SLOT" is also its prefix. In the
                // other order, _MINUS_ONE would be left in the path.
                if (path.StartsWith("01 SLOT_MINUS_ONE"))
                    path = path.Substring("01 SLOT_MINUS_ONE".Length).Trim();

                if (path.StartsWith("01 SLOT"))
                    path = path.Substring("01 SLOT".Length).Trim();

                // PathEntity is found by case-insensitive name, and it first receives the
                // prefix-stripped path.
                var pathEntityProperty = typeof(T).GetProperties().FirstOrDefault(x => x.Name.ToLower() == nameof(EdsConnect.PathEntity).ToLower());
                if (pathEntityProperty != null)
                {
                    pathEntityProperty.SetValue(connectItem, path);
                }

                // Blank paths and SYMBOL_ANSI keep the stripped path without substitution.
                if (string.IsNullOrWhiteSpace(path.Trim()) || path.Equals("SYMBOL_ANSI"))
                    continue;

                // Tokens are separated by spaces. Any token containing param in any case is a
                // candidate, e.g. [Param5].
                var strList =
                    path.Split(new char[] { ' ' }).ToList()
                    .Where(x => x.ToLower().Contains("param"))
                    .ToList();

                if (!strList.Any())
                    continue;

                var originPath = path;
                foreach (var str in strList)
                {
                    if (string.IsNullOrWhiteSpace(str))
                        continue;
                    // Brackets are trimmed and the text lowercased to compare with "param" plus a
                    // parameter number, so [Param5] gives param5.
                    var key = str.Trim(new char[] { '[' }).Trim(new char[] { ']' }).Trim().ToLower();

                    var targetData = edsParamsList.FirstOrDefault(x => "param" + x.Number == key);
                    if (targetData is null)
                        continue;

                    if (pathEntityProperty is null)
                        continue;
                    var intValue = string.Empty;
                    // The token is replaced by the default value in uppercase hex without padding:
                    // Param5 with default 150 becomes 96. An empty or non-integer default replaces
                    // the token with nothing.
                    if (!string.IsNullOrWhiteSpace(targetData.DefaultValue))
                    {
                        var intResult = -1;
                        if (int.TryParse(targetData.DefaultValue, out intResult))
                            intValue = intResult.ToString("X");
                    }

                    originPath = originPath.Replace(str, intValue);
                }
                pathEntityProperty.SetValue(connectItem, originPath);
            }

            // Runs after all substitutions. The trimmed path is split on single spaces, so an
            // emptied token leaves an empty entry in PathList.
            foreach (var connectItem in connectList)
            {
                var path = (string)connectItem.GetPropertyValue(nameof(EdsConnect.PathEntity));
                var pathList = path.ToString().Trim().Split(new char[] { ' ' }).ToList();
                connectItem.SetPropertyValue(nameof(EdsConnect.PathList), pathList);
            }

            return connectList;
        }

        /// <summary>
        /// 轉換 EdsGroup的GroupEntity數值
        /// </summary>
        /// <param name="edsGroupList"></param>
        /// <param name="edsParamsList"></param>
        /// <returns></returns>
        private List<EdsGroup> SetGroupListParameterEntity(List<EdsGroup> edsGroupList, List<EdsParam> edsParamsList)
        {
            foreach (var group in edsGroupList)
            {
                foreach (EdsGroupItem groupItem in group.GroupN)
                {
                    // Each group item is linked to the parameter with the same number, or to null
                    // if there is none. The loop casts each item to EdsGroupItem.
                    var paramsEntity = edsParamsList.FirstOrDefault(x => x.Number == groupItem.Parameter);
                    groupItem.ParameterEntity = paramsEntity;
                }
            }

            return edsGroupList;
        }

        /// <summary>
        /// 轉換EdsAssem的AssemEntity數值
        /// </summary>
        /// <param name="edsAssemList"></param>
        /// <param name="edsParamsList"></param>
        /// <returns></returns>
        private List<EdsAssem> SetAssemListMemberEntity(List<EdsAssem> edsAssemList, List<EdsParam> edsParamsList)
        {
            foreach (var asseam in edsAssemList)
            {
                if (asseam.AssemN == null)
                    continue;

                // Only references containing Param, case-sensitively, are linked.
                var targetItemList =
                    asseam.AssemN.Where(
                        x => { return !string.IsNullOrWhiteSpace(x.MemberReference) && x.MemberReference.Contains("Param"); }
                        );

                if (targetItemList is null)
                    continue;
                foreach (var item in targetItemList)
                {
                    // Matches the exact text Param plus the number, so Param3 links parameter 3.
                    // An unmatched reference sets MemberEntity to null.
                    var targetParam = edsParamsList.FirstOrDefault(x => "Param" + x.Number == ((EdsAssemItem)item).MemberReference);
                    ((EdsAssemItem)item).MemberEntity = targetParam;
                }
            }
            return edsAssemList;
        }

        /// <summary>
        /// 修改為: 將其他Assem整合
        /// </summary>
        /// <param name="edsAssemList"></param>
        /// <returns></returns>
        private List<EdsAssem> SetAssem(List<EdsAssem> edsAssemList)
        {
            foreach (var assem in edsAssemList)
            {
                // Members that refer to another assembly, e.g. Assem101, are replaced in place by
                // that assembly's items.
                var targetItemList = assem.AssemN.Where(x => !string.IsNullOrWhiteSpace(x.MemberReference) && x.MemberReference.Contains("Assem")).ToList();
                if (targetItemList.Count() > 0)
                {
                    // Example: [A, Assem101, B] with Assem101 = [C, D] becomes [A, C, D, B]. The
                    // items are inserted after the reference, then the reference is removed, so
                    // they take its position.
                    for (int i = targetItemList.Count() - 1; i >= 0; i--)
                    {
                        var number = -1;
                        // Offset 5 is the length of "Assem". A reference whose tail is not a
                        // number throws.
                        if (!GetIntN(targetItemList[i].MemberReference, 5, out number))
                            throw new Exception();

                        // First throws when no assembly has that number. The items copied are that
                        // assembly's list at this moment, so its own Assem references are already
                        // expanded only if it comes earlier in edsAssemList.
                        var subAssem = edsAssemList.First(x => x.Number == number);
                        var index = assem.AssemN.IndexOf(targetItemList[i]);
                        assem.AssemN.InsertRange(index + 1, subAssem.AssemN);

                        assem.AssemN.RemoveAt(index);
                    }
                }
            }

            return edsAssemList;
        }

        private bool GetIntN(string keyword, int beginNumber, out int intN)
        {
            // Returns false with -1 for a blank keyword, an offset outside the keyword, or a
            // trimmed tail that is not an int: ("Param12", 5) gives 12, and ("Param", 5) gives
            // false.
            intN = -1;

            if (string.IsNullOrWhiteSpace(keyword))
                return false;
            if (beginNumber < 0)
                return false;

            if (beginNumber >= keyword.Length)
                return false;

            var tempN = string.Empty;
            tempN = keyword.Substring(beginNumber).Trim();

            if (string.IsNullOrWhiteSpace(tempN))
                return false;

            return int.TryParse(tempN, out intN);
        }

        private Dictionary<string, string> GetImportDictionary(long deviceId, string section, string keywordContains)
        {
            // Collects this device's rows of one section whose keyword contains the text,
            // case-sensitively. Dictionary.Add throws ArgumentException if two such rows share a
            // keyword.
            var importDict = new Dictionary<string, string>();
            var rows =
                _EDS_W_Import.Where(
                    x =>
                    {
                        return x.EdsId == deviceId
                        && x.Section == section
                        && x.Keyword.Contains(keywordContains);
                    }).ToList();

            foreach (var row in rows)
            {
                importDict.Add(row.Keyword, row.Value);
            }

            return importDict;
        }

        private T GetEdsField<T>(string value, bool enableEntryId = true)
        {
            var multipleFieldValue = string.Empty;

            // With enableEntryId, the static EntryId field of T picks the schema entry and the
            // positional values are built into JSON. Without it, the value must already be JSON.
            if (enableEntryId)
            {
                var EntryId = (int)typeof(T).GetField("EntryId").GetValue(null);
                GetFieldJson(EntryId, value, out multipleFieldValue);
            }
            else
            {
                multipleFieldValue = value;
            }

            return multipleFieldValue.DeserializeObject<T>();
        }

        private bool GetFieldJson(int entryId, string multipleFieldValue, out string json)
        {
            json = string.Empty;

            if (entryId < 0)
                return false;
            if (string.IsNullOrWhiteSpace(multipleFieldValue))
                return false;
            // The parser splits the entry value into its positional field values.
            var valueList = EdsParser.GetFieldValueList(multipleFieldValue);

            if (!valueList.Any())
                return false;

            var endKeyword = string.Empty;

            // The schema's fields for this entry give each position's keyword and data type. An
            // entry with no fields returns false.
            var fieldRows = EDS.Fields.Where(x => x.EntryId == entryId).ToList();
            if (!fieldRows.Any())
                return false;

            bool canGoLoop = false;
            List<Field> loopRows = null;
            Field firstUnlimited = null;
            var jArrayDivideCapacity = -1;
            var fieldRowsCount = fieldRows.Count;

            // Repeating fields come into play only when there are at least as many values as
            // schema fields. With fewer values, each one maps by its field number alone.
            if (!(valueList.Count() < fieldRowsCount))
            {
                loopRows = fieldRows.Where(x => x.IsFieldNumberUnlimited == 1).ToList();
                if (loopRows is null)
                    throw new Exception();

                if (loopRows.Any())
                {
                    canGoLoop = true;
                    // firstUnlimited is the lowest-numbered repeating field, and the number of
                    // repeating fields is the size of each repeated group.
                    firstUnlimited = loopRows.MinBy(x => x.FieldNumber).First();
                    jArrayDivideCapacity = loopRows.Count;
                }
            }

            object result = null;
            JObject jObject = new JObject();
            JObject fieldContent = new JObject();
            List<JObject> jArray = new List<JObject>();
            JProperty jProperty = null;

            Field currentFieldRow = null;

            for (int i = 0; i < valueList.Count; i++)
            {
                var fieldNumber = i + 1;

                // Past the schema's last field, the repeating field whose number differs from this
                // position by a multiple of its FieldNumberOffset is used. See the example further
                // down.
                if (canGoLoop && fieldNumber > fieldRowsCount)
                {
                    currentFieldRow = loopRows.Where(x => (fieldNumber - x.FieldNumber) % x.FieldNumberOffset == 0).FirstOrDefault();
                }
                else
                {
                    currentFieldRow = fieldRows.FirstOrDefault(x => x.FieldNumber == fieldNumber);
                }

                // A position with no matching field row stops the build and returns false.
                if (currentFieldRow is null)
                    return false;

                object returnValue;
                // A failed conversion leaves returnValue null, which becomes a JSON null instead
                // of stopping the build.
                ConvertToFieldValue(currentFieldRow.DataType, valueList[i], out returnValue);

                jProperty = new JProperty(currentFieldRow.Keyword, returnValue);

                // Example: fields 1 Name, 2 Size, 3 Member and 4 Ref, where 3 and 4 repeat with
                // offset 2, and values "A",4,16,Param1,8,Param2. Fields 1–2 go to the top object.
                // Fields 3 and 4 fill a group that closes at 4, since 4 % 2 == 0. Field 5 maps to
                // Member because (5−3) % 2 == 0, and field 6 maps to Ref, closing a second group.
                if (canGoLoop)
                {
                    endKeyword = currentFieldRow.EntryKey;
                    if (fieldNumber >= firstUnlimited.FieldNumber)
                    {
                        fieldContent.Add(jProperty);
                        // A group is added only when the field number is a multiple of the group
                        // size, so values after the last full group are not written.
                        if (fieldNumber % jArrayDivideCapacity == 0)
                        {
                            jArray.Add(fieldContent);
                            fieldContent = new JObject();
                        }
                        continue;
                    }
                }

                jObject.Add(jProperty);
            }

            // The example gives
            // {Name:"A",Size:4,<EntryKey>:[{Member:16,Ref:"Param1"},{Member:8,Ref:"Param2"}]},
            // with EntryKey taken from the last repeating field used. When the repeating fields
            // start at field 1, the array alone is the value and the top object is its first
            // element.
            if (jArray.Any())
            {
                if (fieldRows.Where(x => x.Keyword == firstUnlimited.Keyword).FirstOrDefault().FieldNumber == 1)
                {
                    jArray.Insert(0, jObject);
                    result = new JObject(new JProperty(endKeyword, jArray));
                }
                else
                {
                    jObject.Add(new JProperty(endKeyword, jArray));
                    result = jObject;
                }
            }
            else
            {
                result = jObject;
            }

            json = result.SerializeObject();
            return true;
        }
        #endregion

        #region Deprecated

        private MyResult ImportTable_EDS_W_Device(string filePath, out EDS_W_Device deviceRow)
        {
            // Writes nothing and always reports success. Only the path-only Import calls it.
            deviceRow = null;
            return new MyResult() { Result = true };
        }

        #endregion

    }
}
