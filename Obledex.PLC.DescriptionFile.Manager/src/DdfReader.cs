/*
 * Exposes device description lookups as static methods that all forward to one DdfDbOperator kept
 * in a static field, so every caller shares that operator and whatever state it holds. Most
 * methods pass their arguments straight through and return the operator's answer unchanged. A few
 * add local logic: choosing a product list by diagram view, picking the lowest firmware version by
 * numeric rather than text order, and building a product description text. Calling ResetAll acts
 * on the shared operator, so it affects every later lookup made through this class.
 */
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.RepositoryOperator;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Define;
using CommonEnumDef = Obledex.PLC.Define.Enum;
using DeviceType = Obledex.PLC.ProjectFile.V0003.DeviceType;
using Image = System.Drawing.Image;

namespace Obledex.PLC.DescriptionFile.Manager
{
    internal static class DdfReader
    {
        /// <summary>
        /// Created once when the class is first used and never replaced; every method below goes
        /// through this instance.
        /// </summary>
        static DdfDbOperator _ddfDbOperator = new DdfDbOperator(false);

        internal static string GetDdfFileName(long deviceId)
        {
            return _ddfDbOperator.GetDdfFileName(deviceId);
        }

        internal static MyResult<long> GetDeviceIdByProdCode(string prodCode)
        {
            return _ddfDbOperator.GetDeviceIdByProdCode(prodCode);
        }

        internal static bool CheckFileIsAlreadyExists(IDdfDevice ddfDevice)
        {
            return _ddfDbOperator.CheckFileIsAlreadyExists(ddfDevice);
        }

        internal static Image GetProductIcon(long ddfDeviceId, string attribute)
        {
            return _ddfDbOperator.GetProductIcon(ddfDeviceId, attribute);
        }

        internal static long GetDeviceIdByCpuModuleNo(string cpuModuleNo)
        {
            return _ddfDbOperator.GetDeviceIdByCpuModuleNo(cpuModuleNo);
        }

        /// <summary>
        /// Takes moduleId before series, while GetDeviceIdByMachineCodePwr takes series first; each
        /// passes its arguments on in its own order.
        /// </summary>
        internal static long GetDeviceIdByMachineCode(string moduleId, string series)
        {
            return _ddfDbOperator.GetDeviceIdByModuleMachineCode(moduleId, series);
        }

        internal static bool IsUnknownDevice(long deviceId)
        {
            return _ddfDbOperator.IsUnknownDevice(deviceId);
        }

        internal static long GetDeviceIdByMachineCodePwr(string series, string moduleId)
        {
            return _ddfDbOperator.GetDeviceIdByMachineCodePwr(series, moduleId);
        }

        internal static string GetDeviceName(long deviceId)
        {
            return _ddfDbOperator.GetDeviceName(deviceId);
        }

        internal static long GetDeviceId(string prodName)
        {
            return _ddfDbOperator.GetDeviceId(prodName);
        }

        internal static long GetFunctionCardDeviceId(string functionCardName)
        {
            return _ddfDbOperator.GetFunctionCardDeviceId(functionCardName);
        }

        internal static string GetDeviceDescription(long ddfDeviceId)
        {
            return _ddfDbOperator.GetDeviceDescription(ddfDeviceId);
        }

        internal static Structure.CpuProductInfo GetNetworkViewProductInfo(long ddfDeviceId)
        {
            return _ddfDbOperator.GetNetworkViewProductList(ddfDeviceId);
        }

        /// <summary>
        /// Resets the one shared operator, so every later call through this class sees the reset
        /// state.
        /// </summary>
        internal static void ResetAll()
        {
            _ddfDbOperator.ResetAll();
        }

        /// <summary>
        /// Uses the operator's lookup that takes no firmware version, so only the device id selects
        /// the result.
        /// </summary>
        internal static IProductInformation GetProductInformation(long deviceId)
        {
            return _ddfDbOperator.GetProductInformationWithoutFwVer(deviceId);
        }

