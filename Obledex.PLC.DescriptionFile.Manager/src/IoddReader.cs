/*
 * Static entry point to a shared IODD database operator, plus one path that reads an IODD file
 * directly. Most methods pass their ids or keys to the operator unchanged and return its result as
 * it is. Initialize can put a new operator in place, and every later call then goes to the new
 * instance. The string overload of GetIOLinkDeviceDescription does not use the database: it builds
 * an IoddParser and turns its error text into a MyResult.
 */
using System.Collections.Generic;
using System.Drawing;

using Obledex.PLC.Define.Enum;

using TEConcept.IOLink.IODD.Types;

using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Interface.DescriptionFile;

using Obledex.PLC.DescriptionFile.Parser;

using Obledex.PLC.DescriptionFile.RepositoryOperator;

namespace Obledex.PLC.DescriptionFile.Manager
{
    internal static class IoddReader
    {
        #region - Field Declaration -

        // Get iodd file database operator.
        private static IoddDbOperator _ioddDbOperator = new IoddDbOperator();
        #endregion - Field Declaration -

        #region - Static Public Method Declaration -

        /// <summary>
        /// With isReload true, a new operator built with the reload flag always replaces the
        /// current one. With false, a default operator is created only if the field is null;
        /// otherwise the call does nothing.
        /// </summary>
        internal static void Initialize(bool isReload = false)
        {
            if (isReload)
            {
                _ioddDbOperator = new IoddDbOperator(isReload);
                return;
            }

            if (_ioddDbOperator == null)
            {
                _ioddDbOperator = new IoddDbOperator();
                return;
            }
        }

        /// <summary>
        /// The MyResult comes from the operator; this layer adds no checks of its own.
        /// </summary>
        internal static MyResult<long> IsIoLinkDeviceExisted(IoddVersion iODDVersion, uint vendorId, uint deviceId, string productId)
        {
            return _ioddDbOperator.IsIoLinkDeviceExisted(iODDVersion,
                                                         vendorId,
                                                         deviceId,
                                                         productId);
        }

        /// <summary>
        /// Reset iodd data.
        /// </summary>
        /// <returns></returns>
        internal static bool ResetAll()
        {
            return _ioddDbOperator.ResetAll();
        }

        internal static MyResult<long> GetVendorId(long ioddId)
        {
            return _ioddDbOperator.GetVendorId(ioddId);
        }
        #endregion - Static Public Method Declaration -

        #region - Static Public Method Declaration for DeviceManager -

        internal static string GetIoddVersion(long ioddId)
        {
            return _ioddDbOperator.GetVersion(ioddId);
        }

        internal static string GetIoddDeviceName(long ioddId)
        {
            return _ioddDbOperator.GetDeviceName(ioddId);
        }

        internal static IEnumerable<long> GetIoddProductRowList(long ioddId)
        {
            return _ioddDbOperator.GetIoddProductRowList(ioddId);
        }
        #endregion - Static Public Method Declaration for DeviceManager -

        #region - Static Public Method Declaration -

        internal static Image GetProductListIcon(long ioddDeviceId)
        {
            return _ioddDbOperator.GetProductListIcon(ioddDeviceId);
        }

        internal static string GetProductId(long ioddId)
        {
            return _ioddDbOperator.GetProductId(ioddId);
        }

        internal static string GetDeviceFamily(long ioddId)
        {
            return _ioddDbOperator.GetDeviceFamily(ioddId);
        }

        internal static string GetVendorName(long ioddProductId)
        {
            return _ioddDbOperator.GetVendorName(ioddProductId);
        }

        /// <summary>
        /// Forwards to a different operator method from GetIoddProductIdList, although both take an
        /// IODD device id.
        /// </summary>
        internal static List<long> GetIoddProductIdListByIoddDeviceId(long deviceId)
        {
            return _ioddDbOperator.GetIoddProductIdListByIoddDeviceId(deviceId);
        }


        /// <summary>
        /// Get device description by device id.
        /// </summary>
        /// <param name="ioddDeviceId"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        internal static string GetDeviceDescription(long ioddDeviceId, string deviceName)
        {
            return _ioddDbOperator.GetDeviceDescription(ioddDeviceId, deviceName);
        }

