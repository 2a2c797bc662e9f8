/*
 * Loads one device description (DDF) XML file into in-memory tables on Database, and answers
 * lookups over those tables for the network, device and import pages. Import gets the parsed root
 * from the parser and builds the device row first. It then adds a Complete row marked NO, one
 * version row per firmware version the parser lists, one product row per child of Product, and,
 * when UserDefine is present, user-define rows with their EDS and machine-code rows. The device
 * row is added to its table only after every step succeeds. Rows link device → version (DeviceId)
 * → product and user-define (VersionId) → machine codes and EDS (UserDefineId), and every query
 * walks that chain. Import leaves the Complete flag at NO, and DeleteIncompleteEntries removes
 * devices still at NO, so SetCompleted has to run before that cleanup for each import that should
 * stay.
 */
using AutoMapper;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Parser;
using Obledex.PLC.DescriptionFile.Repository.TableWrite;
using static Obledex.PLC.DescriptionFile.Repository.TableWrite.DB;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IProduct = Obledex.PLC.Common.Interface.DescriptionFile.IProduct;
using Product = Obledex.PLC.DescriptionFile.Structure.Product;
using Properties = Obledex.PLC.Common.Utility.Properties;
using DIA_W_Device = Obledex.PLC.DescriptionFile.Repository.TableWrite.DIA_W_Device;

namespace Obledex.PLC.DescriptionFile.RepositoryOperator
{
    /// <summary>
    /// 將描述檔讀取出來後，將各項資料放到對應的資料庫Table中
    /// </summary>
    internal sealed class DdfDbOperator
    {
        #region Property

        /// <summary>
        /// Set again by every Import call and read by ImportTable_DDF_W_Version for the firmware
        /// version list, so version rows always come from the file of the current Import call. One
        /// instance can therefore import only one file at a time.
        /// </summary>
        private DdfParser _ddfParser;
        /// <summary>
        /// Vendor name written into the Vendor or VendorName of every product-info object built for
        /// the list pages. It is a fixed constant and is not read from the DDF, so all listed
        /// products show the same vendor.
        /// </summary>
        private readonly string VENDER_OBLEDEX = "Example Automation Co., Ltd.";

        #endregion Property

        /// <param name="isReload">該次執行是 第一次載入DDF，或 重新載入(Reload)</param>
        public DdfDbOperator(bool isReload = false)
        {
        }

        #region XML轉成DB方法

        /// <summary>
        /// 讀取各XML檔，並依照使用時機塞到Schema Table對應欄位。(不新增版本，以及不修改更新Version數據)
        /// 主要用途：一般軟體運行讀取、DDF Master    新增WT_RD檔用於匯入DDI單目前於DDF Master內實作。若後續出現WT_RD相關操作，應重新設計
        /// </summary>
        /// <param name="filePath">欲加入的檔案，依DDF Master、一般讀取，PC Directory或是USB內含ddf檔。</param>
        /// <param name="fileName">用於扣除同樣產品接下來的DDF檔變化用</param>
        /// <param name="deviceId">DDF編號。失敗時為0</param>
        /// <returns>是否讀取成功</returns>
        public bool Import(string filePath, string fileName, string iconName, bool isDeveloper, out long deviceId)
        {
            // Set before any check so that each early false return reports 0. A real id is
            // assigned only on the last step.
            deviceId = 0;

            // The parser's error message is dropped. The only failure signal used here is whether
            // the parser produced a root element.
            _ddfParser = new DdfParser(filePath, out string outErrorMessage);
            if (_ddfParser.GetXmlElement() == null)
            {
                return false;
            }

            XElement elementDdfXml = _ddfParser.GetXmlElement();

            #region Product Info

            // Element looks only at direct children of the root, so a Product tag nested deeper
            // counts as missing.
            XElement elementProduct = elementDdfXml.Element("Product");

            if (elementProduct == null)
            {
                Log.Write(Level.ERROR, "Tag \"Product\" does not exist in DDF");
                return false;
            }

            // Builds the device row from the first ProdIdent found anywhere under Product and
            // removes an existing device with the same five identity values. The new row is kept
            // in a local and is not yet in DDF_W_Devices.
            if (!ImportTable_DDF_W_Device(elementProduct, fileName, iconName, isDeveloper, out DDF_W_Device row_Ddf_W_Device))
            {
                return false;
            }
            // Adds the Complete row for the new device id with IsComplete = NO. SetCompleted later
            // flips it to YES.
            if (!ImportTable_DDF_W_Complete(ref row_Ddf_W_Device))
            {
                return false;
            }
            // Version rows must exist before products are imported, because Import_DDF_W_Product
            // matches each product child to a version row by its FWVer.
            if (!ImportTable_DDF_W_Version(ref row_Ddf_W_Device))
            {
                return false;
            }

            // Fails if any product version element has no matching version row or lacks a required
            // section.
            if (!Import_DDF_W_Product(elementProduct, ref row_Ddf_W_Device))
            {
                return false;
            }

            #endregion Product Info

            #region UserDefine Information

            // UserDefine is optional. If it is present, it must contain a PLC child, otherwise the
            // whole import fails.
            XElement elementUserDefine = elementDdfXml.Element("UserDefine");

            if (elementUserDefine != null)
            {
                XElement elementPLC = elementUserDefine.Element("PLC");
                if (elementPLC == null)
                {
                    return false;
                }
                // Result here is the bool flag of MyResult. The error message built by
                // Import_DDF_W_UserDefine is not passed on.
                if (!Import_DDF_W_UserDefine(elementPLC, ref row_Ddf_W_Device).Result)
                {
                    return false;
                }
            }

            #endregion UserDefine Information

            // The device row is added last, so a lookup by this device id finds the device only
            // when every earlier step returned true.
            Database.DDF_W_Devices.Add(row_Ddf_W_Device);

            // The id comes from GetAutoId in ImportTable_DDF_W_Device, and the version, product
            // and Complete rows already refer to it.
            deviceId = row_Ddf_W_Device.Id;
            return true;
        }

        /// <summary>
        /// 設置Complete列是否已經完成
        /// </summary>
        /// <param name="ddfDeviceId"></param>
        /// <returns></returns>
        public bool SetCompleted(long ddfDeviceId)
        {
            // Only the first Complete row for the device is changed. False means no Complete row
            // was created for this id.
            DDF_W_Complete row_Complete = Database.DDF_W_Completes.FirstOrDefault(x => x.DeviceId == ddfDeviceId);
            if (row_Complete == null)
            {
                return false;
            }
            row_Complete.IsComplete = (int)_YesOrNo.YES;

            return true;
        }

        /// <summary>
        /// 刪除未完成於DDF_W_Complete的DDF
        /// 動作時間密切依賴TransactionData寫入資料後，設置DDF_W_Complete為Complete。
        /// </summary>
        public void DeleteIncompleteEntries()
        {
            // Walks every Complete row still marked NO and asks DB.RemoveDdf to remove the device
            // it points to.
            foreach (var completeRow in Database.DDF_W_Completes.FindAll(x => x.IsComplete == (int)_YesOrNo.NO))
            {
                // A Complete row whose device row is not in DDF_W_Devices is passed over, and
                // nothing is removed for it.
                var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.Id == completeRow.DeviceId);
                if (deviceRow != null)
                {
                    DB.RemoveDdf(deviceRow.Id);
                }
            }
        }

        /// <summary>
        /// 清除DDF資料庫內所有DDF資料，DDF Reload時會用到
        /// </summary>
        /// <returns></returns>
        public bool ClearAll()
        {
            // Always reports true. DB.ClearAllDdf has no result that is checked here.
            DB.ClearAllDdf();

            return true;
        }

        #endregion XML轉成DB方法

        /// <summary>
        /// 刪除設備檔
        /// </summary>
        /// <param name="ddfFileUnique">描述檔資訊</param>
        public void RemoveRow(IDdfDevice ddfFileUnique)
        {
            // The device type becomes a series prefix that is compared with StartsWith against the
            // upper-cased stored series. For example, AS300 gives "AS", which matches a stored
            // "as332". A type with no prefix gives an empty string and matches any series. The
            // other four keys must match exactly. The device is expected to exist, because .Id is
            // read from the FirstOrDefault result without a null check.
            var productSeries = GetProdSeriesByDeviceType(ddfFileUnique.ProdSeries);
            DB.RemoveDdf(Database.DDF_W_Devices.FirstOrDefault(x => x.VendorCode == ddfFileUnique.VendorCode && x.ProdClass == ddfFileUnique.ProdClass && x.ProdSeries.ToUpper().StartsWith(productSeries) && x.ProdType == ddfFileUnique.ProdType && x.ProdCode == ddfFileUnique.ProdCode).Id);
        }

        /// <summary>
        /// 從Schema資料庫取出基本資料
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns></returns>
        public IBasic GetBasic(long deviceId, string fwVer)
        {
            // Combines the device identity with two icons taken from different folders,
            // ProdNetIcon and ProdSimIcon. fwVer is passed through unchanged and is not checked
            // against the version table.
            return new Basic
            {
                Device = GetDdfDevice(deviceId),
                FWVer = fwVer,
                NetworkIcon = GetProductIcon(deviceId, "ProdNetIcon"),
                SimulateIcon = GetProductIcon(deviceId, "ProdSimIcon"),
            };
        }

        /// <summary>
        /// 由Schema資料庫取得產品資料
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns></returns>
        public IProduct GetProduct(long deviceId, string fwVer, DdfInfo baseDdfInfo = null)
        {
            // Only ProductInformation is filled. When baseDdfInfo is given, its product
            // information is the starting point used by GetProductInformation.
            return new Product
            {
                ProductInformation = GetProductInformation(deviceId, fwVer, baseDdfInfo),
            };
        }

        /// <summary>
        /// 由Schema資料中取資料並轉存至DeviceBasic
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns></returns>
        public DdfDevice GetDdfDevice(long deviceId)
        {
            // Reads the row without a null check, so deviceId must name an existing device.
            // ProdSeries goes through the prefix mapping, so a stored "AH560" becomes
            // DeviceType.AH500.
            var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            return new DdfDevice()
            {
                ProdClass = deviceRow.ProdClass,
                ProdCode = deviceRow.ProdCode,
                ProdSeries = GetDeviceTypeByProdSeries(deviceRow.ProdSeries),

                ProdType = deviceRow.ProdType,
                VendorCode = deviceRow.VendorCode
            };
        }

        /// <summary>
        /// 用DDF編號塞入DDF內檔案名稱products Figure內，取出圖片
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns>當查詢ddf失敗時，回傳null</returns>
        public Image GetProductIcon(long deviceId, string attribute)
        {
            // Returns null only when the device row is missing. A device whose icon files are
            // absent still gets the Unknown resource image.
            Image image = null;
            var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            if (deviceRow == null)
            {
                return null;
            }

            // IconName is the name passed to Import. Only its base name is kept, so "AS332T.bmp"
            // and "AS332T" both give "AS332T".
            var iconName = Path.GetFileNameWithoutExtension(deviceRow.IconName);

            // The attribute argument is used as a folder name under the DDF path. For example,
            // "ProdNetIcon" looks in <DDF path>/ProdNetIcon/AS332T.png, and then in AS332T.bmp.
            var iconFolderName = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, attribute);
            var pngFilePath = Path.Combine(iconFolderName, iconName + ".png");
            var bmpFilePath = Path.Combine(iconFolderName, iconName + ".bmp");

