/*
 * Static entry point that reads EDS device data through one shared database operator, created when
 * the class is first used. Most methods pass their id or key straight to that operator. GetEdsInfo
 * builds a whole EdsInfo by calling the private getters in turn for the same id: enums, catalog,
 * product name, classification, revision, icon, the Ethernet link, DLR and TCP/IP interface
 * values, and last the parameter, assembly, group and connection lists. ResetAll goes to that same
 * operator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.DescriptionFile.RepositoryOperator;

namespace Obledex.PLC.DescriptionFile.Manager
{
    internal static class EdsReader
    {
        #region - Field Declaration -

        // Get EDS file database operator.
        private static EdsDbOperator _edsDbOperator = new EdsDbOperator();
        #endregion - Field Declaration -

        #region - Static Public Method Declaration for CommonFile Manager-

        /// <summary>
        /// Get product icon image by device id
        /// </summary>
        /// <param name="edsId">Eds id.</param>
        /// <returns>The image icon.</returns>
        internal static Image GetProductIcon(long edsId)
        {
            return _edsDbOperator.GetProductIcon(edsId);
        }

        /// <summary>
        /// Get all eds file info by id.
        /// </summary>
        /// <param name="edsId"></param>
        /// <returns></returns>
        internal static IEdsInfo GetEdsInfo(long edsId)
        {
            // Each field is filled by a separate operator call with the same id; if the list
            // lookup at the end fails, the exception leaves before edsInfo is returned, so none of
            // the earlier values reach the caller.
            EdsInfo edsInfo = new EdsInfo();

            // Get enums, catalog and product name.
            edsInfo.Enum = GetEnums(edsId);
            edsInfo.Catalog = GetCatalog(edsId);
            edsInfo.ProdName = GetProductName(edsId);

            // Get product classification.
            edsInfo.DeviceClassification = GetDeviceClassification(edsId);

            // Get Revision.
            edsInfo.Revision = GetRevision(edsId);

            // Get product icon.
            edsInfo.NetworkImage = GetProductIcon(edsId);


            // EthernetLink, Dlr and TcpIpInterface each get only one member from the database;
            // their other members keep the defaults from their constructors.
            var tmpObj = new EthernetLink();
            tmpObj.MaxInst = GetEthernetLinkClass(edsId);
            edsInfo.EthernetLink = tmpObj;

            var tmpDlr = new Dlr();
            // The DLR value arrives as a string and is stored as it is.
            tmpDlr.RingSupervisorCapabl = GetDlrClass(edsId);
            edsInfo.Dlr = tmpDlr;

            var tmpTcp = new TcpIpInterface();
            // The operator's uint? result is stored directly, so a null result reaches MaxInst
            // unchanged; the Ethernet link value above is a plain uint.
            tmpTcp.MaxInst = GetTcpipInterfaceClass(edsId);

            edsInfo.TcpIpInterface = tmpTcp;

            // Get device parameters.
            if (!GetParams(edsId,
                           out List<IEdsParam> edsParams,
                           out List<IEdsAssem> edsAssem,
                           out List<IEdsGroup> edsGroup,
                           out List<IEdsConnect> connectionList,
                           out List<IEdsProxiedConnect> proxiedConnectList,
                           out List<IEdsProxyConnect> proxyConnectList))
            {
                // A false result from GetParams becomes a plain Exception with no message.
                throw new Exception();
            }

            // On success each of the six lists is a new list, possibly empty but not null, because
            // GetParams creates them before copying into them.
            edsInfo.Params = edsParams;
            edsInfo.Assembly = edsAssem;
            edsInfo.ParameterGroups = edsGroup;
            edsInfo.ConnectionList = connectionList;
            edsInfo.ProxiedConnectList = proxiedConnectList;
            edsInfo.ProxyConnectList = proxyConnectList;

            return edsInfo;
        }
        #endregion - Static Public Method Declaration for CommonFile Manager-

        #region - Static Public Method Declaration -
        /// <summary>
        /// Get product list icon image by device id
        /// </summary>
        /// <param name="edsId">Eds id.</param>
        /// <returns>Return image for product list.</returns>
        internal static Image GetProductListIcon(long edsId)
        {
            return _edsDbOperator.GetProductListIcon(edsId);
        }

        /// <summary>
        /// Get product name by device id.
        /// </summary>
        /// <param name="edsId">Eds id.</param>
        /// <returns>Return product name.</returns>
        internal static string GetDeviceName(long edsId)
        {
            return _edsDbOperator.GetEdsProductName(edsId);
        }

        /// <summary>
        /// Get device id by product name.
        /// </summary>
        /// <param name="productName">Product name</param>
        /// <returns>return id .</returns>
        internal static long GetDeviceId(string productName)
        {
            return _edsDbOperator.GetDeviceId(productName);
        }

        /// <summary>
        /// Get device description by device id.
        /// </summary>
        /// <param name="edsDeviceId">Eds device id.</param>
        /// <returns>Return the description.</returns>
        internal static string GetDeviceDescription(long edsDeviceId)
        {
            return _edsDbOperator.GetDeviceDescription(edsDeviceId);
        }

        /// <summary>
        /// Get product info by device id.
        /// </summary>
        /// <param name="edsId">Device id.</param>
        /// <returns>Return cpu product info.</returns>
        internal static CpuProductInfo GetProductInfo(long edsId)
        {
            return _edsDbOperator.GetNetworkViewProductInfo(edsId);

        }

        /// <summary>
        /// Get product list by catalogs of product.
        /// </summary>
        /// <param name="protocolType">Protocol type.</param>
        /// <returns>Return product list.</returns>
        internal static List<ProductInfo> GetProductList(ProtocolType protocolType)
        {
            return _edsDbOperator.GetProductList(protocolType);
        }        

        /// <summary>
        /// Get device classification by device id.
        /// </summary>
        /// <param name="edsId">Eds id.</param>
        /// <returns>Return device classification.</returns>
        internal static IEnumerable<IEdsClass> GetDeviceClassification(long edsId)
        {
            var deviceClassification = new List<IEdsClass>();
            // Copies the operator's sequence into a new list the caller owns; a null from the
            // operator makes AddRange throw ArgumentNullException.
            deviceClassification.AddRange(_edsDbOperator.GetEdsClassList(edsId));
            return deviceClassification;
        }

        /// <summary>
        /// Reset all eds data.
        /// </summary>
        internal static void ResetAll()
        {
            // Only forwards the reset; this class keeps no cached data of its own.
            _edsDbOperator.ResetAll();
        }
        #endregion - Static Public Method Declaration -

        #region - Static Private Method Declaration -
        #region - Catalog -
        /// <summary>
        /// Get catalog by eds id.
        /// </summary>
        /// <param name="edsId">Eds id.</param>
        /// <returns>Return catalog info.</returns>
        private static string GetCatalog(long edsId)
        {
            // The initial value is overwritten at once, so whatever the operator returns, null
            // included, goes back to the caller; GetProductName, GetRevision and GetDlrClass
            // follow the same pattern.
            var catalog = string.Empty;

            catalog = _edsDbOperator.GetEdsCatalog(edsId);
            return catalog;
        }
        #endregion - Catalog -

        private static string GetProductName(long edsId)
        {
            var productName = string.Empty;

            productName = _edsDbOperator.GetEdsProductName(edsId);

            return productName;
        }

        #region - EthernetLink Class -
        private static uint GetEthernetLinkClass(long edsId)
        {
            // Unlike the TCP/IP interface lookup, this returns a plain uint, so it cannot be null.
            return _edsDbOperator.GetEdsEthernetLinkClass(edsId);
        }
        #endregion - EthernetLink Class - 

        #region - Revision (RapidConnect) -
        private static string GetRevision(long edsId)
        {
            var revision = string.Empty;

            revision = _edsDbOperator.GetEdsRevision(edsId);

            return revision;
        }


        #endregion - Revision (RapidConnect) -

        #region - DLR Class (RapidConnect) -
        private static string GetDlrClass(long edsId)
        {
            var dlrClass = string.Empty;

            dlrClass = _edsDbOperator.GetEdsDlrClass(edsId);

            return dlrClass;
        }
        #endregion - DLR Class (RapidConnect) -

        #region - TCP/IP Interface (RapidConnect) -
        private static uint? GetTcpipInterfaceClass(long edsId)
        {
            return _edsDbOperator.GetEdsTcpipInterfaceClass(edsId);

        }
        #endregion - TCP/IP Interface (RapidConnect) -

        #region - Params, Assembles, Groups -
        private static bool GetParams(long edsId,
                                      out List<IEdsParam> edsParamsList,
                                      out List<IEdsAssem> edsAssemList,
                                      out List<IEdsGroup> edsGroupList,
                                      out List<IEdsConnect> edsConnectionList,
                                      out List<IEdsProxiedConnect> edsProxiedConnectList,
                                      out List<IEdsProxyConnect> edsProxyConnectList)
        {
            // All six out lists are created before the lookup, so even on the false path the
            // caller gets empty lists rather than null; C# also requires every out parameter to be
            // assigned before any return.
            edsAssemList = new List<IEdsAssem>();
            edsGroupList = new List<IEdsGroup>();
            edsParamsList = new List<IEdsParam>();
            edsConnectionList = new List<IEdsConnect>();
            edsProxiedConnectList = new List<IEdsProxiedConnect>();
            edsProxyConnectList = new List<IEdsProxyConnect>();

            // The operator fills lists of the concrete types; they are copied into the
            // interface-typed lists because a List<EdsParam> cannot be assigned to a
            // List<IEdsParam>.
            if (!_edsDbOperator.GetEdsList(edsId,
                                           out List<EdsParam> edsParams,
                                           out List<EdsGroup> edsGroup,
                                           out List<EdsAssem> edsAssem,
                                           out List<EdsConnect> connectList,
                                           out List<EdsProxiedConnect> proxiedConnectList,
                                           out List<EdsProxyConnect> proxyConnectList))
            {
                return false;
            }

            // The operator gives its lists in the order params, group, assem, while this method's
            // outputs are params, assem, group; each copy is matched by name, not position. A null
            // list from the operator makes AddRange throw rather than return false.
            edsParamsList.AddRange(edsParams);
            edsGroupList.AddRange(edsGroup);
            edsAssemList.AddRange(edsAssem);
            edsConnectionList.AddRange(connectList);
            edsProxiedConnectList.AddRange(proxiedConnectList);
            edsProxyConnectList.AddRange(proxyConnectList);

            return true;
        }
        #endregion - Params, Assembles, Groups -

        #region - Enum (Single Class) -
        private static IEnumerable<IEdsEnum> GetEnums(long edsId)
        {
            // Same copy-into-a-new-list pattern as GetDeviceClassification.
            var enums = new List<IEdsEnum>();
            enums.AddRange(_edsDbOperator.GetEdsEnumList(edsId));
            return enums;
        }
        #endregion - Enum (Single Class) -

        #endregion - Static Private Method Declaration -
    }
}
