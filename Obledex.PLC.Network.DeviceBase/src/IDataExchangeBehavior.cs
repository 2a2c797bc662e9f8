/*
 * Declares how a device manages its data exchange tables. Each table is addressed by an integer
 * table id and holds connections addressed by connection id. Callers read tables through
 * DdfDataExchangeList, change them by replacing a table or by adding or cloning a connection, and
 * check them through the MyResult validators.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IDataExchangeBehavior
    {
        IReadOnlyList<IDdfDataExchange> DdfDataExchangeList { get; }   
       
        IReadOnlyList<IDataExchangeMenu> GetDataExchangeMenu();
        void SetDataExchangeTable(IEnumerable<object> dataExchangeTable);
               
        IDdfDataExchange ReplaceDataExchangeTable(int tableId, HwExInfo dataExchangeTable);

        IDdfDataExchangeInfo AddDataExchangeInfo(int tableId, int connectionId);
        /// <summary>
        /// Takes an existing connection id and a new one, and returns the entry for the new id.
        /// </summary>
        IDdfDataExchangeInfo CloneDdfDataExchange(int tableId, int oldConnectionId, int newConnectionId);

        /// <summary>
        /// Validates newSetting against one table and connection, reporting the outcome in
        /// MyResult.
        /// </summary>
        MyResult IsNewSettingValid(int tableId, int connectionId, IDdfDataExchangeInfo newSetting);
        MyResult IsDataExchangeTableSettingValid(int tableId);

        MyResult CanDataExchangeTableSlaveIdDiffer(int tableId);
        string GetDataExchangeTableLocalizedName(int tableId);
    }
}