            // PNG is tried before BMP. If both files exist, the BMP is never read.
            if (File.Exists(pngFilePath))
            {
                // The bytes are read first and the image is built from a MemoryStream, so the file
                // is closed once it is read and only the stream backs the image. GDI+ requires
                // that stream to stay open for as long as the Image is used.
                MemoryStream memoryStream = new MemoryStream(File.ReadAllBytes(pngFilePath));
                image = Image.FromStream(memoryStream);
            }
            else if (File.Exists(bmpFilePath))
            {
                MemoryStream memoryStream = new MemoryStream(File.ReadAllBytes(bmpFilePath));
                image = Image.FromStream(memoryStream);
            }
            else
            {
                // Fallback image used when neither file exists. It is shared from the resources
                // and is not loaded from disk.
                image = Properties.Resources.Unknown;
            }
            return image;
        }

        /// <summary>
        /// 由Schema資料庫取得描述檔檔名
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns>回傳檔案名稱</returns>
        public string GetDdfFileName(long deviceId)
        {
            // Returns the fileName given to Import. The device must exist, because .FileName is
            // read from FirstOrDefault without a check.
            return Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId).FileName;
        }

        /// <summary>
        /// 取得產品的版本清單 Schema Table: DDF_W_Version
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns></returns>
        public List<string> GetVersionList(long deviceId)
        {
            // Returns every FWVer of the device in table order, which is the order the parser
            // listed them at import. A device with no version rows gives an empty list.
            var query = Database.DDF_W_Versions.Where(x => x.DeviceId == deviceId);
            var anySucceed = query.Any();

            List<string> versionList = new List<string>();
            foreach (DDF_W_Version Row in query)
            {
                versionList.Add(Row.FWVer);
            }

            return versionList;
        }

        /// <summary>
        /// 查詢義DDF品號為ID，若沒有該ID則回傳Unknown device
        /// </summary>
        /// <param name="prodCode"></param>
        /// <returns></returns>
        public MyResult<long> GetDeviceIdByProdCode(string prodCode)
        {
            // Equals is an exact, case-sensitive match on ProdCode. The first device in table
            // order wins.
            var row_Ddf_W_DevcieRow = Database.DDF_W_Devices.FirstOrDefault(x => x.ProdCode.Equals(prodCode));
            if (row_Ddf_W_DevcieRow != null)
            {
                return MyResult<long>.OK(row_Ddf_W_DevcieRow.Id);
            }
            else
            {
                // Fallback: any device whose ProdType is exactly "Unknown Device". Only when that
                // also is absent does the result fail, with an empty message.
                var unknownDeviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.ProdType.Equals("Unknown Device"));
                if (unknownDeviceRow != null)
                {
                    return MyResult<long>.OK(unknownDeviceRow.Id);
                }
                return MyResult<long>.Failure(string.Empty);
            }
        }

        /// <summary>
        /// 根據DDF_W_Version裡的DDF_Version_ID來作為篩選條件，回傳產品資訊
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns>產品資訊</returns>
        public ProductInformation GetProductInformationWithoutFwVer(long deviceId)
        {
            // The id here selects a DIA_W_Devices row, not a DDF device. Its DdfDeviceId leads to
            // the first version row of that DDF device, and that version's FWVer picks the product
            // information.
            DIA_W_Device row_Dia_W_Devices = Database.DIA_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            _ = row_Dia_W_Devices;

            DDF_W_Version row_Ddf_W_Version = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == row_Dia_W_Devices.DdfDeviceId);
            return GetProductInformation(row_Ddf_W_Version.DeviceId, row_Ddf_W_Version.FWVer);
        }

        /// <summary>
        /// 用 Vendor ID、ProdClass、ProdType、ProdCode確認是否已存在相關描述檔，用於 LoadDdf 開啟檔案
        /// </summary>
        /// <param name="ddfDevice"></param>
        /// <returns>是否重複</returns>
        public bool CheckFileIsAlreadyExists(IDdfDevice ddfDevice)
        {
            // AS300 maps to "AS" and AH500 to "AH". Any other series leaves an empty string, which
            // Contains always matches, so only vendor, class and code decide. ProdType is not
            // compared here, unlike the DdfDevice overload.
            var productSeries = string.Empty;

            if (ddfDevice.ProdSeries == DeviceType.AS300)
            {
                productSeries = "AS";
            }
            else if (ddfDevice.ProdSeries == DeviceType.AH500)
            {
                productSeries = "AH";
            }

            // The stored series is upper-cased before Contains, so "as300" matches "AS". The
            // prefix is not anchored, so it can match anywhere in the string.
            return Database.DDF_W_Devices.Any(x => x.VendorCode == ddfDevice.VendorCode && x.ProdClass == ddfDevice.ProdClass && x.ProdSeries.ToUpper().Contains(productSeries) && x.ProdCode == ddfDevice.ProdCode);
        }

        #region GetDataForNetworkSettingPage

        /// <summary>
        /// 取得CPU與NIO模組資料
        /// </summary>
        /// <returns>CPU產品資訊清單</returns>
        public IList<ICpuProductInfo> GetNetworkViewProductList()
        {
            // Product rows exist per firmware version, so a device with three version elements can
            // appear three times in this list.
            var cpuProductList = new List<ICpuProductInfo>();
            foreach (DDF_W_Product productRow in Database.DDF_W_Products)
            {
                // Kept when ProdFuncName contains "CPU" or "NIO" anywhere. For example, "CPU",
                // "CPU.NIO" and "NIO" are all kept, and "DIO" is not. The test is case-sensitive.
                if (productRow.ProdFuncName.Contains("CPU") || productRow.ProdFuncName.Contains("NIO"))
                {
                    // Each product row's version row is assumed to exist, since .DeviceId is read
                    // without a null check.
                    int deviceId = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == productRow.VersionId).DeviceId;
                    var cpuProductInfo = new CpuProductInfo
                    {
                        Vendor = VENDER_OBLEDEX,
                        ProductType = productRow.ProdFuncName,
                        ProductSeries = GetDeviceTypeByProdSeries(productRow.ProdSeries),
                        ProductName = productRow.ProdType,
                        DescriptionENG = productRow.ProdDescrName,
                        DescriptionCHT = productRow.ProdDescrNameCHT,
                        DescriptionCHS = productRow.ProdDescrNameCHS,
                        DeviceId = deviceId
                    };
                    cpuProductList.Add(cpuProductInfo);
                }
            }

            return cpuProductList;
        }

        /// <summary>
        /// 撈出Schema內容Ddf_W_Product input(不含CPU或含MIO的產品)
        /// </summary>
        /// <returns>產品資訊清單</returns>
        public IList<ICpuProductInfo> GetDeviceViewProductList()
        {
            // Keeps every product except pure CPUs. For example, "CPU" is skipped, "CPU.MIO" is
            // kept because it also contains "MIO", and "NIO" and "DIO" are kept.
            var cpuProductList = new List<ICpuProductInfo>();
            foreach (DDF_W_Product productRow in Database.DDF_W_Products)
            {
                if (productRow.ProdFuncName.Contains("CPU") && !productRow.ProdFuncName.Contains("MIO"))
                {
                    continue;
                }
                // As in the network list, a device appears once per product row, meaning once per
                // imported firmware version.
                var deviceId = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == productRow.VersionId).DeviceId;
                var cpuProductInfo = new CpuProductInfo
                {
                    Vendor = VENDER_OBLEDEX,
                    ProductType = productRow.ProdFuncName,
                    ProductSeries = GetDeviceTypeByProdSeries(productRow.ProdSeries),
                    ProductName = productRow.ProdType,
                    DescriptionENG = productRow.ProdDescrName,
                    DescriptionCHT = productRow.ProdDescrNameCHT,
                    DescriptionCHS = productRow.ProdDescrNameCHS,
                    DeviceId = deviceId
                };
                cpuProductList.Add(cpuProductInfo);
            }

            return cpuProductList;
        }

        /// <summary>
        /// 回傳夥件選單所需的資料，將排除不可出現於清單的模組類型
        /// </summary>
        /// <param name="deviceName">DDF中於ProdType所設置內容</param>
        /// <returns>存於ProductInfo的List</returns>
        public IList<ProductInfo> GetProductList(string deviceName)
        {
            // The selected device is found by exact ProdType. Candidates are then every device
            // whose stored ProdSeries contains the prefix. That test is case-sensitive, unlike the
            // upper-cased StartsWith used for the selected device.
            var expansionProductList = new List<ProductInfo>();

            var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.ProdType == deviceName);
            if (deviceRow == null) return expansionProductList;

            var prodSeries = string.Empty;

            // The target series is taken from the selected device's ProdSeries prefix. IFD devices
            // and devices of any other series have no expansion list.
            if (deviceRow.ProdSeries.ToUpper().StartsWith("AS"))
            {
                prodSeries = "AS";
            }
            else if (deviceRow.ProdSeries.ToUpper().StartsWith("AH"))
            {
                prodSeries = "AH";
            }
            else
            {
                return expansionProductList;
            }

            foreach (var device in Database.DDF_W_Devices)
            {
                if (!device.ProdSeries.Contains(prodSeries))
                {
                    continue;
                }

                // Only the first version row and its first product row of each candidate are used.
                // Both are read without a null check, so each candidate is expected to have them.
                var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == device.Id);
                var productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

                // Filters on the raw ProdFuncName. The rules differ for the AS524/AS516 hosts and
                // for the AS and AH series.
                if (!CanProductTypeAppearOnList(deviceName, prodSeries, productRow.ProdFuncName))
                {
                    continue;
                }

                var detailModuleType = DetailModuleType.UNKNOWN;

                // A dotted function name uses its first segment that is not blank and has no
                // "CPU". For example, "CPU.AIO" splits into "CPU" and "AIO", and "AIO" is looked
                // up. If every segment contains CPU or is blank, the type stays UNKNOWN.
                if (productRow.ProdFuncName.Contains("."))
                {
                    var firstValidString = productRow.ProdFuncName.Split('.').FirstOrDefault(x => !x.Contains("CPU") && !string.IsNullOrWhiteSpace(x));
                    if (firstValidString != null)
                    {
                        detailModuleType = firstValidString.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                    }
                }
                else
                {
                    detailModuleType = productRow.ProdFuncName.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                }

                var productInfo = new ProductInfo()
                {
                    VendorName = VENDER_OBLEDEX,
                    ProductType = detailModuleType,
                    ProductName = device.ProdType,
                    DeviceId = device.Id
                };

                // Power modules get no icon, and every other module type loads its network icon.
                if (detailModuleType == DetailModuleType.PWR)
                {
                    productInfo.ProductIcon = null;
                }
                else
                {
                    productInfo.ProductIcon = GetProductIcon(device.Id, "ProdNetIcon");
                }
                expansionProductList.Add(productInfo);
            }

            return expansionProductList;
        }

        /// <summary>
        /// 回傳夥件選單所需的資料，僅包含指定模組類型
        /// </summary>
        /// <param name="deviceName">DDF中於ProdType所設置內容</param>
        /// <returns>存於ProductInfo的List</returns>
        public IList<ProductInfo> GetProductListByDetailModuleType(string deviceName, DetailModuleType detailModuleType)
        {
            // Same series walk as GetProductList, but without CanProductTypeAppearOnList. A
            // candidate is kept only when its derived module type equals the requested one, and
            // every kept entry, including PWR, gets an icon.
            var expansionProductList = new List<ProductInfo>();

            var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.ProdType == deviceName);
            if (deviceRow == null) return expansionProductList;

            var prodSeries = string.Empty;
            if (deviceRow.ProdSeries.ToUpper().StartsWith("AS"))
            {
                prodSeries = "AS";
            }
            else if (deviceRow.ProdSeries.ToUpper().StartsWith("AH"))
            {
                prodSeries = "AH";
            }
            else
            {
                return expansionProductList;
            }

            foreach (var device in Database.DDF_W_Devices)
            {
                if (!device.ProdSeries.Contains(prodSeries))
                {
                    continue;
                }

                // As in GetProductList, only the first version and its first product are checked,
                // with no null check.
                var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == device.Id);
                var productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

                var compareDetailModuleType = DetailModuleType.UNKNOWN;
                // Same derivation as in GetProductList. For example, "CPU.NIO" gives the keyword
                // "NIO", and a plain "DIO" is looked up whole.
                if (productRow.ProdFuncName.Contains("."))
                {
                    var firstValidString = productRow.ProdFuncName.Split('.').FirstOrDefault(x => !x.Contains("CPU") && !string.IsNullOrWhiteSpace(x));
                    if (firstValidString != null)
                    {
                        compareDetailModuleType = firstValidString.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                    }
                }
                else
                {
                    compareDetailModuleType = productRow.ProdFuncName.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                }

                if (compareDetailModuleType != detailModuleType)
                {
                    continue;
                }

                var productInfo = new ProductInfo()
                {
                    VendorName = VENDER_OBLEDEX,
                    ProductType = detailModuleType,
                    ProductName = device.ProdType,
                    DeviceId = device.Id,
                    ProductIcon = GetProductIcon(device.Id, "ProdNetIcon")
                };

                expansionProductList.Add(productInfo);
            }

            return expansionProductList;
        }

        #endregion GetDataForNetworkSettingPage

        #region GetDataForImportDdiPage

        /// <summary>
        /// 用CPUMachineCode進行查詢是哪台機型並存在Schema.DDF.DeviceBasic.ID
        /// </summary>
        /// <param name="cpuModuleNo">CPU模組代碼</param>
        /// <returns></returns>
        public long GetDeviceIdByCpuModuleNo(string cpuModuleNo)
        {
            // Exact, case-sensitive Code match restricted to CPU-type machine codes. The chain is
            // machine code → user define → version → device.
            var cpuMachineCodeQuery = Database.DDF_W_UserDefine_MachineCodes.Where(x => x.Code.Equals(cpuModuleNo) && x.Type == MachineCodeType.CPU);
            if (cpuMachineCodeQuery.Any())
            {
                foreach (var machineCodeRow in cpuMachineCodeQuery)
                {
                    var userDefineRow = Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == machineCodeRow.UserDefineId);
                    if (userDefineRow == null)
                    {
                        // A missing link ends the whole search, not only this machine code row, so
                        // later matching codes are not tried and the result is -1.
                        break;
                    }

                    var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
                    if (versionRow == null)
                    {
                        break;
                    }

                    var deviceId = versionRow.DeviceId;
                    var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
                    if (deviceRow == null)
                    {
                        break;
                    }

                    // Returns once any version of the device has a product row. The returned id is
                    // always deviceRow.Id, because every version in this loop belongs to that
                    // device.
                    foreach (var version in Database.DDF_W_Versions.Where(x => x.DeviceId == deviceRow.Id))
                    {
                        if (Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id) != null)
                        {
                            return version.DeviceId;
                        }
                    }
                }
            }
            // -1 means no CPU machine code matched or the chain broke. Unlike the module lookup,
            // there is no Unknown Device fallback.
            return -1;
        }

        /// <summary>
        /// 用moduleMachineCode進行查詢是哪個模組並存在Schema.DDF.DeviceBasic.ID
        /// </summary>
        /// <param name="moduleMachineCode">輸入的模組機碼</param>
        /// <param name="prodSeries">輸入的系列機型</param>
        /// <returns>若找不到則回傳-1</returns>
        public long GetDeviceIdByModuleMachineCode(string moduleMachineCode, string prodSeries)
        {
            // Same chain as the CPU lookup, but for Module-type codes, and the product's
            // upper-cased ProdSeries must contain prodSeries. The argument is not upper-cased, so
            // a lower-case value such as "as" never matches.
            var moduleQuery = Database.DDF_W_UserDefine_MachineCodes.Where(x => x.Code.Equals(moduleMachineCode) && x.Type == MachineCodeType.Module);
            if (moduleQuery.Any())
            {
                foreach (var machineCodeRow in moduleQuery)
                {
                    var userDefineRow = Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == machineCodeRow.UserDefineId);
                    if (userDefineRow == null)
                    {
                        break;
                    }

                    var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
                    if (versionRow == null)
                    {
                        break;
                    }

                    var deviceId = versionRow.DeviceId;
                    var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
                    if (deviceRow == null)
                    {
                        break;
                    }

                    foreach (var version in Database.DDF_W_Versions.Where(x => x.DeviceId == deviceRow.Id))
                    {
                        if (Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id && x.ProdSeries.ToUpper().Contains(prodSeries)) != null)
                        {
                            return version.DeviceId;
                        }
                    }
                }
            }

            // Fallback for unmatched codes: the device of the first product whose ProdType is
            // "Unknown Device". -1 only when that row or its version is missing too.
            var unknownProductRow = Database.DDF_W_Products.FirstOrDefault(x => x.ProdType == "Unknown Device");
            if (unknownProductRow != null)
            {
                var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == unknownProductRow.VersionId);
                if (versionRow != null)
                {
                    return versionRow.DeviceId;
                }
            }

            return -1;
        }

        /// <summary>
        /// 設定裝置為指定機型
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns>指定設備是否未知設備</returns>
        public bool IsUnknownDevice(long deviceId)
        {
            // True when the first product row of any of the device's versions has ProdType exactly
            // "Unknown Device". A device with no versions or no products gives false.
            var versionQuery = Database.DDF_W_Versions.Where(x => x.DeviceId == deviceId);

            if (versionQuery.Any())
            {
                foreach (var version in versionQuery)
                {
                    var productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id);
                    if (productRow is object)
                    {
                        if (productRow.ProdType == "Unknown Device")
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///用ModuleID查詢是哪個模組，條件是必須是PWR
        /// </summary>
        /// <param name="prodSeries">系列機種，ex:[AS300(SyncOrigFmt = AS)、AH500(SyncOrigFmt = AH)]</param>
        /// <param name="moduleId">模組機碼</param>
        /// <returns>回傳PWR電源裝置的DeviceID</returns>
        public long GetDeviceIdByMachineCodePwr(string prodSeries, string moduleId)
        {
            // Only the first PWR machine code with this exact Code is considered, even if others
            // exist.
            long deviceId = -1;
            var machineCodeRow = Database.DDF_W_UserDefine_MachineCodes.FirstOrDefault(x => x.Code.Equals(moduleId) && x.Type == MachineCodeType.PWR);
            if (machineCodeRow == null)
            {
                return deviceId;
            }
            var userDefineRow = Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == machineCodeRow.UserDefineId);
            if (userDefineRow == null)
            {
                return deviceId;
            }
            // The product must belong to the same version as the machine code and its upper-cased
            // series must contain prodSeries, such as "AS" or "AH".
            var ddfProductbasicRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == userDefineRow.VersionId && x.ProdSeries.ToUpper().Contains(prodSeries));
            if (ddfProductbasicRow == null)
            {
                return deviceId;
            }
            // The version row gives the DDF device id. Each failed step returns the initial -1.
            var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
            if (versionRow == null)
            {
                return deviceId;
            }

            deviceId = versionRow.DeviceId;

            return deviceId;
        }

        #endregion GetDataForImportDdiPage

        /// <summary>
        /// 取得裝置描述檔敘述
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns>裝置描述檔敘述</returns>
        public string GetDeviceDescription(long deviceId)
        {
            // The two missing cases return different values: "(null)" when the device has no
            // version row, and an empty string when the first version has no product row.
            var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);
            if (versionRow == null)
            {
                return "(null)";
            }
            var productRow = Database.DDF_W_Products.Where(x => x.VersionId == versionRow.Id).FirstOrDefault();
            if (productRow == null)
            {
                return string.Empty;
            }

            // Compares the full culture name exactly. For example, "zh-TW" gives the CHT text,
            // "zh-CN" the CHS text, and "zh-HK" or "en-US" the English text. The CHT and CHS
            // columns were filled with the English text at import when the DDF had none.
            if (System.Globalization.CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
            {
                return productRow.ProdDescrNameCHT;
            }
            else if (System.Globalization.CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
            {
                return productRow.ProdDescrNameCHS;
            }
            return productRow.ProdDescrName;
        }

        #region Extra Methods

        /// <summary>
        /// 查詢舊的DDF檔案是否已存在相關描述檔
        /// </summary>
        /// <param name="device">DdfDevice</param>
        /// <returns></returns>
        public bool CheckFileIsAlreadyExists(DdfDevice device)
        {
            var productSeries = string.Empty;

            // Unlike the IDdfDevice overload, IFD9506 is recognised and ProdType must also match.
            // Any other series is logged and reported as not existing.
            switch (device.ProdSeries)
            {
                case DeviceType.AS300:
                    productSeries = "AS";
                    break;

                case DeviceType.AH500:
                    productSeries = "AH";
                    break;

                case DeviceType.IFD9506:
                    productSeries = "IFD";
                    break;

                default:
                    Log.Write(Level.ERROR, "This series of product is not supported.");
                    return false;
            }

            // Contains is case-sensitive here. A stored "as300" does not match "AS", while the
            // IDdfDevice overload upper-cases first.
            return Database.DDF_W_Devices.Any(x => x.VendorCode == device.VendorCode && x.ProdClass == device.ProdClass && x.ProdSeries.Contains(productSeries) && x.ProdType == device.ProdType && x.ProdCode == device.ProdCode);
        }

        /// <summary>
        /// 查找DDF內EDS
        /// </summary>
        /// <param name="deviceId">當下所選DDF編號</param>
        /// <returns>IList【物件欄位: EDSId、EDSFileName、PdoInEmbeded、PdoOutEmbeded】</returns>
        public List<IEds> GetEdsListInDdf(long deviceId)
        {
            // Only the first version of the device and that version's first user-define row are
            // read. EDS entries under other firmware versions are not returned.
            List<IEds> edsList = new List<IEds>();

            DDF_W_Version versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);
            // versionRow is read without a check, so the device is expected to have at least one
            // version row.
            DDF_W_UserDefine userDefineRow = Database.DDF_W_UserDefines.FirstOrDefault(x => x.VersionId == versionRow.Id);

            if (userDefineRow == null)
            {
                return edsList;
            }

            var edsQuery = Database.DDF_W_UserDefine_ExternalLink_EDSs.Where(x => x.UserDefineId == userDefineRow.Id);

            if (edsQuery == null)
            {
                return edsList;
            }

            foreach (var edsRow in edsQuery)
            {
                // Values are stored as int and cast to ushort. In an unchecked context, values
                // above 65535 wrap, so 70000 becomes 4464.
                var eds = new Eds()
                {
                    Id = (ushort)edsRow.EdsId,
                    VendCode = (ushort)edsRow.VendCode,
                    ProdType = (ushort)edsRow.ProdType,
                    ProdCode = (ushort)edsRow.ProdCode,
                    MajRev = (ushort)edsRow.MajRev,
                    MinRev = (ushort)edsRow.MinRev
                };

                edsList.Add(eds);
            }

            // Sorted by the EDS Id from the DDF, not by table order.
            return edsList.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// 取得所有DDF裡的EDS清單， Output EmbeddedEdsProperty.VendCode、EmbeddedEdsProperty.ProdType、EmbeddedEdsProperty.ProdCode、EmbeddedEdsProperty.MajRev、EmbeddedEdsProperty.MinRev，Id為所屬DDF編號
        /// </summary>
        /// <returns>EmbeddedEdsInfo</returns>
        public IList<IEds> GetEdsListInDdf()
        {
            List<IEds> edsList = new List<IEds>();

            // Walks every EDS row of every DDF and returns them in table order, unsorted.
            foreach (var edsRow in Database.DDF_W_UserDefine_ExternalLink_EDSs)
            {
                Eds eds = new Eds() { VendCode = (ushort)edsRow.VendCode, ProdType = (ushort)edsRow.ProdType, ProdCode = (ushort)edsRow.ProdCode, MajRev = (ushort)edsRow.MajRev, MinRev = (ushort)edsRow.MinRev };

                DDF_W_UserDefine userDefineRow = Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == edsRow.UserDefineId);

                var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
                // Here Id holds the owning DDF device id, cast to ushort, and not the EDS Id from
                // the file. The user-define and version rows are read without null checks.
                eds.Id = (ushort)versionRow.DeviceId;

                edsList.Add(eds);
            }
            return edsList;
        }

        /// <summary>
        ///     撈出Schema內容Ddf_W_Product input， 指定DeviceId的產品
        /// </summary>
        /// <param name="deviceId">DDF編號</param>
        /// <returns></returns>
        public CpuProductInfo GetNetworkViewProductList(long deviceId)
        {
            // Uses the first version's first product. versionRow is read without a check, so the
            // device must have a version row.
            var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);
            var cpuProduct = new CpuProductInfo();
            var productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);
            if (productRow == null)
            {
                return null;
            }

            cpuProduct.DeviceId = deviceId;

            // NIO is tested before CPU, so "CPU.NIO" is reported as NIO. A name with neither text
            // gives null, as does a device with no product row.
            if (productRow.ProdFuncName.Contains("NIO"))
            {
                cpuProduct.ProductType = "NIO";
                cpuProduct.ProductSeries = GetDeviceTypeByProdSeries(productRow.ProdSeries);
            }
            else if (productRow.ProdFuncName.Contains("CPU"))
            {
                cpuProduct.ProductType = "CPU";
                cpuProduct.ProductSeries = GetDeviceTypeByProdSeries(productRow.ProdSeries);
            }
            else
            {
                return null;
            }
            cpuProduct.Vendor = VENDER_OBLEDEX;
            cpuProduct.DescriptionENG = productRow.ProdDescrName;
            cpuProduct.DescriptionCHT = productRow.ProdDescrNameCHT;
            cpuProduct.DescriptionCHS = productRow.ProdDescrNameCHS;
            cpuProduct.ProductName = productRow.ProdType;

            return cpuProduct;
        }

        /// <summary>
        /// 從功能板名稱回傳該產品編號
        /// </summary>
        /// <param name="functionCardName">描述檔內的ProdType: ex 8B62.AH04DN</param>
        /// <returns></returns>
        public long GetFunctionCardDeviceId(string functionCardName)
        {
            long deviceId = -1;
            // Exact, case-sensitive match on the product's ProdType, for example "8B62.AH04DN".
            // The first matching product in table order decides.
            var productRow = Database.DDF_W_Products.FirstOrDefault(x => x.ProdType == functionCardName);
            if (productRow == null)
            {
                return deviceId;
            }

            long versionId = productRow.VersionId;
            var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.Id == versionId);
            if (versionRow == null)
            {
                return deviceId;
            }

            deviceId = versionRow.DeviceId;
            return deviceId;
        }

        /// <summary>
        /// Same effect as ClearAll; its result is dropped.
        /// </summary>
        public void ResetAll()
        {
            ClearAll();
        }

        /// <summary>
        /// 傳回DeviceID
        /// </summary>
        /// <param name="prodName"></param>
        /// <returns></returns>
        public long GetDeviceId(string prodName)
        {
            // Contains, not equality. "AS3" matches the first device whose ProdType includes it,
            // for example "AS332T", so a short name can pick an unintended device.
            var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.ProdType.Contains(prodName));
            if (deviceRow == null)
            {
                return -1;
            }

            return deviceRow.Id;
        }

        public string GetDeviceName(long deviceId)
        {
            // The device row must exist, because deviceRow.Id is read. A missing version or
            // product gives an empty string, and otherwise the first version's ProdType is
            // returned.
            string productName = string.Empty;

            var deviceRow = Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceRow.Id);
            if (versionRow == null)
            {
                return productName;
            }

            var productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

            if (productRow == null)
                return productName;

            productName = productRow.ProdType;

            return productName;
        }

        public string GetVersion(long deviceId)
        {
            string version = string.Empty;
            // Returns the first version row's FWVer. The device must have a version row, since
            // none is checked for.
            DDF_W_Version versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);
            version = versionRow.FWVer;

            return version;
        }

        public string GetDeviceSeries(long deviceId)
        {
            string seriesString = string.Empty;

            // Returns the raw stored series string, such as "AS300", without mapping it to
            // DeviceType. Both the version and the product rows must exist.
            DDF_W_Version versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);

            DDF_W_Product productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

            seriesString = productRow.ProdSeries;

            return seriesString;
        }

        public DeviceType GetDeviceTypeByCpuCode(string cpuCode)
        {
            // Null, empty or whitespace codes stop here before any table is read.
            if (string.IsNullOrWhiteSpace(cpuCode))
            {
                return DeviceType.Unknown;
            }

            // == on strings is an exact, ordinal match, so Code case must agree.
            DDF_W_UserDefine_MachineCode cpuMachineCode = Database.DDF_W_UserDefine_MachineCodes.FirstOrDefault(x => x.Code == cpuCode && x.Type == MachineCodeType.CPU);
            if (cpuMachineCode == null)
            {
                return DeviceType.Unknown;
            }

            DDF_W_UserDefine userDefineRow = Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == cpuMachineCode.UserDefineId);
            if (userDefineRow == null)
            {
                return DeviceType.Unknown;
            }

            // The first product of the machine code's version decides the series.
            DDF_W_Product productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == userDefineRow.VersionId);
            if (productRow == null)
            {
                return DeviceType.Unknown;
            }

            // Case-sensitive Contains, with "AS" tested before "AH". IFD series are not mapped
            // here and give Unknown, unlike GetDeviceTypeByProdSeries.
            if (productRow.ProdSeries.Contains("AS"))
            {
                return DeviceType.AS300;
            }
            else if (productRow.ProdSeries.Contains("AH"))
            {
                return DeviceType.AH500;
            }
            return DeviceType.Unknown;
        }

        /// <summary>
        /// Called only with "AS" or "AH" from GetProductList. Any other series reaches the default
        /// branch and throws.
        /// </summary>
        private static bool CanProductTypeAppearOnList(string deviceName, string prodSeries, string productType)
        {
            // The AS524/AS516 hosts accept only DIO, AIO and PWR modules, whatever the series
            // argument. For example, "NIO" is rejected there.
            if (deviceName.Contains("AS524") || deviceName.Contains("AS516"))
            {
                return productType.Contains("DIO") || productType.Contains("AIO") || productType.Contains("PWR");
            }
            else
            {
                switch (prodSeries)
                {
                    case "AS":
                        // For AS the whole name is tested, so "CPU.DIO" is rejected because it
                        // contains CPU. No segment is split off.
                        return !productType.Contains("CPU") && !productType.Contains("Unknown");

                    case "AH":
                        // For AH the first non-CPU segment is tested. For example, "CPU.NIO"
                        // becomes "NIO" and passes, "CPU.MBD" becomes "MBD" and is rejected, and
                        // "PWR" is rejected.
                        if (productType.Contains("."))
                        {
                            var firstValidString = productType.Split('.').FirstOrDefault(x => !x.Contains("CPU") && !string.IsNullOrWhiteSpace(x));
                            if (firstValidString != null)
                            {
                                productType = firstValidString;
                            }
                        }
                        return !productType.Contains("CPU") && !productType.Contains("Unknown") && !productType.Contains("MBD") && !productType.Contains("PWR");

                    default:
                        throw new NotImplementedException("Unknown series");
                }
            }
        }

        #endregion Extra Methods

        #region Table DDF_W_Device

        /// <summary>
        /// All five identity attributes come from the first ProdIdent descendant under Product,
        /// trimmed by GetAttribute. A missing or blank value is logged and fails. The row is
        /// returned through the out parameter and is added to DDF_W_Devices by Import.
        /// </summary>
        private bool ImportTable_DDF_W_Device(XElement xmlElement, string fileName, string iconName, bool isDeveloper, out DDF_W_Device ddfDeviceRow, bool isSaveChange = true)
        {
            ddfDeviceRow = null;
            if (xmlElement == null)
            {
                return false;
            }

            var vendorCode = new MyPair("VendorCode", string.Empty);
            var prodClass = new MyPair("ProdClass", string.Empty);
            var prodSeries = new MyPair("ProdSeries", string.Empty);
            var prodType = new MyPair("ProdType", string.Empty);
            var prodCode = new MyPair("ProdCode", string.Empty);

            var attributeDetect = new MyPair[] { vendorCode, prodClass, prodSeries, prodType, prodCode };
            foreach (var at in attributeDetect)
            {
                var result = GetAttribute(xmlElement, "ProdIdent", at.Key);
                if (string.IsNullOrEmpty(result))
                {
                    Log.Write(Level.ERROR, "Attribute \"" + at.Key + "\" is mandatory in the DDF specification, but there is no information in the DDF file.");
                    return false;
                }
                at.Value = result;
            }

            // Exact match on all five trimmed values. Import leaves isSaveChange at its default
            // true, so re-importing the same product replaces the earlier device.
            var foundRow = Database.DDF_W_Devices.FirstOrDefault(x => x.VendorCode == vendorCode.Value && x.ProdClass == prodClass.Value && x.ProdCode == prodCode.Value && x.ProdSeries == prodSeries.Value && x.ProdType == prodType.Value);
            if (foundRow != null && isSaveChange)
            {
                DB.RemoveDdf(foundRow.Id);
            }

            // The id is taken after the old device is removed and before the new row is added. The
            // Complete, version and product rows built next store this id as DeviceId.
            int deviceRowId = Database.DDF_W_Devices.GetAutoId();
            ddfDeviceRow = new DDF_W_Device()
            {
                Id = deviceRowId,
                VendorCode = vendorCode.Value,
                ProdClass = prodClass.Value,
                ProdSeries = prodSeries.Value,
                ProdType = prodType.Value,
                ProdCode = prodCode.Value,
                FileName = fileName,
                IconName = iconName,
                Lock = isDeveloper ? 1 : 0
            };

            return true;
        }

        #endregion Table DDF_W_Device

        #region Table Complete

        /// <summary>
        /// DDF_W_Complete Schema外鍵設置於DDF_W_Device，故更新建立第二個Table
        /// </summary>
        /// <param name="deviceRow">為設備檔並為Primary Key</param>
        /// <returns></returns>
        private bool ImportTable_DDF_W_Complete(ref DDF_W_Device deviceRow)
        {
            // Import always passes a non-null row here, because the device step has already
            // returned true.
            if (deviceRow == null)
            {
                return false;
            }

            int completeRowId = Database.DDF_W_Completes.GetAutoId();
            DDF_W_Complete completeRow = new DDF_W_Complete() { Id = completeRowId, DeviceId = deviceRow.Id, IsComplete = (int)_YesOrNo.NO };
            // The new row is added only when no row with that id is present. Otherwise the method
            // still returns true without adding one.
            if (!Database.DDF_W_Completes.Exists(x => x.Id == completeRow.Id))
            {
                Database.DDF_W_Completes.Add(completeRow);
            }

            return true;
        }

        #endregion Table Complete

        #region Table1 - DDF_W_Version

        /// <summary>
        /// DDF_W_Version為DeviceBasic.ID外鍵
        /// </summary>
        /// <param name="deviceRow">參照Ddf_W_Device</param>
        /// <returns></returns>
        private bool ImportTable_DDF_W_Version(ref DDF_W_Device deviceRow)
        {
            // The list comes from the parser of the current Import call. An empty list fails the
            // import before any version row is added.
            IEnumerable<string> versionQuery = _ddfParser.GetVersionList();
            if (!versionQuery.Any())
            {
                return false;
            }

            // One version row per listed string. A repeated FWVer gets two rows, and later lookups
            // by FWVer take the first.
            foreach (var version in versionQuery)
            {
                int versionRowId = Database.DDF_W_Versions.GetAutoId();
                DDF_W_Version versionRow = new DDF_W_Version() { Id = versionRowId, DeviceId = deviceRow.Id, FWVer = version };
                Database.DDF_W_Versions.Add(versionRow);
            }
            return true;
        }

        #endregion Table1 - DDF_W_Version

        #region Table2 - DDF_W_Product 等同於舊描述檔之Product

        /// <summary>
        /// Ddf_W_Product，Primary Key是DeviceId外鍵
        /// </summary>
        /// <param name="productTag"></param>
        /// <param name="deviceRow"></param>
        /// <returns></returns>
        private bool Import_DDF_W_Product(XElement productTag, ref DDF_W_Device deviceRow)
        {
            // Each direct child of Product is treated as one firmware version and must carry an
            // FWVer attribute. .Value is read without a check, so a child without it throws
            // instead of returning false.
            var deviceId = deviceRow.Id;
            var versionQuery = Database.DDF_W_Versions.Where(x => x.DeviceId == deviceId);
            if (!versionQuery.Any())
            {
                return false;
            }

            var prodVersionQuery = productTag.Elements();
            if (!prodVersionQuery.Any())
            {
                return false;
            }

            foreach (XElement productVersion in prodVersionQuery)
            {
                var fwVer = productVersion.Attribute("FWVer").Value;
                // The FWVer must be one that the parser listed, otherwise no version row matches
                // and the import fails.
                DDF_W_Version versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.FWVer == fwVer && x.DeviceId == deviceId);

                if (versionRow == null)
                {
                    return false;
                }

                if (!productVersion.Elements().Any())
                {
                    return false;
                }

                // These three sections are required for every version. InstallLimit, ModuleIO,
                // PurchList and SoftLink are optional.
                if (productVersion.Element("ProdIdent") == null
                    || productVersion.Element("ProdDescr") == null
                    || productVersion.Element("ProdAppear") == null)
                {
                    return false;
                }

                // ProdIdent is read before the loop because it creates the row, and ProdAppear
                // later copies ProdCode from that row. Handling ProdAppear first would read an
                // unset ProdCode.
                if (!ImportTable_DDF_W_Product_ProdIdent(productVersion.Element("ProdIdent"), out DDF_W_Product row_Product))
                {
                    return false;
                }
                row_Product.VersionId = versionRow.Id;

                // Children are visited in document order. ProdIdent has no case here, and
                // unrecognised tags are passed over without error.
                foreach (XElement prodFuncVer in productVersion.Elements())
                {
                    switch (prodFuncVer.Name.ToString())
                    {
                        case "ProdDescr":
                            if (!ImportTable_DDF_W_Product_ProdDescr(prodFuncVer, ref row_Product))
                            {
                                return false;
                            }
                            break;

                        case "ProdAppear":
                            if (!ImportTable_DDF_W_Product_ProdAppear(prodFuncVer, ref row_Product))
                            {
                                return false;
                            }
                            break;

                        case "ModuleIO":
                            if (!ImportTable_DDF_W_Product_ModuleIO(prodFuncVer, ref row_Product))
                            {
                                return false;
                            }
                            break;

                        case "InstallLimit":
                            if (!ImportTable_DDF_W_Product_InstallLimit(prodFuncVer, ref row_Product))
                            {
                                return false;
                            }
                            break;

                        case "PurchList":
                            if (!ImportTable_DDF_W_Product_PurchList(prodFuncVer, ref row_Product))
                            {
                                return false;
                            }
                            break;

                        case "SoftLink":
                            if (!ImportTable_DDF_W_Product_SoftLink(prodFuncVer, ref row_Product))
                            {
                                return false;
                            }
                            break;
                    }
                }
                // A row is added only when all of its version's sections succeeded. One product
                // row exists per version element.
                Database.DDF_W_Products.Add(row_Product);
            }

            return true;
        }

        /// <summary>
        /// 匯入Table2
        /// </summary>
        /// <param name="prodIdentTag"></param>
        /// <param name="ddfProductRow"></param>
        /// <returns></returns>
        private bool ImportTable_DDF_W_Product_ProdIdent(XElement prodIdentTag, out DDF_W_Product ddfProductRow)
        {
            // All seven attributes must exist, but empty values are accepted, because only null is
            // rejected. Unlike GetAttribute, the values are not trimmed.
            ddfProductRow = null;

            var vendorCode = new MyPair("VendorCode", string.Empty);
            var prodClass = new MyPair("ProdClass", string.Empty);
            var prodSeries = new MyPair("ProdSeries", string.Empty);
            var prodType = new MyPair("ProdType", string.Empty);
            var prodCode = new MyPair("ProdCode", string.Empty);
            var prodGroup = string.Empty;
            var checkUnit = new MyPair("CheckUnit", string.Empty);
            var prodaliasLen = new MyPair("ProdaliasLen", string.Empty);

            XAttribute xmlAttribute;
            var mustHaveAttributes = new MyPair[] { vendorCode, prodClass, prodSeries, prodType, prodCode, checkUnit, prodaliasLen };
            foreach (var attribute in mustHaveAttributes)
            {
                xmlAttribute = prodIdentTag.Attribute(attribute.Key);
                if (xmlAttribute == null)
                {
                    return false;
                }
                attribute.Value = xmlAttribute.Value;
            }

            // ProdGroup is optional and stays empty when absent.
            xmlAttribute = prodIdentTag.Attribute("ProdGroup");
            if (xmlAttribute != null)
            {
                prodGroup = xmlAttribute.Value;
            }

            // Only the identity fields and id are set here. The caller sets VersionId and the
            // section handlers fill the remaining columns.
            var productRowId = Database.DDF_W_Products.GetAutoId();
            ddfProductRow = new DDF_W_Product()
            {
                Id = productRowId,
                VendorCode = vendorCode.Value,
                ProdClass = prodClass.Value,
                ProdSeries = prodSeries.Value,
                ProdType = prodType.Value,
                ProdCode = prodCode.Value,
                ProdGroup = prodGroup,
                CheckUnit = checkUnit.Value,
                ProdaliasLen = prodaliasLen.Value
            };

            return true;
        }

        /// <summary>
        ///     匯入Table2
        /// </summary>
        /// <param name="prodDescrTag"></param>
        /// <param name="ddfProductRow"></param>
        /// <returns></returns>
        private bool ImportTable_DDF_W_Product_ProdDescr(XElement prodDescrTag, ref DDF_W_Product ddfProductRow)
        {
            // Required attributes are ProdDescrName, ProdBriefName, ProdProgAble, ProdParamBak and
            // ProdSpecName. ProdFuncName, ProdAxisNum, IOPoint and ProdClassName are optional and
            // stay empty. The row is written only at the end, so an early false leaves its
            // description fields untouched.
            string prodFuncName = string.Empty;
            string prodFuncName_CHT = string.Empty;
            string prodFuncName_CHS = string.Empty;
            string prodDescrName = string.Empty;
            string prodDescrName_CHT = string.Empty;
            string prodDescrName_CHS = string.Empty;
            string prodBriefName = string.Empty;
            string prodBriefName_CHT = string.Empty;
            string prodBriefName_CHS = string.Empty;
            string prodAxisNum = string.Empty;
            string IOPoint = string.Empty;
            string prodProgAble = string.Empty;
            string prodParamBak = string.Empty;
            string prodClassName = string.Empty;
            string prodClassName_CHT = string.Empty;
            string prodClassName_CHS = string.Empty;
            string prodSpecName = string.Empty;
            string prodSpecName_CHT = string.Empty;
            string prodSpecName_CHS = string.Empty;

            XAttribute xmlAttribute = prodDescrTag.Attribute("ProdFuncName");

            if (xmlAttribute != null)
            {
                prodFuncName = xmlAttribute.Value;
            }
            xmlAttribute = prodDescrTag.Attribute("ProdFuncName_CHT");
            // Each _CHT and _CHS value falls back to the English one when it is missing, empty or
            // only whitespace. For example, ProdFuncName="DIO" with ProdFuncName_CHT="  " stores
            // "DIO" as the CHT name.
            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodFuncName_CHT = prodFuncName;
            }
            else
            {
                prodFuncName_CHT = xmlAttribute.Value;
            }
            xmlAttribute = prodDescrTag.Attribute("ProdFuncName_CHS");
            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodFuncName_CHS = prodFuncName;
            }
            else
            {
                prodFuncName_CHS = xmlAttribute.Value;
            }
            xmlAttribute = prodDescrTag.Attribute("ProdDescrName");
            if (xmlAttribute == null)
            {
                return false;
            }

            // An empty ProdDescrName passes, because only a missing attribute fails, and its CHT
            // and CHS copies are then empty as well.
            prodDescrName = xmlAttribute.Value;

            xmlAttribute = prodDescrTag.Attribute("ProdDescrName_CHT");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodDescrName_CHT = prodDescrName;
            }
            else
            {
                prodDescrName_CHT = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdDescrName_CHS");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodDescrName_CHS = prodDescrName;
            }
            else
            {
                prodDescrName_CHS = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdBriefName");
            if (xmlAttribute == null)
            {
                return false;
            }

            prodBriefName = xmlAttribute.Value;

            xmlAttribute = prodDescrTag.Attribute("ProdBriefName_CHT");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodBriefName_CHT = prodBriefName;
            }
            else
            {
                prodBriefName_CHT = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdBriefName_CHS");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodBriefName_CHS = prodBriefName;
            }
            else
            {
                prodBriefName_CHS = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdAxisNum");
            if (xmlAttribute != null)
            {
                prodAxisNum = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("IOPoint");
            if (xmlAttribute != null)
            {
                IOPoint = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdProgAble");
            if (xmlAttribute == null)
            {
                return false;
            }

            prodProgAble = xmlAttribute.Value;

            xmlAttribute = prodDescrTag.Attribute("ProdParamBak");

            if (xmlAttribute == null)
            {
                return false;
            }

            prodParamBak = xmlAttribute.Value;

            xmlAttribute = prodDescrTag.Attribute("ProdClassName");
            if (xmlAttribute != null)
            {
                prodClassName = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdClassName_CHT");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodClassName_CHT = prodClassName;
            }
            else
            {
                prodClassName_CHT = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdClassName_CHS");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodClassName_CHS = prodClassName;
            }
            else
            {
                prodClassName_CHS = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdSpecName");
            if (xmlAttribute == null)
            {
                return false;
            }

            prodSpecName = xmlAttribute.Value;

            xmlAttribute = prodDescrTag.Attribute("ProdSpecName_CHT");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodSpecName_CHT = prodSpecName;
            }
            else
            {
                prodSpecName_CHT = xmlAttribute.Value;
            }

            xmlAttribute = prodDescrTag.Attribute("ProdSpecName_CHS");

            if (string.IsNullOrWhiteSpace(xmlAttribute?.Value))
            {
                prodSpecName_CHS = prodSpecName;
            }
            else
            {
                prodSpecName_CHS = xmlAttribute.Value;
            }

            ddfProductRow.ProdFuncName = prodFuncName;
            ddfProductRow.ProdFuncNameCHT = prodFuncName_CHT;
            ddfProductRow.ProdFuncNameCHS = prodFuncName_CHS;
            ddfProductRow.ProdDescrName = prodDescrName;
            ddfProductRow.ProdDescrNameCHT = prodDescrName_CHT;
            ddfProductRow.ProdDescrNameCHS = prodDescrName_CHS;
            ddfProductRow.ProdBriefName = prodBriefName;
            ddfProductRow.ProdBriefNameCHT = prodBriefName_CHT;
            ddfProductRow.ProdBriefNameCHS = prodBriefName_CHS;
            ddfProductRow.ProdAxisNum = prodAxisNum;
            ddfProductRow.IOPoint = IOPoint;
            ddfProductRow.ProdProgAble = prodProgAble;
            ddfProductRow.ProdParamBak = prodParamBak;
            ddfProductRow.ProdClassName = prodClassName;
            ddfProductRow.ProdClassNameCHT = prodClassName_CHT;
            ddfProductRow.ProdClassNameCHS = prodClassName_CHS;
            ddfProductRow.ProdSpecName = prodSpecName;
            ddfProductRow.ProdSpecNameCHT = prodSpecName_CHT;
            ddfProductRow.ProdSpecNameCHS = prodSpecName_CHS;

            return true;
        }

        /// <summary>
        /// 匯入Table2
        /// </summary>
        /// <param name="prodAppearTag">: DDF Product Table的last column: ProdAppear</param>
        /// <param name="ddfProductRow"></param>
        /// <returns></returns>
        private bool ImportTable_DDF_W_Product_ProdAppear(XElement prodAppearTag, ref DDF_W_Product ddfProductRow)
        {
            // The size and weight attributes are required, and the two consumption attributes are
            // optional and stay empty. The three icon columns are not read from the XML.
            var prodLength = new MyPair("ProdLength", string.Empty);
            var prodWidth = new MyPair("ProdWidth", string.Empty);
            var prodHeight = new MyPair("ProdHeight", string.Empty);
            var prodWeight = new MyPair("ProdWeight", string.Empty);
            var prodIcon = string.Empty;
            var prodNetIcon = string.Empty;
            var prodSimIcon = string.Empty;

            var currentConsumption = new MyPair("CurrentConsumption", string.Empty);
            var extCurrentConsumption = new MyPair("ExtCurrentConsumption", string.Empty);

            MyPair[] dimensionInformation = { prodLength, prodLength, prodWidth, prodHeight, prodWeight };
            // This second array holds the two consumption pairs. Its entries are filled only when
            // present.
            MyPair[] iconInformation = { currentConsumption, extCurrentConsumption };

            foreach (var information in dimensionInformation)
            {
                var xmlAttribute = prodAppearTag.Attribute(information.Key);
                if (xmlAttribute == null)
                {
                    return false;
                }

                information.Value = xmlAttribute.Value;
            }

            foreach (var information in iconInformation)
            {
                var xmlAttribute = prodAppearTag.Attribute(information.Key);

                if (xmlAttribute != null)
                {
                    information.Value = xmlAttribute.Value;
                }
            }
            // All three icon columns take the ProdCode already set by ProdIdent. For example,
            // ProdCode "AS16AN01" is stored as ProdIcon, ProdNetIcon and ProdSimIcon.
            prodIcon = ddfProductRow.ProdCode;
            prodNetIcon = ddfProductRow.ProdCode;
            prodSimIcon = ddfProductRow.ProdCode;

            ddfProductRow.ProdLength = prodLength.Value;
            ddfProductRow.ProdWidth = prodWidth.Value;
            ddfProductRow.ProdHeight = prodHeight.Value;
            ddfProductRow.ProdWeight = prodWeight.Value;
            ddfProductRow.ProdIcon = prodIcon;
            ddfProductRow.ProdNetIcon = prodNetIcon;
            ddfProductRow.ProdSimIcon = prodSimIcon;
            ddfProductRow.CurrentConsumption = currentConsumption.Value;
            ddfProductRow.ExtCurrentConsumption = extCurrentConsumption.Value;

            return true;
        }

        /// <summary>
        ///     處理模組I/O設定
        /// </summary>
        /// <param name="moduleIOTag"></param>
        /// <param name="ddfProductRow"></param>
        private bool ImportTable_DDF_W_Product_ModuleIO(XElement moduleIOTag, ref DDF_W_Product ddfProductRow)
        {
            // All eleven ModuleIO attributes are optional. A missing attribute leaves an empty
            // string in its column, and the method always returns true.
            var maxParamLength = new MyPair("MaxParamLength", string.Empty);
            var dEReadLen = new MyPair("DEReadLen", string.Empty);
            var dEReadLenMax = new MyPair("DEReadLenMax", string.Empty);
            var dEReadLenMin = new MyPair("DEReadLenMin", string.Empty);
            var dEWriteLen = new MyPair("DEWriteLen", string.Empty);
            var dEWriteLenMax = new MyPair("DEWriteLenMax", string.Empty);
            var dEWriteLenMin = new MyPair("DEWriteLenMin", string.Empty);
            var inDataDescQuan = new MyPair("InDataDescQuan", string.Empty);
            var outDataDescQuan = new MyPair("OutDataDescQuan", string.Empty);
            var aSReadBeginAddr = new MyPair("ASReadBeginAddr", string.Empty);
            var aSWriteBeginAddr = new MyPair("ASWriteBeginAddr", string.Empty);

            var productParemeter = new MyPair[] { maxParamLength, dEReadLen, dEReadLenMax, dEReadLenMin, dEWriteLen, dEWriteLenMax, dEWriteLenMin, inDataDescQuan, outDataDescQuan, aSReadBeginAddr, aSWriteBeginAddr };
            foreach (var parameter in productParemeter)
            {
                var xmlAttribute = moduleIOTag.Attribute(parameter.Key);

                if (xmlAttribute is null)
                {
                    continue;
                }

                parameter.Value = xmlAttribute.Value;
            }

            ddfProductRow.MaxParamLength = maxParamLength.Value;
            ddfProductRow.DEReadLen = dEReadLen.Value;
            ddfProductRow.DEReadLenMax = dEReadLenMax.Value;
            ddfProductRow.DEReadLenMin = dEReadLenMin.Value;
            ddfProductRow.DEWriteLen = dEWriteLen.Value;
            ddfProductRow.DEWriteLenMax = dEWriteLenMax.Value;
            ddfProductRow.DEWriteLenMin = dEWriteLenMin.Value;
            ddfProductRow.InDataDescQuan = inDataDescQuan.Value;
            ddfProductRow.OutDataDescQuan = outDataDescQuan.Value;
            ddfProductRow.ASReadBeginAddr = aSReadBeginAddr.Value;
            ddfProductRow.ASWriteBeginAddr = aSWriteBeginAddr.Value;

            return true;
        }

        //處理安裝限制
        private bool ImportTable_DDF_W_Product_InstallLimit(XElement installLimitTag, ref DDF_W_Product ddfProductRow)
        {
            var locationType = new MyPair("LocationType", string.Empty);
            var instMainRack = new MyPair("InstMainRack", string.Empty);
            var setupPos = new MyPair("SetupPos", string.Empty);
            var maxRack = new MyPair("MaxRack", string.Empty);
            var rSlotQuan = new MyPair("RSlotQuan", string.Empty);
            var lSlotQuan = new MyPair("LSlotQuan", string.Empty);
            var rackType = new MyPair("RackType", string.Empty);
            var supportInReg = new MyPair("SupportInReg", string.Empty);
            var supportOutReg = new MyPair("SupportOutReg", string.Empty);
            var nodeType = new MyPair("NodeType", string.Empty);
            var extCard = new MyPair("ExtCard", string.Empty);
            var highSpeedMod = new MyPair("HighSpeedMod", string.Empty);
            var highSpeedModQuan = new MyPair("HighSpeedModQuan", string.Empty);
            var fieldDevice = new MyPair("FieldDevice", string.Empty);

            // The first array lists the attributes InstallLimit requires: any one missing fails
            // the product import. The second lists optional attributes that stay empty when
            // absent.
            var mustHaveAttributes = new MyPair[] { locationType, nodeType, extCard, highSpeedMod, highSpeedModQuan, fieldDevice };
            var optionalAttributes = new MyPair[] { instMainRack, setupPos, maxRack, rSlotQuan, lSlotQuan, rackType, supportInReg, supportOutReg };

            foreach (var installLimit in mustHaveAttributes)
            {
                var xmlAttribute = installLimitTag.Attribute(installLimit.Key);
                if (xmlAttribute == null)
                {
                    return false;
                }

                installLimit.Value = xmlAttribute.Value;
            }

            foreach (var installLimit in optionalAttributes)
            {
                var xmlAttribute = installLimitTag.Attribute(installLimit.Key);
                if (xmlAttribute != null)
                {
                    installLimit.Value = xmlAttribute.Value;
                }
            }

            ddfProductRow.LocationType = locationType.Value;
            ddfProductRow.InstMainRack = instMainRack.Value;
            ddfProductRow.SetupPos = setupPos.Value;
            ddfProductRow.MaxRack = maxRack.Value;
            ddfProductRow.RSlotQuan = rSlotQuan.Value;
            ddfProductRow.LSlotQuan = lSlotQuan.Value;
            ddfProductRow.RackType = rackType.Value;
            ddfProductRow.SupportInReg = supportInReg.Value;
            ddfProductRow.SupportOutReg = supportOutReg.Value;
            ddfProductRow.NodeType = nodeType.Value;
            ddfProductRow.ExtCard = extCard.Value;
            ddfProductRow.HighSpeedMod = highSpeedMod.Value;
            ddfProductRow.HighSpeedModQuan = highSpeedModQuan.Value;
            ddfProductRow.FieldDevice = fieldDevice.Value;

            return true;
        }

        private bool ImportTable_DDF_W_Product_PurchList(XElement purchListTag, ref DDF_W_Product ddfProductRow)
        {
            // Relay and Transistor are both optional. A missing attribute stores an empty string,
            // and the method always succeeds.
            string relay = string.Empty;
            string transistor = string.Empty;

            XAttribute xElement = purchListTag.Attribute("Relay");
            if (xElement != null)
            {
                relay = xElement.Value;
            }
            xElement = purchListTag.Attribute("Transistor");
            if (xElement != null)
            {
                transistor = xElement.Value;
            }

            ddfProductRow.Relay = relay;
            ddfProductRow.Transistor = transistor;
            return true;
        }

        private bool ImportTable_DDF_W_Product_SoftLink(XElement softLinkTag, ref DDF_W_Product ddfProductRow)
        {
            // All four SoftLink paths are optional and stay empty when absent, and the method
            // always succeeds.
            string latAddrPath = string.Empty;
            string varAddrPath = string.Empty;
            string taskTypePath = string.Empty;
            string extModLink = string.Empty;

            XAttribute xmlAttribute = softLinkTag.Attribute("LatAddrPath");
            if (xmlAttribute != null)
            {
                latAddrPath = xmlAttribute.Value;
            }
            xmlAttribute = softLinkTag.Attribute("VarAddrPath");
            if (xmlAttribute != null)
            {
                varAddrPath = xmlAttribute.Value;
            }
            xmlAttribute = softLinkTag.Attribute("TaskTypePath");
            if (xmlAttribute != null)
            {
                taskTypePath = xmlAttribute.Value;
            }
            xmlAttribute = softLinkTag.Attribute("ExtModLink");
            if (xmlAttribute != null)
            {
                extModLink = xmlAttribute.Value;
            }

            ddfProductRow.LatAddrPath = latAddrPath;
            ddfProductRow.VarAddrPath = varAddrPath;
            ddfProductRow.TaskTypePath = taskTypePath;
            ddfProductRow.ExtModLink = extModLink;
            return true;
        }

        #endregion Table2 - DDF_W_Product 等同於舊描述檔之Product

        #region Table4 - DDF_W_UserDefine

        /// <summary>
        ///     處理使用者自訂資料，此為使用者的自訂資訊(EDS custom項目)，此項內含EDS、機碼、電源等。
        /// </summary>
        /// <param name="userDefineInformation"></param>
        /// <param name="deviceRow"></param>
        private Common.Utility.MyResult Import_DDF_W_UserDefine(XElement userDefineInformation, ref DDF_W_Device deviceRow)
        {
            // Requires version rows for this device and at least one child of PLC. Only
            // OrigVersion and Version children are handled, and every other tag is passed over.
            var deviceId = deviceRow.Id;
            var versionQuery = Database.DDF_W_Versions.Where(x => x.DeviceId == deviceId);

            if (!versionQuery.Any())
            {
                return new Common.Utility.MyResult()
                {
                    Result = false,
                    ErrorMessage = "\"DDF_W_Version\" doesn't have any data."
                };
            }

            var userDefineQuery = userDefineInformation.Elements();
            if (!userDefineQuery.Any())
            {
                return new Common.Utility.MyResult()
                {
                    Result = false,
                    ErrorMessage = "Tag \"UserDefine\" in DDF File doesn't have any data."
                };
            }

            foreach (var userDefineVersion in userDefineQuery)
            {
                if (userDefineVersion.Name.LocalName.Equals("OrigVersion") || userDefineVersion.Name.LocalName.Equals("Version"))
                {
                    // FWVer must be present on each handled element, since .Value is read without
                    // a check. It must also match a version row of this device, or the whole step
                    // fails with "Cannot find mapping version.".
                    var versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.FWVer.Equals(userDefineVersion.Attribute("FWVer").Value) && x.DeviceId == deviceId);

                    if (versionRow != null)
                    {
                        // The id is taken before the children are processed, so the EDS and
                        // machine-code rows can store it as UserDefineId even though this row is
                        // added to its table afterwards.
                        var userDefineRowId = Database.DDF_W_UserDefines.GetAutoId();
                        DDF_W_UserDefine userDefineRow = new DDF_W_UserDefine()
                        {
                            Id = userDefineRowId,
                            VersionId = versionRow.Id,
                        };

                        foreach (XElement userDefine in userDefineVersion.Elements())
                        {
                            var userDefineType = userDefine.Name.ToString();
                            Common.Utility.MyResult userDefineImportResult;

                            // Failure messages get a path prefix. For example, a missing EDS Id
                            // reads "UserDefine -> ExternalLink -> EDS -> Id is mandatory.". Tags
                            // other than these three are passed over.
                            switch (userDefineType)
                            {
                                case "ExternalLink":
                                    userDefineImportResult = ImportTable_DDF_W_UserDefine_ExternalLink(userDefine, ref userDefineRow);

                                    if (!userDefineImportResult.Result)
                                    {
                                        return new Common.Utility.MyResult()
                                        {
                                            Result = false,
                                            ErrorMessage = "UserDefine -> ExternalLink -> " + userDefineImportResult.ErrorMessage
                                        };
                                    }
                                    break;

                                case "InstallRestrictions":
                                    userDefineImportResult = ImportTable_DDF_W_UserDefine_InstallRestrictions(userDefine, ref userDefineRow);

                                    if (!userDefineImportResult.Result)
                                    {
                                        return new Common.Utility.MyResult()
                                        {
                                            Result = false,
                                            ErrorMessage = "UserDefine -> InstallRestrictions -> " + userDefineImportResult.ErrorMessage
                                        };
                                    }
                                    break;

                                case "MachineCode":
                                    userDefineImportResult = ImportTable_DDF_W_UserDefine_MachineCode(userDefine, ref userDefineRow);

                                    if (!userDefineImportResult.Result)
                                    {
                                        return new Common.Utility.MyResult()
                                        {
                                            Result = false,
                                            ErrorMessage = "UserDefine -> MachineCode -> " + userDefineImportResult.ErrorMessage
                                        };
                                    }
                                    break;
                            }
                        }
                        // Added after all of its children succeed. Child rows from earlier
                        // children stay in their tables if a later child fails.
                        Database.DDF_W_UserDefines.Add(userDefineRow);
                    }
                    else
                    {
                        return new Common.Utility.MyResult()
                        {
                            Result = false,
                            ErrorMessage = "Cannot find mapping version."
                        };
                    }
                }
            }

            return new Common.Utility.MyResult()
            {
                Result = true
            };
        }

        /// <summary>
        ///     EDS Child Tag，處理外部連結EDS屬性
        /// </summary>
        /// <param name="externalLinkTag"></param>
        /// <param name="ddfUserDefineRow"></param>
        private Common.Utility.MyResult ImportTable_DDF_W_UserDefine_ExternalLink(XElement externalLinkTag, ref DDF_W_UserDefine ddfUserDefineRow)
        {
            // Only EDS children are allowed, and any other tag fails the import. Each EDS becomes
            // its own row and is added at once.
            foreach (XElement element in externalLinkTag.Elements())
            {
                var subTagName = element.Name.ToString();

                switch (subTagName)
                {
                    case "EDS":
                        int edsId = 0;
                        int vendCode = 0;
                        int prodType = 0;
                        int prodCode = 0;
                        int majRev = 0;
                        int minRev = 0;

                        XAttribute xmlAttribute = element.Attribute("Id");

                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult() { Result = false, ErrorMessage = "EDS -> Id is mandatory." };
                        }
                        // int.Parse throws FormatException for non-numeric text, for example
                        // "0x1F", and OverflowException for values outside int. Such input ends
                        // the import with an exception instead of a false result.
                        edsId = int.Parse(xmlAttribute.Value);

                        xmlAttribute = element.Attribute("VendCode");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult() { Result = false, ErrorMessage = "EDS -> VendCode is mandatory." };
                        }
                        vendCode = int.Parse(xmlAttribute.Value);

                        xmlAttribute = element.Attribute("ProdType");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult() { Result = false, ErrorMessage = "EDS -> ProdType is mandatory." };
                        }
                        prodType = int.Parse(xmlAttribute.Value);

                        xmlAttribute = element.Attribute("ProdCode");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult() { Result = false, ErrorMessage = "EDS -> ProdCode is mandatory." };
                        }
                        prodCode = int.Parse(xmlAttribute.Value);

                        xmlAttribute = element.Attribute("MajRev");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult() { Result = false, ErrorMessage = "EDS -> MajRev is mandatory." };
                        }
                        majRev = int.Parse(xmlAttribute.Value);

                        xmlAttribute = element.Attribute("MinRev");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult() { Result = false, ErrorMessage = "EDS -> MinRev is mandatory." };
                        }
                        minRev = int.Parse(xmlAttribute.Value);

                        var ddfEds = Database.DDF_W_UserDefine_ExternalLink_EDSs.GetAutoId();
                        var ddfEdsSectionRow = new DDF_W_UserDefine_ExternalLink_EDS()
                        {
                            Id = ddfEds,
                            UserDefineId = ddfUserDefineRow.Id,
                            EdsId = edsId,
                            VendCode = vendCode,
                            ProdType = prodType,
                            ProdCode = prodCode,
                            MajRev = majRev,
                            MinRev = minRev
                        };

                        Database.DDF_W_UserDefine_ExternalLink_EDSs.Add(ddfEdsSectionRow);
                        break;

                    default:
                        return new Common.Utility.MyResult()
                        {
                            Result = false,
                            ErrorMessage = "ExternalLink -> " + element.Name.LocalName + " is unknown tag."
                        };
                }
            }
            return new Common.Utility.MyResult()
            {
                Result = true
            };
        }

        private Common.Utility.MyResult ImportTable_DDF_W_UserDefine_InstallRestrictions(XElement installRestrictionsTag, ref DDF_W_UserDefine ddfUserDefineRow)
        {
            // At least one Module child is required. Every Module must carry SupportRack,
            // Position, SupportGroup and SupportRTUMode, and every CPU must carry RSlotCount and
            // LSlotCount. Any other child tag fails.
            if (installRestrictionsTag.Element("Module") == null)
            {
                return new Common.Utility.MyResult()
                {
                    Result = false,
                    ErrorMessage = "InstallRestrictions -> Module is mandatory."
                };
            }

            foreach (XElement xElement in installRestrictionsTag.Elements())
            {
                var subTagName = xElement.Name.ToString();

                switch (subTagName)
                {
                    case "Module":
                        string moduleName;
                        string position;
                        string supportGroup;
                        string supportRTUMode;

                        XAttribute xmlAttribute = xElement.Attribute("SupportRack");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "InstallRestrictions -> Module -> SupportRack is mandatory."
                            };
                        }
                        moduleName = xmlAttribute.Value;
                        xmlAttribute = xElement.Attribute("Position");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "InstallRestrictions -> Module -> Position is mandatory."
                            };
                        }
                        position = xmlAttribute.Value;
                        xmlAttribute = xElement.Attribute("SupportGroup");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "InstallRestrictions -> Module -> SupportGroup is mandatory."
                            };
                        }
                        supportGroup = xmlAttribute.Value;
                        xmlAttribute = xElement.Attribute("SupportRTUMode");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "InstallRestrictions -> Module -> SupportRTUMode is mandatory."
                            };
                        }
                        supportRTUMode = xmlAttribute.Value;
                        break;

                    case "CPU":
                        string rSlotCount;
                        string lSlotCount;

                        xmlAttribute = xElement.Attribute("RSlotCount");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "InstallRestrictions -> CPU -> RSlotCount is mandatory."
                            };
                        }
                        rSlotCount = xmlAttribute.Value;
                        xmlAttribute = xElement.Attribute("LSlotCount");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "InstallRestrictions -> CPU -> LSlotCount is mandatory."
                            };
                        }
                        lSlotCount = xmlAttribute.Value;
                        break;

                    default:
                        return new Common.Utility.MyResult()
                        {
                            Result = false,
                            ErrorMessage = "InstallRestrictions -> " + xElement.Name.LocalName + " is unknown tag."
                        };
                }
            }

            return new Common.Utility.MyResult()
            {
                Result = true
            };
        }

        private Common.Utility.MyResult ImportTable_DDF_W_UserDefine_MachineCode(XElement machineCodeTag, ref DDF_W_UserDefine ddfUserDefineRow)
        {
            // At least one Module child is required. Each Module, CPU, MBD, PWR or EBD child
            // becomes one machine-code row of that type, which the lookup-by-code methods search
            // by Code and Type.
            if (machineCodeTag.Element("Module") == null)
            {
                return new Common.Utility.MyResult()
                {
                    Result = false,
                    ErrorMessage = "Module is mandatory."
                };
            }

            foreach (XElement machineCodeElement in machineCodeTag.Elements())
            {
                var code = string.Empty;
                // A fresh id is fetched for each child element before its row is added.
                int ddfUserDefineMachineCodeRowId = Database.DDF_W_UserDefine_MachineCodes.GetAutoId();
                var machineCodeSubTag = machineCodeElement.Name.LocalName;

                switch (machineCodeSubTag)
                {
                    case "Module":
                        XAttribute xmlAttribute = machineCodeElement.Attribute("Code");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "Module -> Code is mandatory."
                            };
                        }
                        else
                        {
                            code = xmlAttribute.Value;
                        }

                        DDF_W_UserDefine_MachineCode machineRow = new DDF_W_UserDefine_MachineCode()
                        {
                            Id = ddfUserDefineMachineCodeRowId,
                            UserDefineId = ddfUserDefineRow.Id,
                            Code = code,
                            Type = MachineCodeType.Module
                        };
                        Database.DDF_W_UserDefine_MachineCodes.Add(machineRow);
                        break;

                    case "CPU":
                        xmlAttribute = machineCodeElement.Attribute("Code");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "CPU -> Code is mandatory."
                            };
                        }
                        else
                        {
                            code = xmlAttribute.Value;
                        }

                        DDF_W_UserDefine_MachineCode machineRowCpu = new DDF_W_UserDefine_MachineCode()
                        {
                            Id = ddfUserDefineMachineCodeRowId,
                            UserDefineId = ddfUserDefineRow.Id,
                            Code = code,
                            Type = MachineCodeType.CPU
                        };
                        Database.DDF_W_UserDefine_MachineCodes.Add(machineRowCpu);
                        break;

                    case "MBD":
                        xmlAttribute = machineCodeElement.Attribute("Code");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "MBD -> Code is mandatory."
                            };
                        }
                        else
                        {
                            code = xmlAttribute.Value;
                        }

                        DDF_W_UserDefine_MachineCode machineRowMbd = new DDF_W_UserDefine_MachineCode()
                        {
                            Id = ddfUserDefineMachineCodeRowId,
                            UserDefineId = ddfUserDefineRow.Id,
                            Code = code,
                            Type = MachineCodeType.MBD
                        };
                        Database.DDF_W_UserDefine_MachineCodes.Add(machineRowMbd);
                        break;

                    case "PWR":
                        xmlAttribute = machineCodeElement.Attribute("Code");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "PWR -> Code is mandatory."
                            };
                        }
                        else
                        {
                            code = xmlAttribute.Value;
                        }

                        DDF_W_UserDefine_MachineCode machineRowPwr = new DDF_W_UserDefine_MachineCode()
                        {
                            Id = ddfUserDefineMachineCodeRowId,
                            UserDefineId = ddfUserDefineRow.Id,
                            Code = code,
                            Type = MachineCodeType.PWR
                        };
                        Database.DDF_W_UserDefine_MachineCodes.Add(machineRowPwr);
                        break;

                    case "EBD":
                        xmlAttribute = machineCodeElement.Attribute("Code");
                        if (xmlAttribute == null)
                        {
                            return new Common.Utility.MyResult()
                            {
                                Result = false,
                                ErrorMessage = "EBD -> Code is mandatory."
                            };
                        }
                        else
                        {
                            code = xmlAttribute.Value;
                        }
                        DDF_W_UserDefine_MachineCode machineRowEbd = new DDF_W_UserDefine_MachineCode()
                        {
                            Id = ddfUserDefineMachineCodeRowId,
                            UserDefineId = ddfUserDefineRow.Id,
                            Code = code,
                            Type = MachineCodeType.EBD
                        };
                        Database.DDF_W_UserDefine_MachineCodes.Add(machineRowEbd);
                        break;

                    default:
                        // Any tag outside the five known ones fails the whole user-define import,
                        // including tags that follow valid ones.
                        return new Common.Utility.MyResult()
                        {
                            Result = false,
                            ErrorMessage = machineCodeElement.Name.LocalName + " is Unknowm tag."
                        };
                }
            }

            return new Common.Utility.MyResult()
            {
                Result = true
            };
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// Searches all descendants, not only direct children, and uses the first match. For
        /// example, a ProdIdent under Product/Version is found from the Product element. The result
        /// is trimmed, so " 12 " gives "12". A missing element, tag or attribute all give an empty
        /// string.
        /// </summary>
        private string GetAttribute(XElement xmlElement, string tag, string attribute)
        {
            if (xmlElement == null)
            {
                return string.Empty;
            }

            if (xmlElement.Descendants(tag).FirstOrDefault() == null)
            {
                return string.Empty;
            }

            if (xmlElement.Descendants(tag).FirstOrDefault().Attribute(attribute) == null)
            {
                return string.Empty;
            }

            return xmlElement.Descendants(tag).FirstOrDefault().Attribute(attribute).Value.Trim();
        }

        /// <summary>
        /// Used by RemoveRow, whose StartsWith test relies on the empty prefix to match every
        /// series.
        /// </summary>
        private string GetProdSeriesByDeviceType(DeviceType deviceType)
        {
            // Only these three device types have a series prefix. Any other type, such as the
            // Unknown of a DVP device, gives an empty prefix, which every series starts with.
            switch (deviceType)
            {
                case DeviceType.AH500:
                    return "AH";

                case DeviceType.AS300:
                    return "AS";

                case DeviceType.IFD9506:
                    return "IFD";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// When baseDdfInfo is given, a deep clone of its product information is returned if the
        /// version has no product row. The version row for this device and FWVer must exist, since
        /// versionRow.Id is read without a check.
        /// </summary>
        private ProductInformation GetProductInformation(long deviceId, string fwVer, DdfInfo baseDdfInfo = null)
        {
            var productInformation = new ProductInformation();
            if (baseDdfInfo is DdfInfo)
            {
                productInformation = Common.Utility.DeepCloner.DeepClone(baseDdfInfo.Product.ProductInformation) as ProductInformation;
            }
            DDF_W_Version versionRow = Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId && x.FWVer == fwVer);

            DDF_W_Product productRow = Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);
            if (productRow == null)
            {
                return productInformation;
            }

            //Mapper Structure Info
            MapperConfiguration mapConfig = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<DDF_W_Product, ProductInformation>().ForAllMembers(opt => opt.Condition((srs, des, srcMember) => !string.IsNullOrWhiteSpace(srcMember.ToString())));
                // String columns are converted to long, DataType, DeviceType and DetailModuleType
                // by these converters when the destination member has that type.
                cfg.CreateMap<string, Int64>().ConvertUsing<StringLongConverter>();
                cfg.CreateMap<string, DataType>().ConvertUsing<StringSupportRegisterTypeConverter>();
                cfg.CreateMap<string, DeviceType>().ConvertUsing<StringProdSeriesConverter>();
                cfg.CreateMap<string, DetailModuleType>().ConvertUsing<StringProdFunctionConverter>();
            });
            // The mapper configuration is built anew on each call.
            IMapper iMapper = mapConfig.CreateMapper();

            // Map with only a source argument creates a new ProductInformation from the product
            // row. Members whose source value is blank are skipped by the condition above.
            productInformation = iMapper.Map<DDF_W_Product, ProductInformation>(productRow);

            //裡面有._CHT 與 CHS
            productInformation.ProdBriefNameENG = productRow.ProdBriefName;
            productInformation.ProdDescrNameENG = productRow.ProdDescrName;
            productInformation.ProdClassNameENG = productRow.ProdClassName;
            productInformation.ProdSpecNameENG = productRow.ProdSpecName;

            return productInformation;
        }

        /// <summary>
        /// A case-insensitive prefix test, tried in the order AS, AH, IFD. For example, "as332"
        /// gives AS300, "IFD9506" gives IFD9506 and "DVP" gives Unknown. A null series throws.
        /// </summary>
        private DeviceType GetDeviceTypeByProdSeries(string prodSeries)
        {
            if (prodSeries.ToUpper().StartsWith("AS"))
            {
                return DeviceType.AS300;
            }
            else if (prodSeries.ToUpper().StartsWith("AH"))
            {
                return DeviceType.AH500;
            }
            else if (prodSeries.ToUpper().StartsWith("IFD"))
            {
                return DeviceType.IFD9506;
            }
            return DeviceType.Unknown;
        }

        #endregion Common Methods
    }
}
