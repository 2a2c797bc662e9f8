/*
 * A product catalog that lists IProductInfo entries, reloads them, or filters them by
 * ModulePosition.
 */
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IProductCatalog
    {             
        /// <summary>
        /// Fully qualified because this namespace declares its own IProductInfo.
        /// </summary>
        IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> Catalogs { get;  }
        void ReloadCatalogs();

        IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> GetProductListByInstallRestriction(ModulePosition position);
    }
}
