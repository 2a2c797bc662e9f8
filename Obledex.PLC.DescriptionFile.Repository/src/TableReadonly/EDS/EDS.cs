/*
 * Holds a fixed, read-only table that pairs integer codes with data type names (BOOL, INT, STRING,
 * EPATH variants and similar), built lazily the first time DataTypes is read. A null check on the
 * static _dataTypes list decides when the table is built, and AddDataTypes is called once per
 * code. The class also declares static lists for entries, fields, sections and field data types,
 * which start out null.
 */
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS
{
    public static partial class EDS
    {
        #region DataTypes Field
        /// <summary>
        /// Stays null until DataTypes is first read, so the table costs nothing until a caller asks
        /// for it.
        /// </summary>
        private static List<DataTypes> _dataTypes;
        /// <summary>
        /// Returns the same list instance on every read after the first, typed as IEnumerable so
        /// callers get a read-only view.
        /// </summary>
        public static IEnumerable<DataTypes> DataTypes
        {
            get
            {
                // The table is filled only while the list is null; on later reads this block is
                // skipped.
                if (_dataTypes == null)
                {
                    // The list is assigned before any AddDataTypes call runs.
                    _dataTypes = new List<DataTypes>();
                    // Codes run from 0 to 51 in ascending order, one name per code; for example,
                    // code 2 is paired with "INT".
                    AddDataTypes(0, "BOOL");
                    AddDataTypes(1, "SINT");
                    AddDataTypes(2, "INT");
                    AddDataTypes(3, "DINT");
                    AddDataTypes(4, "LINT");
                    AddDataTypes(5, "USINT");
                    AddDataTypes(6, "UINT");
                    AddDataTypes(7, "UDINT");
                    AddDataTypes(8, "ULINT");
                    AddDataTypes(9, "REAL");
                    AddDataTypes(10, "LREAL");
                    AddDataTypes(11, "ITIME");
                    AddDataTypes(12, "TIME");
                    AddDataTypes(13, "FTIME");
                    AddDataTypes(14, "LTIME");
                    AddDataTypes(15, "DATE");
                    AddDataTypes(16, "TIME_OF_DAY");
                    AddDataTypes(17, "DATE_AND_TIME");
                    AddDataTypes(18, "STRING");
                    AddDataTypes(19, "STRING2");
                    AddDataTypes(20, "STRINGN");
                    AddDataTypes(21, "SHORT_STRING");
                    AddDataTypes(22, "STRINGI");
                    AddDataTypes(23, "BYTE");
                    AddDataTypes(24, "WORD");
                    AddDataTypes(25, "DWORD");
                    AddDataTypes(26, "LWORD");
                    AddDataTypes(27, "ArrayN");
                    AddDataTypes(28, "ENGUNIT");
                    AddDataTypes(29, "ProxyN");
                    AddDataTypes(30, "VariantN");
                    AddDataTypes(31, "VariantExaN");
                    AddDataTypes(32, "ParamN");
                    // Some names contain spaces ("Packed EPATH", "Not used"), so they are display
                    // text rather than identifiers.
                    AddDataTypes(33, "Packed EPATH");
                    AddDataTypes(34, "Padded EPATH");
                    AddDataTypes(35, "EDS_Date");
                    AddDataTypes(36, "EDS_Time_of_Day");
                    AddDataTypes(37, "EDS_URL");
                    AddDataTypes(38, "EDS_Revision");
                    AddDataTypes(39, "EDS_Service");
                    AddDataTypes(40, "AssemN");
                    AddDataTypes(41, "BitStringVariantN");
                    AddDataTypes(42, "ProxyAssemN");
                    AddDataTypes(43, "ProxiedAssemN");
                    AddDataTypes(44, "AssemExaN");
                    AddDataTypes(45, "ProxyAssemExaN");
                    AddDataTypes(46, "ProxiedAssemExaN");
                    AddDataTypes(47, "ProxyParamN");
                    AddDataTypes(48, "ProxiedParamN");
                    AddDataTypes(49, "EDS_External_Id");
                    AddDataTypes(50, "Empty");
                    AddDataTypes(51, "Not used");
                }
                return _dataTypes;
            }
        }
        #endregion

        #region Entry Field
        /// <summary>
        /// Like _dataTypes, these lists start null.
        /// </summary>
        private static List<Entry> _entry;
        #endregion

        #region Field Field
        private static List<Field> _field;
        #endregion

        #region Section Field
        private static List<Section> _section;
        #endregion

        #region FieldDataType Field
        private static List<FieldDataType> _fieldDataType;
        #endregion
    }
}