        internal static DeviceType GetDeviceType(string cpuCode)
        {
            return _ddfDbOperator.GetDeviceTypeByCpuCode(cpuCode);
        }

        internal static IList<Structure.ProductInfo> GetProductList(string deviceName)
        {
            return _ddfDbOperator.GetProductList(deviceName);
        }

        internal static IList<Structure.ProductInfo> GetProductListByDetailModuleType(string deviceName, CommonEnumDef.DetailModuleType detailModuleType)
        {
            return _ddfDbOperator.GetProductListByDetailModuleType(deviceName, detailModuleType);
        }

        /// <summary>
        /// Network and Device views each map to their own operator list; any other DiagramView
        /// value returns null rather than an empty sequence, so callers must check for null.
        /// </summary>
        internal static IEnumerable<ICpuProductInfo> GetProductList(CommonEnumDef.DiagramView diagramView)
        {
            switch (diagramView)
            {
                case CommonEnumDef.DiagramView.Network:
                    return _ddfDbOperator.GetNetworkViewProductList();
                case CommonEnumDef.DiagramView.Device:
                    return _ddfDbOperator.GetDeviceViewProductList();
                default:
                    return null;
            }
        }

        private static IBasic GetBasic(long deviceId, string fwVer)
        {
            return _ddfDbOperator.GetBasic(deviceId, fwVer);
        }

        private static IProduct GetProduct(long deviceId, string fwVer, Structure.DdfInfo baseDdfInfo)
        {
            return _ddfDbOperator.GetProduct(deviceId, fwVer, baseDdfInfo);
        }

        /// <summary>
        /// Compares versions as System.Version rather than as text: for "1.10" and "1.2" it returns
        /// "1.2", where string order would pick "1.10". A string that System.Version cannot parse
        /// throws, and an empty list also ends in an exception.
        /// </summary>
        private static string GetMinimumVersion(IEnumerable<string> versionList)
        {
            List<System.Version> tempList = new List<System.Version>();
            foreach (var version in versionList)
            {
                tempList.Add(new System.Version(version));
            }
            // IndexOf finds the first position equal to the minimum, so if two strings parse to
            // the same version, the earlier one is returned.
            var index = tempList.IndexOf(tempList.Min());
            // Maps back to the caller's original string, so its exact spelling is kept rather than
            // the Version's own formatting.
            return versionList.ElementAt(index);
        }

        private static IEnumerable<string> GetVersionList(long deviceId)
        {
            return _ddfDbOperator.GetVersionList(deviceId);
        }

        /// <summary>
        /// Builds three lines: the description name, the internal and external current in mA, and
        /// the width in mm. For example, 100 and 0 mA with width 30 give a middle line ending
        /// "(Internal)100mA, (External)0mA". A null productInformation throws.
        /// </summary>
        private static string GetProductDescription(IProductInformation productInformation)
        {
            return productInformation.ProdDescrName
                + System.Environment.NewLine
                + "Module current consumption: (Internal)"
                + productInformation.CurrentConsumption + "mA, "
                + "(External)"
                + productInformation.ExtCurrentConsumption
                + "mA"
                + System.Environment.NewLine
                + "Module total witdh: "
                + productInformation.ProdWidth
                + "mm";
        }

        /// <summary>
        /// Packs the five identifying fields into a new DdfDevice, the shape that
        /// CheckFileIsAlreadyExists takes.
        /// </summary>
        private static IDdfDevice GetDevice(string vendorCode, string prodClass, DeviceType prodSeries, string prodType, string prodCode)
        {
            return new Common.Interface.DescriptionFile.DdfDevice
            {
                VendorCode = vendorCode,
                ProdClass = prodClass,
                ProdSeries = prodSeries,
                ProdType = prodType,
                ProdCode = prodCode
            };
        }
    }
}
