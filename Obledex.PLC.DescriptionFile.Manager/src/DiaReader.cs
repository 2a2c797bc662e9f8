/*
 * Provides one static front end that translates between the DIA device ids shared by the program
 * and the ids of three description sources (DDF, EDS and IODD), and forwards each query to the
 * matching reader. The one DiaDbOperator held in a static field is the mapping table behind every
 * DIA lookup; ResetAll clears it along with the three readers, and ReloadDb reloads it. Methods
 * keyed by a DIA id ask that table for a source id, often trying DDF, then EDS, then IODD, and
 * fall back to an empty, null or default result when nothing maps. Product lists built from DDF or
 * EDS data have their DeviceId overwritten with the DIA id, and several DDF queries read the
 * description file directly through DdfReaderFromFile, at a path formed from
 * ProjectInfo.DESCRIPTION_PATH_DDF and the file name DdfReader gives for the DDF id.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Parser;
using Obledex.PLC.DescriptionFile.RepositoryOperator;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.ProjectFile.V0003;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using TEConcept.IOLink.IODD.Types;

namespace Obledex.PLC.DescriptionFile.Manager
{
    public static class DiaReader
    {
        /// <summary>
        /// 目前只有 AS00SCM-A + AS-FEN02 用到，輸入一個 diaDeviceId 給 AS-FEN02
        /// </summary>
        public static readonly string As00ScmFEN02 = "AS00SCM-A + AS-FEN02";

        #region SingleMode

        /// <summary>
        /// Shared mapping table between DIA ids and DDF, EDS and IODD ids. Every DIA translation in
        /// this class reads it, ResetAll clears it and ReloadDb reloads it; being static, its state
        /// is shared by all callers.
        /// </summary>
        private static DiaDbOperator _diaDbOperator = new DiaDbOperator(false);

        /// <summary>
        ///  利用DIA Device Id 取得 DDF Device Id
        /// </summary>
        /// <param name="diaDeviceId"></param>
        /// <returns></returns>
        public static long GetDdfDevieIdByDiaDeviceId(int diaDeviceId)
        {
            // The bool result of the lookup is ignored, so the caller gets whatever value the
            // operator writes to ddfDeviceId, whether or not a mapping was found.
            _diaDbOperator.GetDdfDeviceId(diaDeviceId, out long ddfDeviceId);
            return ddfDeviceId;
        }

        /// <summary>
        /// 利用裝置 ID 去找細部裝置類型
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="cpuFirst"></param>
        /// <returns></returns>
        public static DetailModuleType? GetDetailModuleTypeByDdfDeviceId(int deviceId, bool cpuFirst)
        {
            // The DDF id is first turned into a DIA id, and GetDdfInfos turns it back into a DDF
            // id before reading the DDF file, so both directions of the mapping must succeed. Only
            // the first info is used, and cpuFirst is passed through to the file reader.
            var firstDdfInfo = GetDdfInfos(GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, deviceId), cpuFirst).FirstOrDefault();
            // Null is returned when the lookup yields no info, including when either mapping step
            // fails.
            if (firstDdfInfo != null)
            {
                return firstDdfInfo.Product.ProductInformation.ProdFuncName;
            }
            return null;
        }

        /// <summary>
        /// 利用裝置 ID 去找產品代表碼
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="cpuFirst"></param>
        /// <returns></returns>
        public static string GetProductCodeByDdfDeviceId(int deviceId, bool cpuFirst)
        {
            // Same round trip as GetDetailModuleTypeByDdfDeviceId, reading ProdCode from the first
            // info instead; null when no info is found.
            var firstDdfInfo = GetDdfInfos(GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, deviceId), cpuFirst).FirstOrDefault();
            if (firstDdfInfo != null)
            {
                return firstDdfInfo.Product.ProductInformation.ProdCode;
            }
            return null;
        }

        /// <summary>
        /// 取得設備視圖裝置列表
        /// </summary>
        public static IEnumerable<IProductInfo> GetDeviceViewProductList(ProtocolType protocolType, string deviceName)
        {
            var productList = new List<IProductInfo>();

            // Only Modbus RTU builds a list. CANopen throws NotImplementedException, and every
            // other protocol returns the empty list.
            switch (protocolType)
            {
                case ProtocolType.Modbus_RTU:
                    {
                        foreach (ProductInfo productInfo in DdfReader.GetProductList(deviceName))
                        {
                            //Diadeviceid
                            uint deviceId = GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, productInfo.DeviceId);
                            // The DDF id is replaced in place by the DIA id, so the returned
                            // products carry DIA ids and the ProductInfo objects enumerated from
                            // DdfReader are themselves modified.
                            productInfo.DeviceId = deviceId;

                            productList.Add(productInfo);
                        }
                    }
                    break;

                case ProtocolType.CANopen:
                    throw new System.NotImplementedException();

                default:
                    return productList;
            }
            return productList;
        }

        /// <summary>
        /// 用細部產品類別去取產品
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="detailModuleType"></param>
        /// <returns></returns>
        public static IEnumerable<IProductInfo> GetDeviceViewProductListByDetailModuleType(string deviceName, DetailModuleType detailModuleType)
        {
            var productList = new List<IProductInfo>();

            // Same in-place DDF-to-DIA conversion as GetDeviceViewProductList, filtered by detail
            // module type and without a protocol switch.
            foreach (ProductInfo productInfo in DdfReader.GetProductListByDetailModuleType(deviceName, detailModuleType))
            {
                //Diadeviceid
                uint deviceId = GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, productInfo.DeviceId);
                productInfo.DeviceId = deviceId;

                productList.Add(productInfo);
            }

            return productList;
        }

        /// <summary>
        /// 取得網路視圖裝置列表
        /// </summary>
        public static IEnumerable<IProductInfo> GetNetworkViewProductList(ProtocolType protocolType)
        {
            var productList = new List<IProductInfo>();

            // CANopen is the only protocol handled here; any other value reaches the throw at the
            // end.
            if (protocolType == ProtocolType.CANopen)
            {
                var productInfos = EdsReader.GetProductList(ProtocolType.CANopen);
                foreach (var productInfo in productInfos)
                {
                    uint diadeviceid = GetDiaDeviceIdByDeviceId(FileTypeCode.EDS, productInfo.DeviceId);
                    // Each EDS id is overwritten with its DIA id before the items are copied into
                    // the result list.
                    productInfo.DeviceId = diadeviceid;
                }
                productList.AddRange(productInfos);
                return productList;
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// 取得列表上的小圖
        /// </summary>
        public static Image GetProductListIcon(long diaDeviceId, string deviceName)
        {
            Image icon = null;
            long ddfDeviceId = -1;
            long edsDeviceId = -1;
            long ioddDeviceId = -1;

            // Sources are tried in the order DDF, EDS, IODD; the first whose mapping succeeds and
            // is not -1 supplies the icon. Null is returned when none matches. For DDF the icon is
            // read under the key ProdNetIcon.
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId) && ddfDeviceId != -1)
            {
                icon = DdfReader.GetProductIcon(ddfDeviceId, "ProdNetIcon");
                return icon;
            }

            if (GetEdsDeviceId(diaDeviceId, out edsDeviceId) && edsDeviceId != -1)
            {
                icon = EdsReader.GetProductListIcon(edsDeviceId);
                return icon;
            }

            if (GetIoddDeviceId(diaDeviceId, out ioddDeviceId) && ioddDeviceId != -1)
            {
                icon = IoddReader.GetProductListIcon(ioddDeviceId);
                return icon;
            }

            return icon;
        }

        /// <summary>
        /// 取得裝置名稱
        /// </summary>
        public static string GetDeviceName(long diaDeviceId)
        {
            var deviceName = string.Empty;
            long ddfDeviceId = -1;
            long edsDeviceId = -1;
            long ioddDeviceId = -1;

            // The name comes from DDF first, then EDS. An IODD-mapped id and an unmapped id both
            // yield the empty string.
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId) && ddfDeviceId != -1)
            {
                deviceName = DdfReader.GetDeviceName(ddfDeviceId);
                return deviceName;
            }

            if (GetEdsDeviceId(diaDeviceId, out edsDeviceId) && edsDeviceId != -1)
            {
                deviceName = EdsReader.GetDeviceName(edsDeviceId);
                return deviceName;
            }

            if (GetIoddDeviceId(diaDeviceId, out ioddDeviceId))
            {
                // 改為選擇時才取md
                return deviceName;
            }
            return deviceName;
        }

        /// <summary>
        /// 取得模擬圖
        /// </summary>
        public static Image GetSimulateIcon(long diaDeviceId, string deviceName)
        {
            // Starts from the Unknown resource image, so a device with no mapping still gets a
            // picture. DDF icons come from the ProdSimIcon key rather than the ProdNetIcon key
            // used for list icons, and the IODD reader also receives deviceName.
            Image icon = Obledex.PLC.Common.Utility.Properties.Resources.Unknown;
            long ddfDeviceId = -1;
            long edsDeviceId = -1;
            long ioddDeviceId = -1;

            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId) && ddfDeviceId != -1)
            {
                icon = DdfReader.GetProductIcon(ddfDeviceId, "ProdSimIcon");
                return icon;
            }

            if (GetEdsDeviceId(diaDeviceId, out edsDeviceId) && edsDeviceId != -1)
            {
                icon = EdsReader.GetProductIcon(edsDeviceId);
                return icon;
            }

            if (GetIoddDeviceId(diaDeviceId, out ioddDeviceId) && ioddDeviceId != -1)
            {
                icon = IoddReader.GetProductIcon(ioddDeviceId, deviceName);
                return icon;
            }
            return icon;
        }

        /// <summary>
        /// 取得裝置描述
        /// </summary>
        public static string GetDeviceDescription(long diaDeviceId, string deviceName)
        {
            var description = string.Empty;
            long ddfDeviceId = -1;
            long edsDeviceId = -1;
            long ioddDeviceId = -1;

            // Each branch is taken on the mapping result alone; the first source found among DDF,
            // EDS and IODD supplies the text, otherwise the empty string is returned.
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
            {
                description = DdfReader.GetDeviceDescription(ddfDeviceId);
            }
            else if (GetEdsDeviceId(diaDeviceId, out edsDeviceId))
            {
                description = EdsReader.GetDeviceDescription(edsDeviceId);
            }
            else if (GetIoddDeviceId(diaDeviceId, out ioddDeviceId))
            {
                description = IoddReader.GetDeviceDescription(ioddDeviceId, deviceName);
            }
            return description;
        }

        /// <summary>
        /// 重置所有
        /// </summary>
        public static void ResetAll()
        {
            // Resets the three description readers, then clears the shared DIA mapping table.
            DdfReader.ResetAll();
            EdsReader.ResetAll();
            IoddReader.ResetAll();
            _diaDbOperator.ClearAll();
        }

        /// <summary>
        /// 是否有 Device.dia 的資料不是從 mdb 複製的
        /// </summary>
        /// <returns></returns>
        public static bool IsDataUpdateRequired()
        {
            return _diaDbOperator.IsDataUpdateRequired();
        }

        /// <summary>
        /// 是否有 EDS
        /// </summary>
        public static bool GetEdsDeviceId(long diaDeviceId, out long edsDeviceId)
        {
            edsDeviceId = -1;
            // The operator must assign its out parameter, so the -1 above is always overwritten;
            // the bool reports whether an EDS mapping exists.
            return _diaDbOperator.GetEdsDeviceId(diaDeviceId, out edsDeviceId);
        }

        /// <summary>
        /// 是否有 EDS
        /// </summary>
        public static bool HasEds(long diaDeviceId)
        {
            long edsDeviceId = -1;
            // Same lookup as GetEdsDeviceId, with the EDS id discarded.
            return _diaDbOperator.GetEdsDeviceId(diaDeviceId, out edsDeviceId);
        }

        /// <summary>
        /// EDS 資訊
        /// </summary>
        public static IEdsInfo GetEdsInfo(long diaDeviceId)
        {
            long edsDeviceId = -1;
            // Null when the DIA id has no EDS mapping; otherwise the EDS reader builds the info
            // for the mapped id.
            if (!GetEdsDeviceId(diaDeviceId, out edsDeviceId))
            {
                return null;
            }
            return EdsReader.GetEdsInfo(edsDeviceId);
        }

        /// <summary>
        /// 裝置集合
        /// </summary>
        public static IEnumerable<long> GetDiaDeviceIdListHaveIodd()
        {
            return _diaDbOperator.GetDiaDeviceIdListHaveIodd();
        }

        /// <summary>
        /// 取得供應商資訊
        /// </summary>
        /// <param name="vendorId">供應商編號</param>
        /// <returns>供應商名稱、供應商文字</returns>
        public static (string vendorName, string vendorText) GetVendorInfo(uint vendorId)
        {
            return IoddReader.GetVendorInfo(vendorId);
        }

        /// <summary>
        /// 判斷是否有IOLink裴置
        /// </summary>
        /// <param name="iODDVersion"></param>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        public static MyResult<long> GetIoddDeviceId(IoddVersion iODDVersion, uint vendorId, uint deviceId, string productId)
        {
            // The result comes straight from IoddReader.IsIoLinkDeviceExisted; nothing here is
            // translated through the DIA table.
            return IoddReader.IsIoLinkDeviceExisted(iODDVersion, vendorId, deviceId, productId);
        }

        /// <summary>
        /// 取得IO link 裝置資訊
        /// </summary>
        /// <param name="diaDeviceId">DIA 裝置編號</param>
        /// <returns></returns>
        public static IOLinkDeviceDescription_t GetIOLinkDeviceDescription(long diaDeviceId)
        {
            IOLinkDeviceDescription_t ioddDevice = new IOLinkDeviceDescription_t();
            // A new default IOLinkDeviceDescription_t is returned instead of null when the DIA id
            // has no IODD mapping or maps to -1.
            if (!GetIoddDeviceId(diaDeviceId, out long ioddDeviceId) || ioddDeviceId == -1)
            {
                return ioddDevice;
            }

            return IoddReader.GetIOLinkDeviceDescription(ioddDeviceId);
        }

        /// <summary>
        /// 取得IO link 裝置資訊
        /// </summary>
        /// <param name="ioddDeviceId">Iodd 裝置編號</param>
        /// <returns></returns>
        public static IOLinkDeviceDescription_t GetIOLinkDeviceDescriptionByIoddDeviceId(long ioddDeviceId)
        {
            // Takes an IODD id directly and skips the DIA mapping used by the overload above.
            return IoddReader.GetIOLinkDeviceDescription(ioddDeviceId);
        }

        /// <summary>
        /// 利用 DIA 裝置ID 去找 IODD 裝置ID
        /// </summary>
        public static bool GetIoddDeviceId(long diaDeviceId, out long ioddDeviceId)
        {
            // The operator must assign the out value, so this -1 never reaches the caller; callers
            // that need a usable id check for -1 themselves.
            ioddDeviceId = -1;
            return _diaDbOperator.GetIoddDeviceId(diaDeviceId, out ioddDeviceId);
        }

        /// <summary>
        /// 取得供應商Id
        /// </summary>
        /// <param name="ioddDeviceId"></param>
        /// <returns></returns>
        public static MyResult<long> GetIoddVendorId(long ioddDeviceId)
        {
            return IoddReader.GetVendorId(ioddDeviceId);
        }

        /// <summary>
        /// 取得裝置族群名稱
        /// </summary>
        /// <param name="ioddId"></param>
        /// <returns></returns>
        public static string GetIoddDeviceFamily(long ioddId)
        {
            return IoddReader.GetDeviceFamily(ioddId);
        }

        /// <summary>
        /// 取得Iodd版本
        /// </summary>
        /// <param name="ioddId"></param>
        /// <returns></returns>
        public static string GetIoddVersion(long ioddId)
        {
            return IoddReader.GetIoddVersion(ioddId);
        }

        /// <summary>
        /// 取得Iodd 裝置名稱
        /// </summary>
        ///
        /// <param name="ioddId"></param>
        /// <returns></returns>
        public static string GetIoddDeviceName(long ioddId)
        {
            return IoddReader.GetIoddDeviceName(ioddId);
        }

        /// <summary>
        /// 取得供應商名稱
        /// </summary>
        /// <param name="ioddProductId"></param>
        /// <returns></returns>
        public static string GetIoddVendorName(long ioddProductId)
        {
            return IoddReader.GetVendorName(ioddProductId);
        }

        /// <summary>
        /// 利用dia裝置Id取得iodd裝置Id
        /// </summary>
        /// <param name="diaDeviceId"></param>
        /// <returns></returns>
        public static long GetIoddDeviceIdByDiaDeviceId(long diaDeviceId)
        {
            // Collapses the lookup into one value: -1 when the mapping fails, otherwise the mapped
            // IODD id.
            if (!_diaDbOperator.GetIoddDeviceId(diaDeviceId, out long ioddDeviceId))
            {
                return -1;
            }

            return ioddDeviceId;
        }

        /// <summary>
        /// 利用唯一值取得Dia裝置Id
        /// </summary>
        /// <param name="ioddDevice"></param>
        /// <returns></returns>
        public static MyResult<long> GetDiaDeviceIdByIoddUnique(IIoddDevice ioddDevice)
        {
            // On failure, IoddReader's result is passed back unchanged. On success its id is
            // translated through the DIA table with FileTypeCode.IODD, so a successful ReturnValue
            // is a DIA id.
            MyResult<long> devId = IoddReader.GetDeviceIdByUnique(ioddDevice);
            long ddfDevId = 0; // Diadatabase入的時候會轉跑到非Zero
            if (devId.Result)
            {
                ddfDevId = GetDiaDeviceIdByDeviceId(FileTypeCode.IODD, devId.ReturnValue);
                return new MyResult<long>
                {
                    Result = true,
                    ReturnValue = ddfDevId,
                };
            }
            return devId;
        }

        /// <summary>
        /// 取得IOLinkDevice 內容
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static MyResult<IOLinkDeviceDescription_t> GetIOLinkDeviceDescription(string filePath)
        {
            // File-path overload that delegates to IoddReader and involves no DIA mapping.
            return IoddReader.GetIOLinkDeviceDescription(filePath);
        }


        /// <summary>
        /// 取得裝置是否有支援 Data Storage
        /// </summary>
        public static bool IsIoddDataStorageActiveState(long ioddDeviceId)
        {
            return IoddReader.IsIoddDataStorageActiveState(ioddDeviceId);
        }

        /// <summary>
        /// 取得裝置更新時間
        /// 不支援可讀寫
        /// </summary>
        /// <param name="ioddDeviceId"></param>
        /// <returns></returns>
        public static uint GetIoddCycleTimeUs(long ioddDeviceId)
        {
            return IoddReader.GetCycleTimeUs(ioddDeviceId);
        }

        /// <summary>
        /// 取得裝置資訊
        /// </summary>
        /// <param name="ioddDeviceId"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        public static IIoddDevice GetIoddDevice(long ioddDeviceId, string productId)
        {
            return IoddReader.GetIoddDevice(ioddDeviceId, productId);
        }

        /// <summary>
        /// 取得Iodd檔案所綁定的資料夾
        /// </summary>
        /// <param name="ioddDeviceId"></param>
        /// <returns></returns>
        public static string GetIoddFolderName(long ioddDeviceId)
        {
            return IoddReader.GetIoddFolderName(ioddDeviceId);
        }

        /// <summary>
        /// 是否為 IO-Link Master，且 Image level = Product
        /// </summary>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static bool IsSupoortIoLinkFromFile(string machineCode)
        {
            // The machine code is resolved to a DDF id with the series fixed to AS. That DDF id,
            // not a DIA id, selects the file read below, and -1 means no match.
            var deviceId = DdfReader.GetDeviceIdByMachineCode(machineCode, "AS");
            if (deviceId == -1)
            {
                return false;
            }

            var ddfFileName = DdfReader.GetDdfFileName(deviceId);
            var ddfInfos = DdfReaderFromFile.GetDdfInfos(Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, ddfFileName), cpuFirst: true);
            if (ddfInfos.Any())
            {
                // Only the first DDF info and its first CPU-mode entry are examined. The answer is
                // true when that mode lists IO_Link among its protocols, and false in every other
                // case.
                var mode = ddfInfos.FirstOrDefault().UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode == ModuleMode.CPU);
                if (mode == null)
                {
                    return false;
                }
                return mode.ProtocolTypeList.Any(x => x == ProtocolType.IO_Link);
            }
            return false;
        }

        /// <summary>
        /// 若 scan 到的  productIs 為空值，需依照 vendorId,deviceId查出最新的 productIs並填入
        /// </summary>
        /// <param name="ioddVersion"></param>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static string GetIoddProductIdIfScanProductIdIsEmpty(IoddVersion ioddVersion, uint vendorId, uint deviceId)
        {
            return IoddReader.GetIoddProductIdIfScanProductIdIsEmpty(ioddVersion, vendorId, deviceId);
        }
        #region 從檔案讀取

        /// <summary>
        /// 是否為空架構，以裝置ID判斷，裝置ID請使用 DIA 的值
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static bool IsUnknownDevice(long deviceId)
        {
            // The id is handed to DdfReader as it is; no DIA-to-DDF translation happens here.
            return DdfReader.IsUnknownDevice(deviceId);
        }

        /// <summary>
        /// 利用主模組產品代碼轉device Id
        /// </summary>
        /// <param name="cpuModuleNo">AH CPU產品代碼 </param>
        /// <returns>dia device Id</returns>
        public static long GetDeviceIdByCpuModuleNo(string cpuModuleNo)
        {
            // -1 is returned when DdfReader finds no device for the code; otherwise the DDF id is
            // translated to a DIA id by the mapping table.
            long diaDeviceId = -1;
            var ddfDeviceId = DdfReader.GetDeviceIdByCpuModuleNo(cpuModuleNo);
            if (ddfDeviceId != -1)
            {
                diaDeviceId = _diaDbOperator.GetDiaDeivceId(ddfDeviceId);
            }
            return diaDeviceId;
        }

        /// <summary>
        /// DvpPLS Machine Code To DIA Device ID
        /// </summary>
        public static long GetDeviceIdByMachineCode(string machineCode, string series)
        {
            // Same two-step lookup as GetDeviceIdByCpuModuleNo, keyed by machine code and series.
            long diaDeviceId = -1;
            var ddfDeviceId = DdfReader.GetDeviceIdByMachineCode(machineCode, series);
            if (ddfDeviceId != -1)
            {
                diaDeviceId = _diaDbOperator.GetDiaDeivceId(ddfDeviceId);
            }
            return diaDeviceId;
        }

        public static long GetDeviceIdByMachineCodePwr(string series, string machineCode)
        {
            // Same two-step lookup, through DdfReader's Pwr variant, which takes the series before
            // the machine code.
            long diaDeviceId = -1;
            var ddfDeviceId = DdfReader.GetDeviceIdByMachineCodePwr(series, machineCode);
            if (ddfDeviceId != -1)
            {
                diaDeviceId = _diaDbOperator.GetDiaDeivceId(ddfDeviceId);
            }
            return diaDeviceId;
        }

        /// <summary>
        /// 利用產品代碼取得 DIA DeviceId
        /// </summary>
        /// <param name="prodCode"></param>
        /// <returns></returns>
        public static MyResult<long> GetDiaDeviceIdByProdCode(string prodCode)
        {
            // A failed DdfReader result is returned unchanged; a successful one is rebuilt with
            // its DDF id replaced by the DIA id.
            var result = DdfReader.GetDeviceIdByProdCode(prodCode);
            if (!result.Result)
            {
                return result;
            }

            long diaDeviceId = GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, result.ReturnValue);

            return new MyResult<long>
            {
                Result = true,
                ReturnValue = diaDeviceId,
            };
        }

        /// <summary>
        /// 取得功能卡插槽類型對應的裝置ID
        /// </summary>
        /// <param name="functionCard"></param>
        /// <param name="diaDeviceId"></param>
        /// <returns></returns>
        public static bool GetDeviceIdByFunctionCardSlotType(FunctionCardSlotType functionCard, out long diaDeviceId)
        {
            diaDeviceId = -1;
            // The slot type's primary keyword is used as the function card product code. A -1 from
            // DdfReader makes the method return false with diaDeviceId left at -1.
            var functionCardProdCode = functionCard.GetPrimaryKeyword();

            var ddfDeviceId = DdfReader.GetFunctionCardDeviceId(functionCardProdCode);
            if (ddfDeviceId == -1)
            {
                return false;
            }

            diaDeviceId = GetDiaDeviceId(ddfDeviceId);
            return true;
        }

        /// <summary>
        /// 取得限制安裝位置清單
        /// </summary>
        public static IEnumerable<IInstallRestrictions> GetInstallRestrictionsFromFile(long diaDeviceId)
        {
            IEnumerable<IInstallRestrictions> installRestrictions = new List<IInstallRestrictions>();

            // With no DDF mapping the empty list is returned; otherwise the restrictions are read
            // from that device's DDF file.
            if (GetDdfDeviceId(diaDeviceId, out long ddfDeviceId))
            {
                var ddfFileName = DdfReader.GetDdfFileName(ddfDeviceId);
                installRestrictions = DdfReaderFromFile.GetInstallRestrictions(Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, ddfFileName));
            }

            return installRestrictions;
        }

        /// <summary>
        /// 取得所有單機CPU產品型錄已排序
        /// </summary>
        public static IList<ICpuProductInfo> GetStandaloneDeviceProductCatalogs()
        {
            // Walks every DIA id in the table and keeps those with a DDF mapping whose
            // network-view product type equals CPU, ignoring case. Each kept entry gets its
            // DeviceId set to the DIA id; the list holds product infos despite its name.
            var diaDeviceIdList = _diaDbOperator.GetDiaDeviceId();
            var ddfDeviceIdList = new List<ICpuProductInfo>();
            long ddfDeviceId = -1;
            foreach (var diaDeviceId in diaDeviceIdList)
            {
                if (_diaDbOperator.GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
                {
                    var productInfo = DdfReader.GetNetworkViewProductInfo(ddfDeviceId);
                    if (productInfo is null || !string.Equals(productInfo.ProductType, "CPU", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }

                    productInfo.DeviceId = diaDeviceId;
                    ddfDeviceIdList.Add(productInfo);
                }
            }
            // Null entries sort first and the rest are ordered by ProductName with string.Compare.
            // For example, with x null and y set the comparer returns -1, with x set and y null it
            // returns 1, and with both null it returns 0.
            ddfDeviceIdList.Sort((x, y) => { return x is not null ? y is not null ? string.Compare(x.ProductName, y.ProductName) : 1 : y is not null ? -1 : 0; });
            return ddfDeviceIdList;
        }

        /// <summary>
        /// 是否需要背板
        /// </summary>
        public static bool NeedRack(int deviceId)
        {
            // Returns false when the DIA id has no DDF mapping; otherwise the answer depends on
            // the series of each info read from the DDF file.
            long ddfDeviceId = -1;
            if (!GetDdfDeviceId(deviceId, out ddfDeviceId))
            {
                return false;
            }

            var ddfInfos = GetDdfInfosFromFile(ddfDeviceId);
            var result = true;

            foreach (var ddfInfo in ddfInfos)
            {
                //處理 TPS 系列沒有背板的問題
                if (ddfInfo.Product.ProductInformation.ProdSeries == DeviceType.TP)
                {
                    result = result;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// 取得預設支援的背板Id
        /// </summary>
        public static bool GetDefaultSupportRackId(int deviceId, out int rackDiaDeviceId)
        {
            // rackDiaDeviceId stays -1 unless a default backplane is found and its product code
            // resolves.
            rackDiaDeviceId = -1;
            long ddfDeviceId = -1;
            if (!GetDdfDeviceId(deviceId, out ddfDeviceId))
            {
                return false;
            }

            var ddfInfos = GetDdfInfosFromFile(ddfDeviceId);
            if (!ddfInfos.Any())
            {
                return false;
            }

            // Only the first DDF info's backplane list is searched, for the entry flagged as the
            // default.
            var frame = ddfInfos.FirstOrDefault().UserDefine.SupportBackplaneList.FirstOrDefault(x => x.IsDefaultBackplane);
            if (frame is null)
            {
                return false;
            }

            // The module id is prefixed with 0x to form the product code passed to DdfReader. The
            // method returns true once a default entry exists, even if this lookup fails and
            // rackDiaDeviceId stays -1; a resolved DIA id is cast from long to int.
            var frameId = DdfReader.GetDeviceIdByProdCode("0x" + frame.ModuleID);
            if (frameId.Result)
            {
                rackDiaDeviceId = (int)GetDiaDeviceId(frameId.ReturnValue);
            }

            return true;
        }

        /// <summary>
        /// 取得支援的背板名稱
        /// </summary>
        public static string GetRackName(int diaDeviceId)
        {
            long ddfDeviceId = -1;
            if (!GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
            {
                return string.Empty;
            }

            // The result is the empty string when the DIA id has no DDF mapping or the file yields
            // no info; otherwise it is the first info's Basic.Device.ProdType.
            var ddfInfos = GetDdfInfosFromFile(ddfDeviceId);
            if (!ddfInfos.Any())
            {
                return string.Empty;
            }

            return ddfInfos.FirstOrDefault().Basic.Device.ProdType;
        }

        /// <summary>
        /// 利用產品名稱取得 DIA DeviceId
        /// </summary>
        /// <param name="prodName"></param>
        /// <returns></returns>
        public static long GetDeviceIdByProdName(string prodName)
        {
            // Returns DdfReader's id as it stands; nothing here translates it through the DIA
            // table.
            return DdfReader.GetDeviceId(prodName);
        }

        /// <summary>
        /// 取得主機種類
        /// </summary>
        public static DeviceType GetDeviceType(string cpuCode)
        {
            return DdfReader.GetDeviceType(cpuCode);
        }

        /// <summary>
        /// 取得指定裝置主機種類
        /// </summary>
        public static DeviceType GetDeviceType(int deviceId)
        {
            // deviceId goes straight to DdfReader, and the series is read from the product
            // information it returns.
            return DdfReader.GetProductInformation(deviceId).ProdSeries;
        }

        /// <summary>
        /// 取得裝置描述檔原始 XML 物件型別定義
        /// </summary>
        public static IEnumerable<IDdfInfo> GetDdfInfos(long diaDeviceId, bool cpuFirst = true)
        {
            // Returns an empty list when the DIA id has no DDF mapping; otherwise the DDF file is
            // read, with cpuFirst passed through.
            var result = new List<IDdfInfo>();
            long ddfDeviceId = -1;
            if (!GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
            {
                return result;
            }

            return GetDdfInfosFromFile(ddfDeviceId, cpuFirst);
        }

        /// <summary>
        /// 取得模組中io-link感測器的數量
        /// </summary>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static uint GetIoLinkSensorCountFromFile(string machineCode)
        {
            uint portCount = 0u;
            // Uses the same machine-code and file lookup as IsSupoortIoLinkFromFile. The count is
            // the number of physical ports in the first CPU-mode entry, and 0 when the device, the
            // info or that mode is missing.
            var deviceId = DdfReader.GetDeviceIdByMachineCode(machineCode, "AS");
            if (deviceId == -1)
            {
                return portCount;
            }

            var ddfFileName = DdfReader.GetDdfFileName(deviceId);
            var ddfInfos = DdfReaderFromFile.GetDdfInfos(Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, ddfFileName), cpuFirst: true);
            //取得Ddf 內模組的PhysicalPort 的數量
            if (ddfInfos.Any())
            {
                var mode = ddfInfos.FirstOrDefault().UserDefine.ModeList.FirstOrDefault(x => x.ModuleMode == ModuleMode.CPU);
                if (mode == null)
                {
                    return portCount;
                }
                return (uint)mode.PhysicalPortList.Count();
            }
            return portCount;
        }

        /// <summary>
        /// 是否有 DDF 資訊
        /// </summary>
        /// <param name="diaDeviceId"></param>
        /// <returns></returns>
        public static bool HasDdf(long diaDeviceId)
        {
            long ddfDeviceId = -1;
            return _diaDbOperator.GetDdfDeviceId(diaDeviceId, out ddfDeviceId);
        }

        /// <summary>
        /// 利用檔名與SubVersion 取得裝置描述
        /// </summary>
        public static IDdfInfo GetDdfInfo(string filePath, string fwVer = null)
        {
            // Reads the DDF file at the given path; fwVer is passed through unchanged and defaults
            // to null.
            return DdfReaderFromFile.GetDdfInfo(filePath, fwVer);
        }

        /// <summary>
        /// 利用檔名 取得裝置描述
        /// </summary>
        public static IEnumerable<IDdfInfo> GetDdfInfos(string filePath)
        {
            // Always asks the file reader with cpuFirst set to true.
            return DdfReaderFromFile.GetDdfInfos(filePath, true);
        }

        /// <summary>
        /// 重新載入Db檔案
        /// </summary>
        public static void ReloadDb()
        {
            _diaDbOperator.ReloadDb();
        }
        #endregion
        #endregion

        #region PrivateFunction

        /// <summary>
        /// 利用 DIA 裝置ID 去找 DDF 裝置ID
        /// </summary>
        private static bool GetDdfDeviceId(long diaDeviceId, out long ddfDeviceId)
        {
            // Private counterpart of the public EDS and IODD lookups. The bool says whether a DDF
            // mapping exists, and callers such as GetProductListIcon also reject -1.
            ddfDeviceId = -1;
            return _diaDbOperator.GetDdfDeviceId(diaDeviceId, out ddfDeviceId);
        }

        /// <summary>
        /// 利用檔案類型與來源裝置ID查出Dia裝置ID
        /// </summary>
        /// <param name="fileTypeCode"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        private static uint GetDiaDeviceIdByDeviceId(FileTypeCode fileTypeCode, long deviceId)
        {
            // The operator's result is cast to uint. Callers store it in DeviceId fields or widen
            // it back to long.
            return (uint)_diaDbOperator.GetDiaDeviceIdByDeviceId(fileTypeCode, deviceId);
        }

        /// <summary>
        /// 取得裝置ID
        /// </summary>
        private static long GetDiaDeviceId(long ddfDeviceId)
        {
            // Translates a DDF id to a DIA id through the mapping table's GetDiaDeviceId method.
            return _diaDbOperator.GetDiaDeviceId(ddfDeviceId);
        }

        /// <summary>
        /// 取得裝置描述檔原始 XML 物件型別定義
        /// </summary>
        private static IEnumerable<IDdfInfo> GetDdfInfosFromFile(long ddfDeviceId, bool cpuFirst = true)
        {
            // The file name comes from DdfReader and is joined to
            // ProjectInfo.DESCRIPTION_PATH_DDF; cpuFirst defaults to true.
            var ddfFileName = DdfReader.GetDdfFileName(ddfDeviceId);
            return DdfReaderFromFile.GetDdfInfos(Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, ddfFileName), cpuFirst);
        }
        #endregion
    }
}