        /// <summary>
        /// Get product icon by device id.
        /// </summary>
        /// <param name="ioddDeviceId"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        internal static Image GetProductIcon(long ioddDeviceId, string deviceName)
        {
            return _ioddDbOperator.GetProductIcon(ioddDeviceId, deviceName);
        }

        /// <summary>
        /// This overload reads the description from the database by id; the string overload below
        /// parses a file instead.
        /// </summary>
        internal static IOLinkDeviceDescription_t GetIOLinkDeviceDescription(long deviceId)
        {
            return _ioddDbOperator.GetIOLinkDeviceDescription(deviceId);
        }

        internal static List<long> GetIoddProductIdList(long ioddDeviceId)
        {
            return _ioddDbOperator.GetIoddProductIdList(ioddDeviceId);
        }

        internal static IIoddDevice GetIoddUnique(long ioddDeviceId)
        {
            return _ioddDbOperator.GetIoddUnique(ioddDeviceId);
        }

        /// <summary>
        /// One overload takes a device object; the other takes vendor id, device id and IODD
        /// version separately.
        /// </summary>
        internal static MyResult<long> GetDeviceIdByUnique(IIoddDevice ioddDevice)
        {
            return _ioddDbOperator.GetDeviceIdByUnique(ioddDevice);
        }

        internal static MyResult<long> GetDeviceIdByUnique(uint vendorId, uint deviceId, IoddVersion ioddVersion)
        {
            return _ioddDbOperator.GetDeviceIdByUnique(vendorId, deviceId, ioddVersion);
        }

        /// <summary>
        /// Answer the iodd file name for reimport.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        internal static MyResult<string> GetFileName(uint vendorId, uint deviceId)
        {
            return _ioddDbOperator.GetFileName(vendorId, deviceId);
        }

        /// <summary>
        /// The named tuple comes straight from the operator.
        /// </summary>
        internal static (string VendorName, string VendorUrl) GetVendorInfo(uint vendorId)
        {
            return _ioddDbOperator.GetVendorInfo(vendorId);
        }

        /// <summary>
        /// Get device description by parsing the file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal static MyResult<IOLinkDeviceDescription_t> GetIOLinkDeviceDescription(string filePath)
        {
            // A null or empty path returns a failed result without creating a parser; a path of
            // only spaces passes this check.
            if (string.IsNullOrEmpty(filePath))
            {
                return new MyResult<IOLinkDeviceDescription_t>
                {
                    Result = false,
                    ErrorMessage = "File Path is wrong."
                };
            }

            // The parser reports problems through the errorMessage out value; any non-empty
            // message counts as failure, whatever the parsed object holds.
            var iOLinkDeviceDescriptionObj = new IoddParser(filePath, out string errorMessage);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new MyResult<IOLinkDeviceDescription_t>
                {
                    Result = false,
                    ErrorMessage = errorMessage
                };
            }

            // Reached only when errorMessage is null or empty; ErrorMessage is left unset, and
            // ReturnValue takes the description the parser read.
            return new MyResult<IOLinkDeviceDescription_t>
            {
                Result = true,
                ReturnValue = iOLinkDeviceDescriptionObj.IOLinkDeviceDescription
            };
        }

        internal static bool IsIoddDataStorageActiveState(long deviceId)
        {
            return _ioddDbOperator.IsDataStorageActiveState(deviceId);
        }

        internal static uint GetCycleTimeUs(long deviceId)
        {
            return _ioddDbOperator.GetCycleTimeUs(deviceId);
        }

        internal static IIoddDevice GetIoddDevice(long ioddDeviceId, string productId)
        {
            return _ioddDbOperator.GetIoddDevice(ioddDeviceId, productId);
        }

        internal static string GetIoddFolderName(long ioddDeviceId)
        {
            return _ioddDbOperator.GetFolderName(ioddDeviceId);
        }

        /// <summary>
        /// Passes the IODD version, vendor id and device id to the operator unchanged.
        /// </summary>
        internal static string GetIoddProductIdIfScanProductIdIsEmpty(IoddVersion ioddVersion, uint vendorId, uint deviceId)
        {
            return _ioddDbOperator.GetIoddProductIdIfScanProductIdIsEmpty(ioddVersion, vendorId, deviceId);
        }        
        #endregion - Static Public Method Declaration -
    }
}
