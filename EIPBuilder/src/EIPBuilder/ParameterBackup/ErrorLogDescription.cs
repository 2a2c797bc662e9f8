/*
 * Enumerates six error log entries with implicit values 0 through 5 in declaration order.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Data.SQLite;

namespace EIPBuilder.ParameterBackup
{
    public enum ErrorLogDescription
    {
        /// <summary>
        /// Members carry no explicit values, so reordering or inserting one renumbers those after
        /// it.
        /// </summary>
        ModuleAdrress,
        ErrorParamArress,
        EnterValue,
        ErrorCode,
        ErrorDescription,
        ErrorTime
     }
}
