/*
 * Imports IO-Link description (IODD) files into the IODD tables of DB.Database and answers lookups
 * about the devices stored there. Import parses a file with IoddParser and drops any stored device
 * with the same vendor id, device id and profile revision. It then adds a completion row with
 * IsComplete 0, one product row per device variant, and finally the device row. Many getters call
 * CheckImportComplete and throw ArgumentException until SetCompleted has marked the device, so
 * SetCompleted must follow a successful Import. Some getters parse the stored XML file again
 * instead of reading the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Parser;
using Obledex.PLC.DescriptionFile.Repository.TableWrite;
using TEConcept.IOLink.IODD.Types;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility.Properties;
using System.Drawing;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Repository.TableReadonly.IODD;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.IO;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    /// <summary>
    /// Gives callers access to imported IODD device and product rows by the table Id of the device
    /// row, or by the triple of vendor id, device id and profile revision.
    /// </summary>
    sealed class IoddDbOperator
    {
        /// <summary>
        /// Parser for the file being imported, set by Import and read by the private Import_
        /// helpers, so those helpers only work after Import has assigned it;
        /// GetIOLinkDeviceDescription uses a local of the same name instead.
        /// </summary>
        private IoddParser _ioddParser;

        #region [Public Method]

        public IoddDbOperator(bool isReload = false)
        {

        }

        /// <summary>
        /// Returns a failed MyResult with "fileName, description" when the parser reports an error;
        /// otherwise it returns the Id of the newly added device row. FileName is the path without
        /// folder or extension, e.g. "C:\in\Sensor.xml" is stored as "Sensor".
        /// </summary>
        public MyResult<long> Import(string filePath, bool isDeveloper)
        {
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            var description = string.Empty;

            // The parser reports failure through the out text: an empty or null description means
            // the file parsed.
            _ioddParser = new IoddParser(filePath, out description);

            if (!string.IsNullOrEmpty(description))
            {
                Log.Write(Level.Error, $"{fileName} , {description}");
                return new MyResult<long>()
                {
                    Result = false,
                    ErrorMessage = $"{fileName}, {description}"
                };
            }

            // The device row is built first so its Id exists for the completion and product rows
            // that point to it; it is added to its table only after them.
            Import_IODD_W_Device(fileName, isDeveloper, out IODD_W_Device deviceRow);
            Import_IODD_W_Complete(ref deviceRow);

            // A null variant collection is treated as empty, so a device with no products is still
            // stored.
            foreach (DeviceVariant_t deviceVariant in _ioddParser.DeviceVariantCollection ?? Enumerable.Empty<DeviceVariant_t>())
            {
                Import_IODD_W_Product(deviceVariant, ref deviceRow);
            }

            DB.Database.IODD_W_Devices.Add(deviceRow);

            return new MyResult<long>()
            {
                Result = true,
                ReturnValue = deviceRow.Id
            };
        }

        /// <summary>
        /// Sets IsComplete to 1 on the first completion row of the device, which unlocks every
        /// getter guarded by CheckImportComplete; returns false when the device has no completion
        /// row.
        /// </summary>
        public bool SetCompleted(long deviceId)
        {
            var row = DB.Database.IODD_W_Completes.FirstOrDefault(x => x.DeviceId == deviceId);

            if (row == null)
            {
                return false;
            }

            row.IsComplete = 1;

            return true;
        }

        /// <summary>
        /// Looks the vendor up in the read-only IODD.Vendors table and returns two empty strings
        /// when the id is unknown.
        /// </summary>
        public (string VendorName, string VendorWebsite) GetVendorInfo(uint vendorId)
        {
            string vendorName = string.Empty;
            string website = string.Empty;

            Vendor vendorRow = IODD.Vendors.FirstOrDefault(x => x.VendorID == vendorId);

            if (vendorRow != null)
            {
                vendorName = vendorRow.CompanyName;
                website = vendorRow.WebAddress;
            }

            return (vendorName, website);
        }

        /// <summary>
        /// Throws ArgumentException for an unknown device. The stored text must equal "True"
        /// exactly, with that case; any other value, such as "true" or "False", yields false.
        /// </summary>
        public bool IsDataStorageActiveState(long deviceId)
        {
            IODD_W_Device deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            if (deviceRow.DataStorage.Equals("True"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// CycleTime is stored as text and parsed as a whole number of microseconds, e.g. "2000"
        /// gives 2000. Empty, negative or decimal text such as "2.3" throws ArgumentException, as
        /// does an unknown device.
        /// </summary>
        public uint GetCycleTimeUs(long deviceId)
        {
            IODD_W_Device deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }
            else
            {
                uint cycleTimeUs = 0;

                if (!uint.TryParse(deviceRow.CycleTime, out cycleTimeUs))
                {
                    throw new ArgumentException();
                }

                return cycleTimeUs;
            }
        }

        /// <summary>
        /// Requires a completed import and returns the Id of every product row of the device, in
        /// table order.
        /// </summary>
        public List<long> GetIoddProductIdList(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
            {
                throw new ArgumentException();
            }

            IEnumerable<IODD_W_Product> products = DB.Database.IODD_W_Products.Where(x => x.DeviceId == deviceId);

            if (products == null)
            {
                return null;
            }

            var rowList = new List<long>();

            foreach (var row in products)
            {
                rowList.Add(row.Id);
            }

            return rowList;
        }

        /// <summary>
        /// Gives the same Ids as GetIoddProductIdList but without the completion check, so it also
        /// works for unfinished imports.
        /// </summary>
        public List<long> GetIoddProductRowList(long deviceId)
        {
            var rows = DB.Database.IODD_W_Products.FindAll(row => row.DeviceId == deviceId);
            var idList = new List<long>();

            foreach (var row in rows)
            {
                idList.Add(row.Id);
            }

            return idList;
        }

        /// <summary>
        /// Builds the folder name from the device row; e.g. VendorId 310, DeviceId 1234 and
        /// ProfileRevision "1.1" give "DEVICE-IO-Link-310-1234-1.1". GetImage and
        /// GetIOLinkDeviceDescription use it to find files under DESCRIPTION_PATH_IODD.
        /// </summary>
        public string GetFolderName(long deviceId)
        {
            IODD_W_Device deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            var format = $"DEVICE-IO-Link-{deviceRow.VendorId}-{deviceRow.DeviceId}-{deviceRow.ProfileRevision}";

            return format;
        }

        /// <summary>
        /// Throws for an unknown device and returns a failed result, not an exception, when the
        /// device row has no logo name.
        /// </summary>
        public MyResult<string> GetVendorLogo(long deviceId)
        {
            IODD_W_Device deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            if (string.IsNullOrEmpty(deviceRow.VendorLogo))
            {
                return new MyResult<string>()
                {
                    Result = false,
                    ErrorMessage = $"{deviceRow.DeviceName} isn't has device icon."
                };
            }

            return new MyResult<string>()
            {
                Result = true,
                ReturnValue = deviceRow.VendorLogo
            };
        }

        /// <summary>
        /// Collects the non-empty icon names of every product of the device; returns an empty list
        /// when none exist, with no completion check.
        /// </summary>
        public List<string> GetDeviceIcon(long deviceId)
        {
            var rowList = DB.Database.IODD_W_Products.FindAll(row => row.DeviceId == deviceId);
            var imagePathList = new List<string>();

            foreach (var row in rowList)
            {
                if (!string.IsNullOrEmpty(row.DeviceIcon))
                {
                    imagePathList.Add(row.DeviceIcon);
                }
            }

            return imagePathList;
        }

        /// <summary>
        /// Same as GetDeviceIcon but for the DeviceSymbol column.
        /// </summary>
        public List<string> GetDeviceSymbol(long deviceId)
        {
            var rowList = DB.Database.IODD_W_Products.FindAll(row => row.DeviceId == deviceId);
            var imagePathList = new List<string>();

            foreach (var row in rowList)
            {
                if (!string.IsNullOrEmpty(row.DeviceSymbol))
                {
                    imagePathList.Add(row.DeviceSymbol);
                }
            }

            return imagePathList;
        }

        /// <summary>
        /// Uses only the first product row of the device. DeviceSymbol wins over DeviceIcon: when a
        /// symbol name is set but its file is missing, Resources.Unknown is returned without trying
        /// the icon. Returns null when the device or product row is missing, and Resources.Unknown
        /// when neither name is set.
        /// </summary>
        public Image GetProductListIcon(long deviceId)
        {
            Image img = Resources.Unknown;

            // The completion check runs before any row lookup, so an unfinished import throws
            // rather than returning null.
            if (!CheckImportComplete(deviceId))
            {
                throw new ArgumentException();
            }

            IODD_W_Device deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                return null;
            }

            IODD_W_Product productRow = DB.Database.IODD_W_Products.FirstOrDefault(x => x.DeviceId == deviceRow.Id);

            if (productRow == null)
            {
                return null;
            }

            var filePath = string.Empty;

            if (productRow.DeviceSymbol != null)
            {
                // Here the folder is the stored FileName, not the name built by GetFolderName.
                filePath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FileName, productRow.DeviceSymbol);

                if (File.Exists(filePath))
                {
                    img = System.Drawing.Image.FromFile(filePath);
                }

                return img;
            }

            if (productRow.DeviceIcon != null)
            {
                filePath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FileName, productRow.DeviceIcon);

                if (File.Exists(filePath))
                {
                    img = System.Drawing.Image.FromFile(filePath);
                }

                return img;
            }

            return img;
        }

        /// <summary>
        /// Throws ArgumentException for an unknown device id.
        /// </summary>
        public string GetDeviceName(long deviceId)
        {
            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return deviceRow.DeviceName;
        }

        /// <summary>
        /// Takes a product row Id, not a device Id, and returns an empty string when no such row
        /// exists.
        /// </summary>
        public string GetProductId(long ioddId)
        {
            IODD_W_Product productId = DB.Database.IODD_W_Products.FirstOrDefault(x => x.Id == ioddId);

            if (productId == null)
            {
                return string.Empty;
            }

            return productId.ProductId;
        }

        /// <summary>
        /// Throws ArgumentException for an unknown device id.
        /// </summary>
        public string GetDeviceFamily(long deviceId)
        {
            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return deviceRow.DeviceFamily;
        }

        /// <summary>
        /// Unlike GetUnique, this runs no completion check. ChangeToEnum turns the stored
        /// ProfileRevision text into an IoddVersion, and the int ids are cast to uint.
        /// </summary>
        public IoddDevice GetIoddDevice(long deviceId)
        {
            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            IoddDevice ioddDevice = new IoddDevice(row.ProfileRevision.ChangeToEnum<IoddVersion>(), (uint)row.VendorId, (uint)row.DeviceId);

            return ioddDevice;
        }

        /// <summary>
        /// Parses the stored XML file again on each call through GetIOLinkDeviceDescription, so it
        /// also requires a completed import.
        /// </summary>
        public IEnumerable<DeviceVariant_t> GetDeviceVariant(long deviceId)
        {
            return GetIOLinkDeviceDescription(deviceId).DeviceBasicInfo.DeviceVariantCollection.DeviceVariants;
        }

        /// <summary>
        /// Prefers the variant's symbol file; the icon is tried only when DeviceSymbol is null. It
        /// returns null when the chosen file is missing or neither name is set. GetFolderName
        /// throws when the device row is absent.
        /// </summary>
        public Image GetImage(long deviceId, DeviceVariant_t deviceVariant)
        {
            Image img = null;
            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            if (deviceVariant.DeviceSymbol != null)
            {
                var imagePath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, GetFolderName(deviceId), deviceVariant.DeviceSymbol);
                if (File.Exists(imagePath))
                {
                    img = System.Drawing.Image.FromFile(imagePath);
                    return img;
                }
            }
            else if (deviceVariant.DeviceIcon != null)
            {
                var imagePath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, GetFolderName(deviceId), deviceVariant.DeviceIcon);
                if (File.Exists(imagePath))
                {
                    img = System.Drawing.Image.FromFile(imagePath);
                    return img;
                }
            }
            return img;
        }

        public string GetVendorName(long deviceId)
        {
            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            return deviceRow.VendorName;
        }

        /// <summary>
        /// Returns the stored ProfileRevision text, or an empty string for an unknown device.
        /// </summary>
        public string GetVersion(long ioddDeviceId)
        {
            IODD_W_Device productRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);

            if (productRow == null)
            {
                return string.Empty;
            }

            return productRow.ProfileRevision;
        }

        /// <summary>
        /// Reports an unknown device through a failed MyResult instead of throwing.
        /// </summary>
        public MyResult<long> GetVendorId(long ioddDeviceId)
        {
            IODD_W_Device productRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);

            if (productRow == null)
            {
                return MyResult<long>.Failure("Cannot find vendorId.");
            }

            return MyResult<long>.OK(productRow.VendorId);
        }

        /// <summary>
        /// Lists product row Ids for the device without any completion check; returns an empty list
        /// when there are none.
        /// </summary>
        public List<long> GetIoddProductIdListByIoddDeviceId(long deviceId)
        {
            IEnumerable<IODD_W_Product> products = DB.Database.IODD_W_Products.Where(x => x.DeviceId == deviceId);

            var rowList = new List<long>();

            foreach (var row in products)
            {
                rowList.Add(row.Id);
            }

            return rowList;
        }

        /// <summary>
        /// Returns true only when some product row with a ProductId from the file belongs to a
        /// device row with the same device id and vendor id, and a ProfileRevision equal to the
        /// parsed Version.ToString(). A parse error is logged as a warning and gives false, as does
        /// a file with no variants.
        /// </summary>
        public bool CheckFileIsAlreadyExists(string ioddFilePath)
        {
            IoddParser ioddParser;
            var description = string.Empty;

            ioddParser = new IoddParser(ioddFilePath, out description);

            if (!string.IsNullOrEmpty(description))
            {
                Log.Write(Level.Warn, description);
                return false;
            }

            if (ioddParser.DeviceVariantCollection == null)
            {
                return false;
            }

            foreach (var deviceVariant in ioddParser.DeviceVariantCollection)
            {
                var productRows = DB.Database.IODD_W_Products.Where(x => x.ProductId == deviceVariant.ProductId);

                foreach (var productRow in productRows)
                {
                    var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == productRow.DeviceId);

                    if (deviceRow != null)
                    {
                        if (deviceRow.DeviceId == ioddParser.DeviceId && deviceRow.VendorId == ioddParser.VendorId)
                        {
                            if (deviceRow.ProfileRevision == ioddParser.Version.ToString())
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false when the device has no product row, has no device row, or is locked while
        /// isDeveloper is false. Import sets Lock to 1 for developer imports, so those stay hidden
        /// from non-developers. vendorText is always left empty. GetUnique and GetProductIcon throw
        /// for an unfinished import, so this method can throw instead of returning false.
        /// </summary>
        public bool GetInstallInformation(long deviceId, bool isDeveloper, out IIoddDevice ioddDevice, out string vendorName, out string deviceName, out string deviceFamily, out string vendorText, out Image image)
        {
            vendorName = string.Empty;
            deviceName = string.Empty;
            deviceFamily = string.Empty;
            vendorText = string.Empty;
            image = Resources.Unknown;
            ioddDevice = null;

            var productRow = DB.Database.IODD_W_Products.FirstOrDefault(x => x.DeviceId == deviceId);
            if (productRow == null)
            {
                return false;
            }

            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            if (deviceRow == null)
            {
                return false;
            }

            if (!isDeveloper && deviceRow.Lock == 1)
            {
                return false;
            }

            ioddDevice = GetUnique(deviceId);
            vendorName = deviceRow.VendorName;
            deviceName = deviceRow.DeviceName;
            deviceFamily = deviceRow.DeviceFamily;
            image = GetProductIcon(deviceId, deviceName);

            return true;
        }

        /// <summary>
        /// deviceName is matched against ProductId within this device's product rows; the result is
        /// that row's ProductText, or an empty string when no row matches.
        /// </summary>
        public string GetDeviceDescription(long deviceId, string deviceName)
        {
            if (!CheckImportComplete(deviceId))
            {
                throw new ArgumentException();
            }

            var row = DB.Database.IODD_W_Products.FirstOrDefault(x => x.DeviceId == deviceId && x.ProductId == deviceName);
            if (row == null)
            {
                return string.Empty;
            }

            return row.ProductText;
        }

        /// <summary>
        /// Requires a completed import and builds the identity from the stored version text and the
        /// vendor and device ids.
        /// </summary>
        public IIoddDevice GetUnique(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
            {
                throw new ArgumentException();
            }

            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            if (row == null)
            {
                throw new ArgumentException();
            }

            return new IoddDevice(row.ProfileRevision.ChangeToEnum<IoddVersion>(), (uint)row.VendorId, (uint)row.DeviceId);
        }

        /// <summary>
        /// The product row is found by ProductId alone, across all devices, and only its
        /// DeviceSymbol is used; there is no fallback to DeviceIcon. Resources.Unknown is returned
        /// for a missing row, a missing symbol name or a missing file.
        /// </summary>
        public Image GetProductIcon(long deviceId, string deviceName)
        {
            Image image = Resources.Unknown;

            if (!CheckImportComplete(deviceId))
            {
                throw new ArgumentException();
            }

            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            if (deviceRow == null)
            {
                return image;
            }

            var productRow = DB.Database.IODD_W_Products.FirstOrDefault(x => x.ProductId == deviceName);
            if (productRow == null || productRow.DeviceSymbol == null)
            {
                return image;
            }

            var filePath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, deviceRow.FileName, productRow.DeviceSymbol);

            if (File.Exists(filePath))
            {
                image = Image.FromFile(filePath);
            }

            return image;
        }

        /// <summary>
        /// Requires a completed import, a device row and at least one product row, then parses
        /// DESCRIPTION_PATH_IODD/&lt;GetFolderName&gt;/&lt;FileName&gt;.xml again, e.g.
        /// ".../DEVICE-IO-Link-310-1234-1.1/Sensor.xml". The parser's error text is not checked.
        /// </summary>
        public IOLinkDeviceDescription_t GetIOLinkDeviceDescription(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
            {
                throw new ArgumentException();
            }

            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                throw new ArgumentException();
            }

            var productRow = DB.Database.IODD_W_Products.FirstOrDefault(x => x.DeviceId == deviceId);

            if (productRow == null)
            {
                throw new ArgumentException();
            }

            string desc;
            IoddParser _ioddParser = new IoddParser(Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, GetFolderName(deviceId), deviceRow.FileName + ".xml"), out desc);

            return _ioddParser.IOLinkDeviceDescription;
        }

        /// <summary>
        /// Has the same checks and result as GetUnique.
        /// </summary>
        public IIoddDevice GetIoddUnique(long deviceId)
        {
            if (!CheckImportComplete(deviceId))
            {
                throw new ArgumentException();
            }

            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (row == null)
            {
                throw new ArgumentException();
            }

            return new IoddDevice(row.ProfileRevision.ChangeToEnum<IoddVersion>(), (uint)row.VendorId, (uint)row.DeviceId);
        }

        /// <summary>
        /// Finds the first product row with the given ProductId and the device row matching the
        /// version triple, and succeeds only when that product belongs to that device. A match
        /// needs GetDisplayName to yield the same text that Import stored from Version.ToString().
        /// If the first product with that ProductId belongs to another device, the call fails even
        /// when a later row would match.
        /// </summary>
        public MyResult<long> GetDeviceIdByUnique(IIoddDevice ioddDevice)
        {
            var row = DB.Database.IODD_W_Products.FirstOrDefault(x => x.ProductId == ioddDevice.ProductId);

            if (row == null)
            {
                return new MyResult<long> { Result = false, ErrorMessage = "Unknown Device." };
            }

            var loopRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.VendorId == ioddDevice.VendorId && x.DeviceId == ioddDevice.DeviceId && x.ProfileRevision == ioddDevice.Version.GetDisplayName());

            if (loopRow == null)
            {
                return new MyResult<long> { Result = false, ErrorMessage = "Unknown Device." };
            }

            if (row.DeviceId != loopRow.Id)
            {
                return new MyResult<long> { Result = false, ErrorMessage = "IODD data is wrong in database." };
            }

            return new MyResult<long> { Result = true, ReturnValue = loopRow.Id };
        }

        /// <summary>
        /// Looks up by the version triple only, ignoring products; returns the device row Id.
        /// </summary>
        public MyResult<long> GetDeviceIdByUnique(uint vendorId, uint deviceId, IoddVersion ioddVersion)
        {
            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.VendorId == vendorId && x.DeviceId == deviceId && x.ProfileRevision == ioddVersion.GetDisplayName());

            if (row == null)
            {
                return new MyResult<long> { Result = false, ErrorMessage = "Unknown Device." };
            }

            return new MyResult<long> { Result = true, ReturnValue = row.Id };
        }

        /// <summary>
        /// Ignores the profile revision, so with several revisions stored it returns the first
        /// matching row's FileName.
        /// </summary>
        public MyResult<string> GetFileName(uint vendorId, uint deviceId)
        {
            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.VendorId == vendorId && x.DeviceId == deviceId);

            if (row == null)
            {
                return new MyResult<string> { Result = false, ReturnValue = string.Empty, ErrorMessage = "is unknown device." };
            }
            else
            {
                return new MyResult<string> { Result = true, ReturnValue = row.FileName };
            }
        }

        /// <summary>
        /// Succeeds with the device row Id only when the version triple matches a device and that
        /// device has a product with the given ProductId.
        /// </summary>
        public MyResult<long> IsIoLinkDeviceExisted(IoddVersion iODDVersion, uint vendorId, uint deviceId, string productId)
        {
            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(
                x => x.ProfileRevision == iODDVersion.GetDisplayName() && x.VendorId == vendorId && x.DeviceId == deviceId);
            if (deviceRow == null)
            {
                return new MyResult<long> { Result = false, ErrorMessage = "Is unknown device." };
            }

            var productRow = DB.Database.IODD_W_Products.FirstOrDefault(
                x => x.DeviceId == deviceRow.Id && x.ProductId == productId);
            if (productRow == null)
            {
                return new MyResult<long> { Result = false, ErrorMessage = "Is unknown device." };
            }

            return new MyResult<long>()
            {
                Result = true,
                ReturnValue = deviceRow.Id
            };
        }

        /// <summary>
        /// The productId is passed through into the identity without being checked against the
        /// product table.
        /// </summary>
        public IIoddDevice GetIoddDevice(long ioddDeviceId, string productId)
        {
            if (!CheckImportComplete(ioddDeviceId))
            {
                throw new ArgumentException();
            }

            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == ioddDeviceId);

            if (row == null)
            {
                throw new ArgumentException();
            }

            return new IoddDevice(row.ProfileRevision.ChangeToEnum<IoddVersion>(), (uint)row.VendorId, (uint)row.DeviceId, productId);
        }

        /// <summary>
        /// Returns the ProductId only when the device has exactly one product row; zero or two or
        /// more products give an empty string.
        /// </summary>
        public string GetIoddProductIdIfScanProductIdIsEmpty(IoddVersion ioddVersion, uint vendorId, uint deviceId)
        {
            var deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.ProfileRevision == ioddVersion.GetDisplayName() && x.VendorId == vendorId && x.DeviceId == deviceId);
            if (deviceRow == null)
            {
                return string.Empty;
            }

            var productRow = DB.Database.IODD_W_Products.Where(x => x.DeviceId == deviceRow.Id);
            if (productRow.Count() == 1)
            {
                return productRow.First().ProductId;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same effect as ClearAll.
        /// </summary>
        public bool ResetAll()
        {
            return ClearAll();
        }

        /// <summary>
        /// Clears every IODD table through DB.ClearAllIodd and always reports true.
        /// </summary>
        public bool ClearAll()
        {
            DB.ClearAllIodd();

            return true;
        }

        /// <summary>
        /// Names and version come from the parsed XML rather than the device row, so it throws for
        /// an unfinished import; success is always true. The icon is copied into a new Bitmap and
        /// the loaded image is disposed unless it is Resources.Unknown by reference; the caller
        /// gets the copy.
        /// </summary>
        public (bool Success, string vendorName, string productVersion, string deviceFamily, string productName, Image image) GetFileManagerInformation(long deviceId, bool isDeveloper)
        {
            var device = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            var desc = GetIOLinkDeviceDescription(deviceId);
            bool success = true;
            string vendorName = desc.DeviceBasicInfo.VendorName;
            string productVersion = desc.DeviceBasicInfo.IoddVersion.ToString();
            string deviceFamily = desc.DeviceBasicInfo.DeviceFamily;
            string productName = desc.DeviceBasicInfo.DeviceName;
            Image image = GetProductListIcon(deviceId);
            if (image != null)
            {
                Bitmap tmpImage = new Bitmap(image);
                tmpImage.MakeTransparent(Color.Transparent);
                if (image != Resources.Unknown)
                {
                    image.Dispose();
                }
                image = tmpImage;
            }
            return (success, vendorName, productVersion, deviceFamily, productName, image);
        }

        /// <summary>
        /// Removes the device through DB.RemoveIodd; an unknown id does nothing.
        /// </summary>
        public void RemoveRow(long deviceId)
        {
            var device = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            if (device != null)
            {
                DB.RemoveIodd(device.Id);
            }
        }

        /// <summary>
        /// Finds the device by the version triple, compared through GetDisplayName, and removes it;
        /// no match does nothing.
        /// </summary>
        public void RemoveRow(IIoddDevice ioddUnique)
        {
            var device = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.VendorId == ioddUnique.VendorId && x.DeviceId == ioddUnique.DeviceId && x.ProfileRevision == ioddUnique.Version.GetDisplayName());
            if (device != null)
            {
                DB.RemoveIodd(device.Id);
            }
        }

        #endregion


        #region [Private Method]

        /// <summary>
        /// Removes any stored device with the same vendor id, device id and revision first, so a
        /// re-import replaces it. It then builds a new row from the parser but does not add it;
        /// Import adds it after the dependent rows.
        /// </summary>
        private void Import_IODD_W_Device(string fileName, bool isDeveloper, out IODD_W_Device deviceRow)
        {
            deviceRow = null;

            var row = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.VendorId == _ioddParser.VendorId && x.DeviceId == _ioddParser.DeviceId && x.ProfileRevision == _ioddParser.Version.ToString());
            if (row != null)
            {
                DB.RemoveIodd(row.Id);
            }

            int autoId = DB.Database.IODD_W_Devices.GetAutoId();

            deviceRow = new IODD_W_Device()
            {
                Id = autoId,
                VendorId = (int)_ioddParser.VendorId,
                DeviceId = (int)_ioddParser.DeviceId,
                ProfileRevision = _ioddParser.Version.ToString(),
                FileName = fileName,
                VendorName = _ioddParser.VendorName,
                DeviceFamily = _ioddParser.DeviceFamily,
                DeviceName = _ioddParser.DeviceName,
                CycleTime = _ioddParser.CycleTime,
                DataStorage = _ioddParser.DataStorageActiveState.ToString(),
                VendorLogo = _ioddParser.VendorLogoName,
                Lock = isDeveloper ? 1 : 0
            };
        }

        /// <summary>
        /// The new completion row starts at IsComplete 0, so guarded getters keep throwing until
        /// SetCompleted is called.
        /// </summary>
        private void Import_IODD_W_Complete(ref IODD_W_Device deviceRow)
        {
            int autoId = DB.Database.IODD_W_Completes.GetAutoId();

            var completeRow = new IODD_W_Complete()
            {
                Id = autoId,
                DeviceId = deviceRow.Id,
                IsComplete = 0,
            };

            DB.Database.IODD_W_Completes.Add(completeRow);
        }

        /// <summary>
        /// Adds one product row per variant, linked through the device row Id; the name and text
        /// come from the variants' Name and Description values.
        /// </summary>
        private void Import_IODD_W_Product(DeviceVariant_t deviceVariant, ref IODD_W_Device deviceRow)
        {
            var deviceId = deviceRow.Id;

            var autoId = DB.Database.IODD_W_Products.GetAutoId();

            var productRow = new IODD_W_Product()
            {
                Id = autoId,
                DeviceId = deviceId,
                ProductId = deviceVariant.ProductId,
                ProductName = deviceVariant.Name.Value,
                ProductText = deviceVariant.Description.Value,
                DeviceSymbol = deviceVariant.DeviceSymbol,
                DeviceIcon = deviceVariant.DeviceIcon
            };

            DB.Database.IODD_W_Products.Add(productRow);
        }

        /// <summary>
        /// True only when the first completion row of the device has IsComplete 1; a missing row
        /// gives null through ?. and so false.
        /// </summary>
        private bool CheckImportComplete(long deviceId)
        {
            bool isSuccess = false;

            if (DB.Database.IODD_W_Completes.FirstOrDefault(x => x.DeviceId == deviceId)?.IsComplete == 1)
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Checks for DESCRIPTION_PATH_IODD/&lt;FileName&gt;/&lt;FileName&gt;.xml, e.g.
        /// ".../Sensor/Sensor.xml", and returns false for an unknown device.
        /// </summary>
        private bool CheckFileExistInFolder(long deviceId)
        {
            IODD_W_Device deviceRow = DB.Database.IODD_W_Devices.FirstOrDefault(x => x.Id == deviceId);

            if (deviceRow == null)
            {
                return false;
            }

            var fileName = deviceRow.FileName;

            return File.Exists(Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, fileName, fileName + ".xml"));
        }

        #endregion
    }
}
