/*
 * Inspects, installs, lists and removes device description files of the DDF, EIPEDS and IODD kinds
 * through one static class, whose four database operators are created once and shared by every
 * call. A caller first asks GetInstallInformation to parse a file and mark it Checked when it is
 * readable and not yet registered. Install then registers the file with its type operator, records
 * the device id with the dia operator, and copies the file and its images into the library folders
 * under ProjectInfo paths. GetUninstalledList reads the registered devices back with images scaled
 * to 100 pixels high, and Uninstall removes their rows. ImportAttachDescriptionFile installs IODD
 * files found in a project folder, then saves and reloads the dia database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Parser;
using Obledex.PLC.DescriptionFile.RepositoryOperator;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using TEConcept.IOLink.IODD.Types;

namespace Obledex.PLC.DescriptionFile.Manager
{
    /// <summary>
    /// Holds no instance state; all state is in the static operator fields below, so every caller
    /// in the process sees the same database objects.
    /// </summary>
    public static class FileManagerOperator
    {
        /// <summary>
        /// Name of the subfolder, under a project folder, that ImportAttachDescriptionFile searches
        /// for attached description files.
        /// </summary>
        public static readonly string AttachedDescriptionFileFolderName = "Description File";
        /// <summary>
        /// One operator per file type plus the dia operator, which tracks device ids across types;
        /// all four are built once when the class is first used and reused by every method.
        /// </summary>
        private static DdfDbOperator _ddfDbOperator = new DdfDbOperator(false);
        private static EdsDbOperator _edsDbOperator = new EdsDbOperator(false);
        private static DiaDbOperator _diaDbOperator = new DiaDbOperator(false);
        private static IoddDbOperator _ioddDbOperator = new IoddDbOperator(false);

        /// <summary>
        /// Get device information from files.
        /// </summary>
        /// <param name="fileType">File type code.</param>
        /// <param name="filePath">File path.</param>
        public static List<FileInformation> GetFileInformation(FileTypeCode fileType, string filePath)
        {
            // Only the IODD case adds an entry, so any other file type yields an empty list rather
            // than null.
            List<FileInformation> fileInfoList = new List<FileInformation>();
            switch (fileType)
            {
                case FileTypeCode.IODD:
                    FileInformation iODDFileInfo = new FileInformation();
                    // This constructor takes no message out parameter, unlike the other IoddParser
                    // uses in this class, so parse problems are not reported here.
                    IoddParser iODDParser = new IoddParser(filePath);
                    iODDFileInfo.FileInfo = iODDParser.GetIoddFileInfo();
                    fileInfoList.Add(iODDFileInfo);
                    break;
                default:
                    break;
            }
            return fileInfoList;
        }


        /// <summary>
        /// Read file information for installation.
        /// </summary>
        /// <param name="fileType">File type code.</param>
        /// <param name="filePath">File path.</param>
        public static FileManagerInformation GetInstallInformation(FileTypeCode fileType, string filePath)
        {
            // The entry starts from the file path; each case below fills in the vendor, version,
            // series and name, and sets Checked only when the file can be installed.
            FileManagerInformation installInfo = new FileManagerInformation(filePath);
            switch (fileType)
            {
                // EIPEDS path: parse, stop on a parse error, fill in the display fields, then
                // reject devices that are already registered.
                case FileTypeCode.EIPEDS:
                    EdsParserNew edsParser = new EdsParserNew(filePath);
                    bool edsResult;
                    var edsInfoResult = edsParser.GetEipEdsInfo();
                    edsResult = edsInfoResult.Result;

                    // A file that cannot be parsed is marked both unchecked and read-only, while a
                    // duplicate further down is only unchecked; callers can use IsReadOnly to tell
                    // the two apart.
                    if (!edsResult)
                    {
                        installInfo.Checked = false;
                        installInfo.IsReadOnly = true;
                        installInfo.Message = edsInfoResult.ErrorMessage;
                        return installInfo;
                    }

                    var edsInfo = edsInfoResult.ReturnValue;
                    installInfo.VendorName = edsInfo.Device.VendName;
                    // Version is built as major and minor revision joined by a dot, for example
                    // MajRev 2 and MinRev 5 give "2.5".
                    installInfo.Version = edsInfo.Device.MajRev + "." + edsInfo.Device.MinRev;
                    installInfo.DeviceSeries = edsInfo.Device.ProdTypeStr;
                    installInfo.DeviceName = edsInfo.Device.ProdName;

                    // The unique device object is kept on the entry so that CheckFileExist, and
                    // later Uninstall, can identify the device.
                    installInfo.GetDeviceUnique = edsParser.GetEdsDevice();
                    if (CheckFileExist(fileType, installInfo.GetDeviceUnique))
                    {
                        installInfo.Checked = false;
                        installInfo.Message = Language.FileManager.DeviceExist;
                        return installInfo;
                    }

                    // Reached only when parsing succeeded and no matching device is registered.
                    installInfo.Checked = true;
                    break;
                case FileTypeCode.DDF:

                    // The constructor reports problems through ddfMessage; any non-empty message
                    // is treated as a failed parse and the file is marked read-only.
                    DdfParser ddfParser = new DdfParser(filePath, out var ddfMessage);
                    if (!string.IsNullOrEmpty(ddfMessage))
                    {
                        Log.Write(Level.Error, filePath + "," + ddfMessage);
                        installInfo.Checked = false;
                        installInfo.IsReadOnly = true;
                        installInfo.Message = ddfMessage;
                        return installInfo;
                    }

                    // CheckFileConfirm is a second validation step after a successful parse; a
                    // false result is handled the same way as a parse error.
                    try
                    {
                        var resultConfirm = ddfParser.CheckFileConfirm();
                        if (!resultConfirm.Result)
                        {
                            installInfo.Checked = false;
                            installInfo.IsReadOnly = true;
                            installInfo.Message = resultConfirm.ErrorMessage;
                            Log.Write(Level.Error, resultConfirm.ErrorMessage);
                            return installInfo;
                        }
                    }
                    catch (Exception e)
                    {
                        // On an exception the entry is returned with only what its constructor
                        // set, since Checked and Message were not yet assigned on this path.
                        return installInfo;
                    }
                    //Get ddf info.
                    if (!ddfParser.GetDdfInfo(out var ddfInfo, out string messageDdfInfo))
                    {
                        installInfo.Checked = false;
                        installInfo.Message = messageDdfInfo;
                        return installInfo;
                    }

                    // Each supported backplane and power id is stored with "0001" in front, for
                    // example a ModuleID of "A2" is added as "0001A2".
                    installInfo.SupportBackplaneFileList.AddRange(ddfInfo.UserDefine.SupportBackplaneList.Select(x => "0001" + x.ModuleID));
                    installInfo.SupportPowerFileList.AddRange(ddfInfo.UserDefine.SupportPowerList.Select(x => "0001" + x.PowerId));

                    //Set device information.
                    installInfo.VendorName = "Contoso Automation Co.";
                    // The vendor name on the line above is a fixed literal for every DDF, while
                    // version, series and product type come from the parser.
                    installInfo.Version = ddfParser.GetLasteVersion();
                    installInfo.DeviceSeries = ddfParser.GetProdSeries();
                    installInfo.DeviceName = ddfParser.GetProdType();
                    // The DDF image is copied with ImageRemovingBackgrounds and then scaled to a
                    // height of 100 pixels, keeping the aspect ratio with integer division.
                    var srcImage = ImageRemovingBackgrounds(ddfParser.GetDdfImage());
                    // Example: a 300 by 150 source gives 300 * 100 / 150 = 200, so a 200 by 100
                    // bitmap; a 150 by 400 source gives 37 by 100.
                    var destImage = new Bitmap(srcImage, srcImage.Width * 100 / srcImage.Height, 100);
                    installInfo.Image = destImage;
                    installInfo.GetDeviceUnique = ddfParser.GetUniqueAttridute();

                    // Same duplicate rule as the EIPEDS case: the device is marked unchecked with
                    // the "device exists" message but stays editable.
                    if (CheckFileExist(fileType, installInfo.GetDeviceUnique))
                    {
                        installInfo.Checked = false;
                        installInfo.Message = Language.FileManager.DeviceExist;
                        return installInfo;
                    }

                    installInfo.Checked = true;
                    break;
                case FileTypeCode.IODD:
                    // IODD path: any message from the parser constructor marks the file as
                    // unreadable and read-only.
                    IoddParser ioddParser = new IoddParser(filePath, out var ioddMessage);
                    if (!string.IsNullOrEmpty(ioddMessage))
                    {
                        installInfo.Checked = false;
                        installInfo.IsReadOnly = true;
                        installInfo.Message = ioddMessage;
                        return installInfo;
                    }
                    installInfo.VendorName = ioddParser.VendorName;
                    installInfo.Version = ioddParser.Version.ToString();
                    installInfo.DeviceSeries = ioddParser.DeviceFamily;
                    installInfo.DeviceName = ioddParser.DeviceName;

                    // The unique device is kept on the entry even though the duplicate test below
                    // does not use it.
                    installInfo.GetDeviceUnique = ioddParser.IoddDevice;

                    // IODD duplicates are detected by file path through the IODD operator, not
                    // through CheckFileExist, which returns true for every IODD request.
                    if (_ioddDbOperator.CheckFileIsAlreadyExists(filePath))
                    {
                        installInfo.Checked = false;
                        installInfo.Message = Language.FileManager.DeviceExist;
                        return installInfo;
                    }
                    installInfo.Checked = true;
                    break;
                // Unknown file types return the entry exactly as its constructor built it, with
                // Checked not set here.
                default:
                    break;
            }
            return installInfo;
        }

        /// <summary>
        /// The dia database is reloaded before the folder checks, so it is refreshed even when the
        /// project folder or its attached folder is missing.
        /// </summary>
        public static void ImportAttachDescriptionFile(string projectFolderPath)
        {
            _diaDbOperator.ReloadDb();
            if (!Directory.Exists(projectFolderPath))
                return;
            // Attached files are expected in the "Description File" subfolder; without it nothing
            // is imported and nothing is saved.
            var descriptionFilaFolderPath = Path.Combine(projectFolderPath, AttachedDescriptionFileFolderName);
            if (!Directory.Exists(descriptionFilaFolderPath))
                return;

            // Only IODD files are imported from the attached folder.
            ImportAttachDescriptionFile(FileTypeCode.IODD, descriptionFilaFolderPath);
            //Save db
            SaveDb();
            ReloadDb();
        }

        
        /// <summary>
        /// Reloads only the dia database; the DDF, EDS and IODD operators are not reloaded here.
        /// </summary>
        public static void ReloadDb()
        {
            _diaDbOperator.ReloadDb();
        }

        /// <summary>
        /// Saves only the dia database.
        /// </summary>
        public static void SaveDb()
        {
            _diaDbOperator.SaveDb();
        }

        /// <summary>
        /// Appends one read-only, unchecked child entry per device variant in the IODD file, each
        /// tied to parentId; the caller's list is extended in place and nothing is cleared.
        /// </summary>
        public static void GetInstallIoddChildInformation(int parentId, string filePath, ref List<FileManagerInformation> ioddInfoList)
        {
            // The parser message is not checked here, so this method assumes the file has already
            // passed GetInstallInformation.
            IoddParser ioddParser = new IoddParser(filePath, out string ioddMessage);
            foreach (var deviceVariant_t in ioddParser.IOLinkDeviceDescription.DeviceBasicInfo.DeviceVariantCollection.DeviceVariants)
            {
                // Child entries are built from the parent id, which links them to the entry they
                // belong to.
                FileManagerInformation installInfo = new FileManagerInformation(parentId)
                {
                    Checked = false,
                    IsReadOnly = true,
                    DeviceName = deviceVariant_t.Name.Value
                };
                // The icon image is used only when the variant names an icon and the parser can
                // load it.
                if (!String.IsNullOrEmpty(deviceVariant_t.DeviceIcon) &&
                    ioddParser.GetDeviceImage(deviceVariant_t.DeviceIcon) != null)
                {
                    // The image is fetched and passed through ImageRemovingBackgrounds three
                    // times: once for the source bitmap, once for its width and once for its
                    // height, then scaled to 100 pixels high.
                    Bitmap destImage = new Bitmap(
                        ImageRemovingBackgrounds(ioddParser.GetDeviceImage(deviceVariant_t.DeviceIcon)),
                        ImageRemovingBackgrounds(ioddParser.GetDeviceImage(deviceVariant_t.DeviceIcon)).Width * 100 /
                        ImageRemovingBackgrounds(ioddParser.GetDeviceImage(deviceVariant_t.DeviceIcon)).Height,
                        100);
                    installInfo.Image = destImage;
                }

                // Runs when the variant names a symbol or no icon was found, so a loadable symbol
                // replaces the icon; the icon remains only if no symbol image loads.
                if (!String.IsNullOrEmpty(deviceVariant_t.DeviceSymbol) || installInfo.Image == null)
                {
                    if (ioddParser.GetDeviceImage(deviceVariant_t.DeviceSymbol) != null)
                    {
                        Bitmap destImage = new Bitmap(
                            ImageRemovingBackgrounds(ioddParser.GetDeviceImage(deviceVariant_t.DeviceSymbol)),
                            ImageRemovingBackgrounds(ioddParser.GetDeviceImage(deviceVariant_t.DeviceSymbol)).Width *
                            100 /
                            ImageRemovingBackgrounds(ioddParser.GetDeviceImage(deviceVariant_t.DeviceSymbol))
                                .Height,
                            100);
                        installInfo.Image = destImage;
                    }

                }
                // Every variant is added, with or without an image.
                ioddInfoList.Add(installInfo);
            }
        }


        /// <summary>
        /// Check is file exist.
        /// </summary>
        /// <param name="fileType">File type code.</param>
        /// <param name="fileInfo">file infomation.</param>
        public static bool CheckFileExist(FileTypeCode fileType, IFileInfo fileInfo)
        {
            // Answers whether a device is already registered, based on the unique object produced
            // by the parsers.
            switch (fileType)
            {
                case FileTypeCode.DDF:
                    // The DDF check needs a DdfDevice; any other object, including null, is logged
                    // and treated as not registered.
                    if (!(fileInfo is DdfDevice ddfUnique))
                    {
                        Log.Write(Level.Error, "Can not find unique in DDF.");
                        return false;
                    }
                    else
                    {
                        // The lookup is delegated to the DDF operator, which compares against the
                        // registered devices.
                        if (_ddfDbOperator.CheckFileIsAlreadyExists(ddfUnique))
                            return true;
                        else
                            return false;
                    }

                case FileTypeCode.EIPEDS:
                    // Same pattern for EIPEDS: the object must be an EdsDevice, otherwise the
                    // result is false after logging.
                    if (!(fileInfo is EdsDevice edsUnique))
                    {
                        Log.Write(Level.Error, "Can not find unique in DDF.");
                        return false;
                    }
                    else
                    {
                        if (_edsDbOperator.CheckFileIsAlreadyExists(edsUnique))
                            return true;
                        else
                            return false;
                    }

                // IODD always reports true here; GetInstallInformation performs its own IODD
                // duplicate check by file path instead.
                case FileTypeCode.IODD:
                    return true;
                default:
                    Log.Write(Level.Warn, "Type wrong.");
                    return false;
            }
        }

        /// <summary>
        /// Install.
        /// </summary>
        /// <param name="fileType">File type code.</param>
        /// <param name="filePath">File path.</param>
        /// <returns>Install result.</returns>
        public static bool Install(FileTypeCode fileType, string filePath, bool isDeveloper = true)
        {
            
            // result records whether a matching device of the other type was found, which decides
            // which dia import method is called.
            bool result = false;
            string destPath = string.Empty;
            string destFileName = string.Empty;
            switch (fileType)
            {
                // DDF install: register the file, link it with a matching registered EDS device if
                // there is one, mark it completed, then copy files.
                case FileTypeCode.DDF:
                    var directoryPath = Path.GetDirectoryName(filePath);
                    destFileName = Path.GetFileName(filePath);
                    string destIconName = Path.GetFileNameWithoutExtension(filePath) + ".png";
                    // The icon name is the file name with a .png extension, for example
                    // "Module.ddf" gives "Module.png"; ddfId identifies the new row for the later
                    // steps.
                    if (!_ddfDbOperator.Import(filePath, destFileName, destIconName, isDeveloper, out var ddfId))
                    {
                        Log.Write(Level.Warn, "Cannot import file " + destFileName + "!");
                        // A failed import removes rows left unfinished, so a half-written DDF
                        // record does not remain.
                        _ddfDbOperator.DeleteIncompleteEntries();
                        return false;
                    }
                    // Lists the registered EDS device ids and the EDS identities this DDF refers
                    // to; the two are matched below.
                    var edsDeviceIdList = _diaDbOperator.GetEdsDeviceIdList();
                    var edsListInDdf = _ddfDbOperator.GetEdsListInDdf(ddfId);
                    // Without any registered EDS device the DDF is recorded on its own.
                    if (edsDeviceIdList.Any())
                    {
                        foreach (var edsDeviceId in edsDeviceIdList)
                        {
                            var edsUnique = new EdsDevice();
                            // An EDS id whose unique attribute cannot be read is skipped.
                            if (!_edsDbOperator.GetUniqueAttribute(edsDeviceId, out edsUnique)) continue;

                            // An EDS device matches when all five fields agree: vendor code,
                            // product type, product code, major and minor revision.
                            if (edsListInDdf.FirstOrDefault(x => x.VendCode == edsUnique.VendCode && x.ProdType == edsUnique.ProdType && x.ProdCode == edsUnique.ProdCode && x.MajRev == edsUnique.MajRev && x.MinRev == edsUnique.MinRev) != null)
                            {
                                result = true;

                                // Only the first matching EDS device is used; the DDF id is
                                // recorded after it and the loop stops.
                                if (!_diaDbOperator.ImportDdfDeviceIdAfterEdsDeviceId(edsDeviceId, ddfId))
                                {
                                    return false;
                                }

                                break;
                            }
                        }

                        // No EDS device matched, so the DDF id is recorded on its own as in the
                        // empty case.
                        if (!result)
                        {
                            if (!_diaDbOperator.ImportDdfDeviceId(ddfId))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (!_diaDbOperator.ImportDdfDeviceId(ddfId))
                        {
                            return false;
                        }
                    }

                    // The row is marked completed only after the dia record succeeds; the dia view
                    // is refreshed before the files are copied.
                    _ddfDbOperator.SetCompleted(ddfId);
                    _diaDbOperator.Refresh();

                    // The copy overwrites destFileName through its out parameter; success jumps to
                    // the shared Success case, which returns true.
                    if (CopyFileToAssignedFolder(fileType, filePath, out destFileName)) goto case FileTypeCode.Success;
                    Log.Write(Level.Error,
                        "Cannot copy files required by " + Path.GetFileName(filePath));
                    return false;
                case FileTypeCode.IODD:
                    // The returned object carries a success flag, an error message and the new row
                    // id in ReturnValue.
                    var ioddResult = _ioddDbOperator.Import(filePath, isDeveloper);
                    if (!ioddResult.Result)
                    {
                        //remove record from db.
                        _ioddDbOperator.RemoveRow(ioddResult.ReturnValue);
                        Log.Write(Level.Error, ioddResult.ErrorMessage);
                        return false;
                    }

                    // If the dia record fails, the IODD row is removed through the dia operator
                    // before returning false.
                    if (!_diaDbOperator.ImportIoddDeviceId(ioddResult.ReturnValue))
                    {
                        _diaDbOperator.RemoveIoddRow(ioddResult.ReturnValue);
                        Log.Write(Level.Warn, "File fail !");
                        return false;
                    }

                    // As for DDF, the row is marked completed only after the dia record exists.
                    _ioddDbOperator.SetCompleted(ioddResult.ReturnValue);
                    _diaDbOperator.Refresh();

                    // CopyFileToFolder returns nothing, so this branch reports success once the
                    // database steps pass; the folder name comes from the new row id.
                    CopyFileToFolder(FileTypeCode.IODD, filePath, ioddResult.ReturnValue);
                    goto case FileTypeCode.Success;
                case FileTypeCode.EIPEDS:
                    // EIPEDS install: the icon name is the file name with a .bmp extension, for
                    // example "Adapter.eds" gives "Adapter.bmp".
                    destFileName = Path.GetFileName(filePath);
                    string destEDSIconName = Path.GetFileNameWithoutExtension(filePath) + ".bmp";
                    destPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, destFileName);
                    // The importer reads the source file; the file is copied into the library only
                    // after registration succeeds, further down.
                    var (edsImportResult, edsId) = _edsDbOperator.Import(filePath, destFileName, destEDSIconName, isDeveloper, out var edsDevice);
                    if (!edsImportResult)
                    {
                        Log.Write(Level.Warn, "File fail !");
                        return false;
                    }

                    // When DDF devices are registered, the EDS device is matched against the EDS
                    // identities listed across all DDF files.
                    if (_diaDbOperator.GetDdfDeviceIdList().Count > 0)
                    {
                        //Search for corresponding ddf file.
                        var ddfList = _ddfDbOperator.GetEdsListInDdf();
                        long tempid = -1;
                        long deviceId = -1;

                        // The same five-field match as the DDF branch; the first match records the
                        // EDS id against that DDF entry's Id.
                        foreach (var ddfDevice in ddfList)
                        {
                            if (edsDevice.VendCode == ddfDevice.VendCode && edsDevice.ProdType == ddfDevice.ProdType && edsDevice.ProdCode == ddfDevice.ProdCode && edsDevice.MajRev == ddfDevice.MajRev && edsDevice.MinRev == ddfDevice.MinRev)
                            {
                                result = true;
                                tempid = edsId;
                                deviceId = ddfDevice.Id;
                                // A failed record for a matching DDF entry ends the install with
                                // false rather than trying further entries.
                                if (_diaDbOperator.ImportEdsDeviceId(deviceId, tempid))
                                {
                                    break;
                                }

                                Log.Write(Level.Warn, "File fail !");
                                return false;
                            }
                        }

                        // No DDF entry matched, so the EDS id is recorded with
                        // ImportEdsDeviceIdFirst, as when no DDF devices exist.
                        if (!result)
                        {
                            if (!_diaDbOperator.ImportEdsDeviceIdFirst(edsId))
                            {
                                Log.Write(Level.Warn, "File fail !");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (!_diaDbOperator.ImportEdsDeviceIdFirst(edsId))
                        {
                            Log.Write(Level.Warn, "File fail !");
                            return false;
                        }
                    }
                    
                    // The dia view is refreshed before copying; a failed copy returns false after
                    // the records are already in place.
                    _diaDbOperator.Refresh();

                    // For EIPEDS the copy writes the destination as the file name plus ".eds" into
                    // destFileName.
                    if (CopyFileToAssignedFolder(fileType, filePath, out destFileName))
                        goto case FileTypeCode.Success;
                    Log.Write(Level.Error, "File Error");
                    return false;
                // Shared exit reached through goto from each successful branch.
                case FileTypeCode.Success:
                    return true;
                default:
                    Log.Write(Level.Warn, "Type wrong.");
                    return false;
            }
        }




        /// <summary>
        /// Get list of device unstalled.
        /// </summary>
        /// <param name="fileType">File type code.</param>
        public static List<FileManagerInformation> GetUninstalledList(FileTypeCode fileType)
        {
            // Builds one entry per device id that the dia operator lists for the given type;
            // unknown types give an empty list.
            List<FileManagerInformation> resultList = new List<FileManagerInformation>();

            switch (fileType)
            {
                case FileTypeCode.EIPEDS:
                    // Each EIPEDS field is read from the EDS operator by device id, and the unique
                    // device object is kept for Uninstall.
                    foreach (var deviceId in _diaDbOperator.GetDeviceIdListByFileType(fileType))
                    {
                        FileManagerInformation info = new FileManagerInformation()
                        {
                            DeviceName = _edsDbOperator.GetDeviceName(deviceId),
                            VendorName = _edsDbOperator.GetVendorName(deviceId),
                            Version = _edsDbOperator.GetVersion(deviceId),
                            DeviceSeries = _edsDbOperator.GetDeviceSeries(deviceId),
                            GetDeviceUnique = _edsDbOperator.GetEdsDevice(deviceId),
                        };
                        // The product list icon is scaled to 100 pixels high like the other
                        // images; devices without an icon get no image.
                        if (_edsDbOperator.GetProductListIcon(deviceId) != null)
                        {
                            Bitmap destImage = new Bitmap(
                                ImageRemovingBackgrounds(_edsDbOperator.GetProductListIcon(deviceId)),
                                ImageRemovingBackgrounds(_edsDbOperator.GetProductListIcon(deviceId)).Width * 100 /
                                ImageRemovingBackgrounds(_edsDbOperator.GetProductListIcon(deviceId)).Height,
                                100);
                            info.Image = destImage;
                        }

                        resultList.Add(info);
                    }
                    break;
                case FileTypeCode.DDF:
                    foreach (var deviceId in _diaDbOperator.GetDeviceIdListByFileType(fileType))
                    {
                        // DDF entries use the same fixed vendor literal as GetInstallInformation;
                        // the other fields come from the DDF operator.
                        FileManagerInformation info = new FileManagerInformation()
                        {
                            DeviceName = _ddfDbOperator.GetDeviceName(deviceId),
                            VendorName = "Contoso Automation Co.",
                            Version = _ddfDbOperator.GetVersion(deviceId),
                            DeviceSeries = _ddfDbOperator.GetDeviceSeries(deviceId),
                            GetDeviceUnique = _ddfDbOperator.GetDdfDevice(deviceId)
                        };
                        // The image is the icon stored under "ProdSimIcon", one of the two icon
                        // folders that CopyFileToAssignedFolder fills.
                        if (_ddfDbOperator.GetProductIcon(deviceId, "ProdSimIcon") != null)
                        {
                            Bitmap destImage = new Bitmap(
                                ImageRemovingBackgrounds(_ddfDbOperator.GetProductIcon(deviceId, "ProdSimIcon")),
                                ImageRemovingBackgrounds(_ddfDbOperator.GetProductIcon(deviceId, "ProdSimIcon")).Width *
                                100 /
                                ImageRemovingBackgrounds(_ddfDbOperator.GetProductIcon(deviceId, "ProdSimIcon"))
                                    .Height,
                                100);
                            info.Image = destImage;
                        }

                        resultList.Add(info);
                    }
                    break;
                case FileTypeCode.IODD:
                    // IODD devices are added first, each followed by its variants, so a parent
                    // always comes before its children in the list.
                    foreach (var deviceId in _diaDbOperator.GetDeviceIdListByFileType(fileType))
                    {
                        FileManagerInformation info = new FileManagerInformation()
                        {
                            DeviceName = _ioddDbOperator.GetDeviceName(deviceId),
                            VendorName = _ioddDbOperator.GetVendorName(deviceId),
                            Version = _ioddDbOperator.GetVersion(deviceId),
                            DeviceSeries = _ioddDbOperator.GetDeviceFamily(deviceId),
                            GetDeviceUnique = _ioddDbOperator.GetIoddDevice(deviceId)
                        };

                        resultList.Add(info);

                        //Add device variant.
                        var deviceVariant_ts = _ioddDbOperator.GetDeviceVariant(deviceId);
                        foreach (DeviceVariant_t deviceVariant_t in deviceVariant_ts)
                        {
                            FileManagerInformation deviceVariantInfo = new FileManagerInformation(info.ID)
                            {
                                DeviceName = deviceVariant_t.Name.Value
                            };
                            // The variant image is looked up by device id and variant, then scaled
                            // to 100 pixels high when present.
                            if (_ioddDbOperator.GetImage(deviceId, deviceVariant_t) != null)
                            {
                                Bitmap destImage = new Bitmap(
                                    ImageRemovingBackgrounds(_ioddDbOperator.GetImage(deviceId, deviceVariant_t)),
                                    ImageRemovingBackgrounds(_ioddDbOperator.GetImage(deviceId, deviceVariant_t)).Width *
                                    100 /
                                    ImageRemovingBackgrounds(_ioddDbOperator.GetImage(deviceId, deviceVariant_t))
                                        .Height,
                                    100);
                                deviceVariantInfo.Image = destImage;
                            }


                            resultList.Add(deviceVariantInfo);
                        }
                    }
                    break;
                default:
                    break;
            }
            return resultList;
        }


        /// <summary>
        /// Uninstall.
        /// </summary>
        /// <param name="fileInfo">File information.</param>
        /// <returns>result</returns>
        public static bool Uninstall(IFileInfo fileInfo)
        {
            // Dispatches on the type carried by the file info; each case removes the row through
            // its operator and then refreshes the dia view.
            switch (fileInfo.Type)
            {
                case FileTypeCode.EIPEDS:
                    // The object is cast with as, so one that does not implement IEdsDevice is
                    // passed on as null.
                    IEdsDevice edsInfo = fileInfo as IEdsDevice;
                    _edsDbOperator.RemoveRow(edsInfo);
                    goto case FileTypeCode.Success;

                case FileTypeCode.IODD:
                    IIoddDevice ioddInfo = fileInfo as IIoddDevice;
                    _ioddDbOperator.RemoveRow(ioddInfo);
                    goto case FileTypeCode.Success;

                case FileTypeCode.DDF:
                    IDdfDevice ddfInfo = fileInfo as IDdfDevice;
                    _ddfDbOperator.RemoveRow(ddfInfo);
                    goto case FileTypeCode.Success;

                // Every removal refreshes the dia view and reports true; the operators' RemoveRow
                // calls return nothing here, so failures are not reported.
                case FileTypeCode.Success:
                    _diaDbOperator.Refresh();
                    return true;

                default:
                    Log.Write(Level.Warn, "Type wrong.");
                    return false;
            }
        }

        /// <summary>
        /// Copies an IODD file and the symbol and icon images of its variants into a folder named
        /// after the file; other types only ensure the root folder exists, and every path returns
        /// true.
        /// </summary>
        public static bool CopyFileToAssignFolder(FileTypeCode fileType, string filePath)
        {
            if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH))
            {
                DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH);
            }

            // The target is DESCRIPTION_PATH_IODD joined with the file name without extension, for
            // example "Dev-IODD1.1.xml" goes into the folder "Dev-IODD1.1".
            if (fileType == FileTypeCode.IODD)
            {
                if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH_IODD))
                {
                    DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH_IODD);
                }

                if (!Directory.Exists(Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                    Path.GetFileNameWithoutExtension(filePath))))
                {
                    DirectoryExtension.CreateAndSetEveryone(Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                        Path.GetFileNameWithoutExtension(filePath)));
                }

                FileExtension.CopyAndSetFileNotReadOnly(filePath, Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                    Path.GetFileNameWithoutExtension(filePath), Path.GetFileName(filePath)));

                // The file is parsed only to list its variants; the parser message is not checked.
                IoddParser ioddParser = new IoddParser(filePath, out var ioddMessage);

                //Copy DeviceSymbol and DeviceIcon file of device variant.
                IEnumerable<DeviceVariant_t> deviceVariantCollection = ioddParser.DeviceVariantCollection;
                // A file without a variant collection counts as done once the main file is copied.
                if (deviceVariantCollection is null) return true;
                foreach (var deviceVariantCollectionDeviceVariant in deviceVariantCollection)
                {
                    // Images are copied only when a file of exactly that name lies directly in the
                    // source folder; names pointing elsewhere are skipped.
                    if (deviceVariantCollectionDeviceVariant.DeviceSymbol != String.Empty)
                    {
                        if (GetFileInFolder(Path.GetDirectoryName(filePath),
                            deviceVariantCollectionDeviceVariant.DeviceSymbol))
                        {
                            FileExtension.CopyAndSetFileNotReadOnly(
                                Path.Combine(Path.GetDirectoryName(filePath),
                                    deviceVariantCollectionDeviceVariant.DeviceSymbol),
                                Path.Combine(
                                    Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                                        Path.GetFileNameWithoutExtension(filePath)),
                                    deviceVariantCollectionDeviceVariant.DeviceSymbol));
                        }
                    }

                    if (deviceVariantCollectionDeviceVariant.DeviceIcon != String.Empty)
                    {
                        if (GetFileInFolder(Path.GetDirectoryName(filePath),
                            deviceVariantCollectionDeviceVariant.DeviceIcon))
                        {
                            FileExtension.CopyAndSetFileNotReadOnly(
                                Path.Combine(Path.GetDirectoryName(filePath),
                                    deviceVariantCollectionDeviceVariant.DeviceIcon),
                                Path.Combine(
                                    Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                                        Path.GetFileNameWithoutExtension(filePath)),
                                    deviceVariantCollectionDeviceVariant.DeviceIcon));
                        }
                    }
                    //If is external image,only do nothing.
                }

            }

            // Returns true whether or not any image was found.
            return true;
        }

        /// <summary>
        /// Copies an installed IODD file and its images into a folder whose name the IODD operator
        /// stores for deviceId, so Install must have registered the row first.
        /// </summary>
        public static void CopyFileToFolder(FileTypeCode fileType, string filePath, long deviceId)
        {
            if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH))
            {
                DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH);
            }

            var srcDir = Path.GetDirectoryName(filePath);
            if (fileType == FileTypeCode.IODD)
            {
                // Combining a single path returns it unchanged; the IODD root folder is created
                // when missing.
                var parentPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD);
                if (!Directory.Exists(parentPath))
                {
                    DirectoryExtension.CreateAndSetEveryone(parentPath);
                }

                // folderName already holds the full destination folder path.
                var folderName = Path.Combine(parentPath, _ioddDbOperator.GetFolderName(deviceId));
                if (!Directory.Exists(Path.Combine(parentPath, folderName)))
                {
                    DirectoryExtension.CreateAndSetEveryone(Path.Combine(parentPath, folderName));
                }

                // Copies the IODD file itself into the device folder.
                FileExtension.CopyAndSetFileNotReadOnly(filePath,
                    Path.Combine(folderName, Path.GetFileName(filePath)));

                //Copy VendorLogo file.
                var vendorLogoResult = _ioddDbOperator.GetVendorLogo(deviceId);
                // The vendor logo is copied only when the operator reports one, the file exists in
                // the source folder, and both source and destination resolve inside their folders.
                if (vendorLogoResult.Result)
                {
                    // IsInFolder keeps a stored name containing ".." or a rooted path from reading
                    // or writing outside the two folders.
                    if (File.Exists(Path.Combine(srcDir, vendorLogoResult.ReturnValue)) &&
                        IsInFolder(srcDir, Path.Combine(srcDir, vendorLogoResult.ReturnValue)) &&
                        IsInFolder(folderName, Path.Combine(folderName, vendorLogoResult.ReturnValue)))
                    {
                        FileExtension.CopyAndSetFileNotReadOnly(Path.Combine(srcDir, vendorLogoResult.ReturnValue),
                            Path.Combine(folderName, vendorLogoResult.ReturnValue));
                    }

                }

                //Copy DeviceSymbol and DeviceIcon file of device variant.
                var deviceSymbolsList = _ioddDbOperator.GetDeviceSymbol(deviceId);
                // Symbol names from the database get the same existence and folder checks before
                // copying.
                if (deviceSymbolsList.Any())
                {
                    foreach (var deviceSymbol in deviceSymbolsList)
                    {
                        if (File.Exists(Path.Combine(srcDir, deviceSymbol)) &&
                            IsInFolder(srcDir, Path.Combine(srcDir, deviceSymbol)) &&
                            IsInFolder(folderName, Path.Combine(folderName, deviceSymbol)))
                        {
                            FileExtension.CopyAndSetFileNotReadOnly(Path.Combine(srcDir, deviceSymbol),
                                Path.Combine(folderName, deviceSymbol));
                        }
                    }
                }
                // The same list variable is reused for the variant icons, which follow the same
                // rules as the symbols.
                deviceSymbolsList = _ioddDbOperator.GetDeviceIcon(deviceId);
                if (deviceSymbolsList.Any())
                {
                    foreach (var deviceSymbol in deviceSymbolsList)
                    {
                        if (File.Exists(Path.Combine(srcDir, deviceSymbol)) &&
                            IsInFolder(srcDir, Path.Combine(srcDir, deviceSymbol)) &&
                            IsInFolder(folderName, Path.Combine(folderName, deviceSymbol)))
                        {
                            FileExtension.CopyAndSetFileNotReadOnly(Path.Combine(srcDir, deviceSymbol),
                                Path.Combine(folderName, deviceSymbol));
                        }
                    }
                }

                // Every file in the source folder whose name without extension contains the IODD
                // file name, ignoring case, is copied too.
                var fileNameWithoutExt = Path.GetFileNameWithoutExtension(filePath);
                foreach (var externalFilePath in Directory.GetFiles(srcDir).ToList())
                {
                    // Example: with "Dev-IODD1.1.xml", a file "dev-iodd1.1-pic.png" matches
                    // because "DEV-IODD1.1-PIC" contains "DEV-IODD1.1"; the IODD file itself
                    // matches and is copied again.
                    if (Path.GetFileNameWithoutExtension(externalFilePath).ToUpper().Contains(fileNameWithoutExt.ToUpper()))
                    {
                        FileExtension.CopyAndSetFileNotReadOnly(externalFilePath,
                            Path.Combine(folderName, Path.GetFileName(externalFilePath)));
                    }
                }
            }
        }


        /// <summary>
        /// Copy file to assigned folder.
        /// </summary>
        /// <param name="fileType">File type code.</param>
        /// <param name="filePath">File path.</param>
        /// <param name="fileName">File name.</param>
        /// <returns>Copy result.</returns>
        public static bool CopyFileToAssignedFolder(FileTypeCode fileType, string filePath, out string fileName)
        {
            // Copies a description file and its images into the library folder for its type and
            // returns through fileName the name it was stored under, which stays empty for IODD.
            if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH))
            {
                DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH);
            }

            // fileName is cleared first so every return path, including failure, assigns the out
            // parameter.
            fileName = String.Empty;

            switch (fileType)
            {
                // DDF: the file goes into DESCRIPTION_PATH_DDF under its own name, and fileName is
                // that name.
                case FileTypeCode.DDF:
                    CreateFolder(fileType);
                    fileName = Path.GetFileName(filePath);
                    var ddfSrcDir = Path.GetDirectoryName(filePath);

                    string destPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, fileName);
                    // The paths are compared as plain strings, so the copy is skipped when the
                    // file is already in the library under the same path text.
                    if (!filePath.Equals(destPath))
                    {
                        FileExtension.CopyAndSetFileNotReadOnly(filePath, destPath);
                    }

                    var iconNameWithoutExt = Path.GetFileNameWithoutExtension(filePath);

                    // Copies files from a subfolder of the source folder whose names start with
                    // the DDF file name into the subfolder of the same name in the library.
                    void Check(string folderName)
                    {
                        if (!Directory.Exists(Path.Combine(ddfSrcDir, folderName))) return;
                        var dstFolder = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, folderName);
                        var simIconDi = new DirectoryInfo(Path.Combine(ddfSrcDir, folderName));
                        // For "Module.ddf" the prefix is "Module", so "Module.png" and
                        // "Module_2.png" in the subfolder are both copied; the comparison is
                        // case-sensitive.
                        var simIconQ = simIconDi.GetFiles().Where(x => x.Name.StartsWith(iconNameWithoutExt));

                        if (simIconQ == null || !simIconQ.Any()) return;
                        foreach (var item in simIconQ)
                        {
                            var srcPath = Path.Combine(ddfSrcDir, folderName, item.Name);
                            var dstPath = Path.Combine(dstFolder, item.Name);
                            if (!srcPath.Equals(dstPath))
                            {
                                FileExtension.CopyAndSetFileNotReadOnly(srcPath, dstPath);
                            }
                        }
                    }

                    // Both icon subfolders are created by CreateFolder, so the copies have a
                    // destination even for a fresh library.
                    Check("ProdSimIcon");
                    Check("ProdNetIcon");


                    goto case FileTypeCode.Success;

                // IODD: same folder layout and variant image copying as CopyFileToAssignFolder,
                // plus the vendor logo.
                case FileTypeCode.IODD:
                    if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH_IODD))
                    {
                        DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH_IODD);
                    }

                    if (!Directory.Exists(Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                        Path.GetFileNameWithoutExtension(filePath))))
                    {
                        DirectoryExtension.CreateAndSetEveryone(Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                            Path.GetFileNameWithoutExtension(filePath)));
                    }

                    FileExtension.CopyAndSetFileNotReadOnly(filePath, Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                        Path.GetFileNameWithoutExtension(filePath), Path.GetFileName(filePath)));
                    IoddParser ioddParser = new IoddParser(filePath, out var ioddMessage);
                    // The parser message is ignored; the vendor logo name is taken straight from
                    // the parsed file.
                    var VendorLogoName = ioddParser.VendorLogoName;
                    //Copy VendorLogoName.
                    if (!String.IsNullOrEmpty(VendorLogoName))
                    {
                        if (GetFileInFolder(Path.GetDirectoryName(filePath), VendorLogoName))
                        {
                            // File.Copy with overwrite set to true replaces an existing logo;
                            // unlike the other copies it does not go through
                            // CopyAndSetFileNotReadOnly.
                            File.Copy(Path.Combine(Path.GetDirectoryName(filePath), VendorLogoName),
                                Path.Combine(
                                    Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                                        Path.GetFileNameWithoutExtension(filePath)),
                                    VendorLogoName), true);
                        }
                    }


                    // A file without variants still succeeds once the file and logo are copied.
                    var deviceVariantCollection = ioddParser.DeviceVariantCollection;
                    if (deviceVariantCollection is null) goto case FileTypeCode.Success;
                    foreach (var deviceVariantCollectionDeviceVariant in deviceVariantCollection)
                    {
                        if (deviceVariantCollectionDeviceVariant.DeviceSymbol != String.Empty)
                        {
                            if (GetFileInFolder(Path.GetDirectoryName(filePath),
                                deviceVariantCollectionDeviceVariant.DeviceSymbol))
                            {
                                FileExtension.CopyAndSetFileNotReadOnly(
                                    Path.Combine(Path.GetDirectoryName(filePath),
                                        deviceVariantCollectionDeviceVariant.DeviceSymbol),
                                    Path.Combine(
                                        Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                                            Path.GetFileNameWithoutExtension(filePath)),
                                        deviceVariantCollectionDeviceVariant.DeviceSymbol));
                            }
                        }

                        if (deviceVariantCollectionDeviceVariant.DeviceIcon != String.Empty)
                        {
                            if (GetFileInFolder(Path.GetDirectoryName(filePath),
                                deviceVariantCollectionDeviceVariant.DeviceIcon))
                            {
                                FileExtension.CopyAndSetFileNotReadOnly(
                                    Path.Combine(Path.GetDirectoryName(filePath),
                                        deviceVariantCollectionDeviceVariant.DeviceIcon),
                                    Path.Combine(
                                        Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD,
                                            Path.GetFileNameWithoutExtension(filePath)),
                                        deviceVariantCollectionDeviceVariant.DeviceIcon));
                            }
                        }
                        //If is external image,only do nothing.
                    }
                    goto case FileTypeCode.Success;


                // EIPEDS: a missing source file is the only case here that returns false.
                case FileTypeCode.EIPEDS:
                    if (!File.Exists(filePath)) return false;
                    CreateFolder(fileType);

                    var edsFileName = Path.GetFileNameWithoutExtension(filePath);
                    var edsSrcDir = Path.GetDirectoryName(filePath);

                    // The destination always has an ".eds" extension, whatever the source
                    // extension, for example "Adapter.txt" is stored as "Adapter.eds".
                    string destPathEds = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, edsFileName + ".eds");
                    var directoryInfo = new DirectoryInfo(ProjectInfo.DESCRIPTION_PATH_EIPEDS);
                    if (!filePath.Equals(destPathEds))
                    {
                        FileExtension.CopyAndSetFileNotReadOnly(filePath, destPathEds);
                    }

                    DirectoryInfo edsSrcDirInfo = new DirectoryInfo(edsSrcDir);
                    var edsSrcFiles = edsSrcDirInfo.GetFiles().ToList();
                    if (edsSrcFiles.Count != 0)
                    {
                        // Only an icon named exactly like the file with ".png" or ".bmp" is
                        // copied; when both exist, the first in directory order is used.
                        var icon = edsSrcFiles.FirstOrDefault(x => x.Name.Equals(edsFileName + ".png") || x.Name.Equals(edsFileName + ".bmp"));
                        if (icon != null)
                        {
                            var iconSrc = Path.Combine(edsSrcDir, icon.Name);
                            var iconDst = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS,
                                icon.Name);
                            if (!iconSrc.Equals(iconDst))
                            {
                                FileExtension.CopyAndSetFileNotReadOnly(Path.Combine(edsSrcDir, icon.Name),
                                    Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, icon.Name));
                            }
                        }
                    }
                    // The returned name matches the stored name, including the forced ".eds"
                    // extension.
                    fileName = edsFileName + ".eds";


                    goto case FileTypeCode.Success;

                // Shared exit for the successful copies.
                case FileTypeCode.Success:
                    return true;
                default:
                    Log.Write(Level.Warn, "Type wrong.");
                    return false;
            }
        }

        /// <summary>
        /// Create folder if not exist
        /// </summary>
        /// <param name="fileType"></param>
        private static void CreateFolder(FileTypeCode fileType)
        {
            // Creates the library folder for a type when missing; for DDF it also creates the
            // "ProdSimIcon" and "ProdNetIcon" subfolders used for its icons.
            switch (fileType)
            {
                case FileTypeCode.DDF:
                    if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH_DDF))
                    {
                        DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH_DDF);
                    }
                    var simIconFolder = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, "ProdSimIcon");
                    if (!Directory.Exists(simIconFolder))
                    {
                        DirectoryExtension.CreateAndSetEveryone(simIconFolder);
                    }
                    var netIconFolder = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, "ProdNetIcon");
                    if (!Directory.Exists(netIconFolder))
                    {
                        DirectoryExtension.CreateAndSetEveryone(netIconFolder);
                    }
                    break;
                case FileTypeCode.EIPEDS:
                    if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH_EIPEDS))
                    {
                        DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH_EIPEDS);
                    }
                    break;
                case FileTypeCode.IODD:
                    if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH_IODD))
                    {
                        DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH_IODD);
                    }
                    break;
                default:
                    Log.Write(Level.Warn, "Type wrong.");
                    return;
            }
        }


        /// <summary>
        /// Check the file is exists or not in specified folder.
        /// </summary>
        /// <param name="folderPath">Folder path.</param>
        /// <param name="fileName">File name.</param>
        private static bool GetFileInFolder(string folderPath, string fileName)
        {
            // Searches only the top level of the folder; a missing or empty folder gives false.
            if (!Directory.Exists(folderPath))
            {
                return false;
            }

            DirectoryInfo folderDirectoryInfo = new DirectoryInfo(folderPath);
            List<FileInfo> fileList = folderDirectoryInfo.GetFiles().ToList();
            if (!fileList.Any())
            {
                return false;
            }

            // The name must match exactly and case-sensitively, so "logo.PNG" does not match
            // "logo.png".
            if (fileList.Any(x => x.Name.Equals(fileName)))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Tells whether a path, after resolution, lies inside the folder.
        /// </summary>
        private static bool IsInFolder(string folderPath, string path)
        {
            // The folder is resolved to a full path, trailing separators are trimmed and exactly
            // one is added; an empty folder path stands for the current directory.
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The trailing separator stops a sibling such as "C:\src2\a.png" from matching folder
            // "C:\src"; "C:\src\..\x.png" resolves to "C:\x.png" and is rejected.
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a new bitmap copied from the image, so the caller's image is not changed.
        /// </summary>
        private static Bitmap ImageRemovingBackgrounds(Image image)
        {
            var bitmap = new Bitmap(image);

            // MakeTransparent turns every pixel equal to Color.Transparent fully transparent;
            // pixels of other colours keep their values.
            bitmap.MakeTransparent(Color.Transparent);
            return bitmap;
        }


        /// <summary>
        /// Installs every IODD file under the "IODD" subfolder of the attached folder, searching
        /// all nested folders, that the IODD operator does not already know by full path.
        /// </summary>
        private static void ImportAttachDescriptionFile(FileTypeCode fileTypeCode, string folderPath)
        {
            if (fileTypeCode == FileTypeCode.IODD)
            {
                string iodd = Path.Combine(folderPath, "IODD");
                if (!Directory.Exists(iodd))
                    return;

                // Only files ending in "-IODD1.0.1.xml" or "-IODD1.1.xml" are picked up; other
                // file names are ignored.
                var oldIODDFileFormat = "*-IODD1.0.1.xml";
                var newIODDFileFormat = "*-IODD1.1.xml";

                List<FileInfo> allIODDFileInfo = new List<FileInfo>();

                DirectoryInfo iODDDirectoryInfo = new DirectoryInfo(iodd);
                // Each pattern is searched separately and the results are joined; a file cannot
                // match both patterns.
                FileInfo[] oldIODDFilesInfo = iODDDirectoryInfo.GetFiles(oldIODDFileFormat, SearchOption.AllDirectories);
                if (oldIODDFilesInfo.Any())
                    allIODDFileInfo.AddRange(oldIODDFilesInfo);
                FileInfo[] newIODDFileInfo = iODDDirectoryInfo.GetFiles(newIODDFileFormat, SearchOption.AllDirectories);
                if (newIODDFileInfo.Any())
                    allIODDFileInfo.AddRange(newIODDFileInfo);

                if (!allIODDFileInfo.Any())
                    return;
                foreach (var fileInfo in allIODDFileInfo)
                {
                    // Install is called with isDeveloper set to true; its result is not checked,
                    // so one failed file does not stop the others.
                    if (!_ioddDbOperator.CheckFileIsAlreadyExists(fileInfo.FullName))
                    {
                        Install(FileTypeCode.IODD, fileInfo.FullName, true);
                    }
                }
            }
        }
    }
}
