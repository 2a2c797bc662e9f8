/*
 * Defines the column layout of the I/O connection grid. UIDefine supplies the column-type ids that
 * tag each column and that DataExBlock.SetData switches on. EIPUIDefine fills Columns once, in its
 * constructor, in left-to-right display order, taking header text from the IOConn resource
 * section. The column set depends on the module: the one EIPCommon check used here adds a
 * start-address and a plus column and changes some texts and widths.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EIPBuilder
{
    /// <summary>
    /// Base for grid layouts. Columns holds the column descriptors in display order and
    /// CantEditCols is a protected int list for subclasses; the constructor leaves both empty.
    /// </summary>
    public class UIDefine
    {
        protected List<int> CantEditCols = new List<int>();
        public List<ColumnInfo> Columns = new List<ColumnInfo>();

        // Define Table Column Type
        public const short ATB_ENABLE = 0;
        /// <summary>
        /// These ids go into ColumnInfo.ColProperty and are not list positions. The status column
        /// comes first in the built list although ATB_STATUS is 11, so find a column by its
        /// ColProperty, not by its index.
        /// </summary>
        public const short ATB_DEVICE_NAME = 1;
        public const short ATB_INOUTADDRESS = 2;
        public const short ATB_RWADDRESS = 3;
        public const short ATB_ARROW = 4;
        public const short ATB_IP = 5;
        public const short ATB_PROPERTY = 6;
        public const short ATB_LENGTH = 7;
        public const short ATB_HELP = 8;
        public const short ATB_STARTADDRESS = 9;
        public const short ATB_PLUS = 10;
        public const short ATB_STATUS = 11;
        public const short ATB_DISCRIPTION = 12;
        public const short ATB_TAG = 13;//Device Tag Column Index

        /// <summary>
        /// Codes 0–2. They overlap numerically with the ATB_ ids, so a bare number does not show
        /// which set it came from.
        /// </summary>
        public const short LIGHT_STOPONLINE = 0;
        public const short LIGHT_SUCCESS = 1;
        public const short LIGHT_ERROR = 2;

        public UIDefine()
        {
            this.Columns.Clear();
            this.CantEditCols.Clear();
        }
    }

    public class EIPUIDefine : UIDefine
    {
        /// <summary>
        /// The layout is built once here for the module given. InitialTableColumnName is private
        /// and called only from this constructor, so the list is not rebuilt later.
        /// </summary>
        public EIPUIDefine(NetworkNode.ModuleInfo moduleInfo)
        {
            this.InitialTableColumnName(moduleInfo);
        }

        /// <summary>
        /// initial the column name
        /// </summary>
        private void InitialTableColumnName(NetworkNode.ModuleInfo moduleInfo)
        {
            // Clearing first makes the list hold only what this method adds.
            this.Columns.Clear();

            // ColumnInfo is a value type: setting fields on an unassigned local would not compile
            // otherwise. Each Add therefore stores a copy, and reusing this one variable for later
            // columns cannot change entries already added. Every field must be set before the
            // first Add.
            ColumnInfo column;

            column.ColName = "Col_MonitorStatus";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "STATUS");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_STATUS;
            column.ColWidth = 70;
            column.ColResizable = true;
            column.FillWeight = 20;
            this.Columns.Add(column);

            column.ColName = "Col_Enable";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "ENABLE");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_ENABLE;
            column.ColWidth = 60;
            column.ColResizable = false;
            column.FillWeight = 8;
            this.Columns.Add(column);

            // Third column, the tag checkbox; SetData maps its "True" value to UseTag "1".
            column.ColName = "Col_Tag";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "TAG");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_TAG;
            column.ColWidth = 60;
            column.ColResizable = false;
            column.FillWeight = 8;
            this.Columns.Add(column);

            column.ColName = "Col_IP";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "IP");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_IP;
            column.ColWidth = 220;
            column.ColResizable = true;
            column.FillWeight = 20;
            this.Columns.Add(column);

            column.ColName = "Col_DeviceName";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "DEVICE_NAME");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_DEVICE_NAME;
            column.ColResizable = true;
            column.ColWidth = 150;
            column.FillWeight = 20;
            this.Columns.Add(column);

            // A matching module gets three columns here: start address, a narrow plus column with
            // a blank header, and in/out address with text key INOUT_ADDR_1, for 14 columns in
            // all. Other modules get a single wider in/out column with key INOUT_ADDR_2, for 12 in
            // all.
            if (EIP.EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
            {
                column.ColName = "Col_StartAddr";
                column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "START_ADDR");
                column.ColMerge = false;
                column.ColProperty = UIDefine.ATB_STARTADDRESS;
                column.ColResizable = true;
                column.ColWidth = 250;
                column.FillWeight = 20;
                this.Columns.Add(column);

                column.ColName = "Col_PLUS";
                // A single space instead of a resource string, so the header shows blank.
                column.ColText = @" ";
                column.ColMerge = false;
                column.ColProperty = UIDefine.ATB_PLUS;
                column.ColResizable = false;
                column.ColWidth = 25;
                column.FillWeight = 5;
                this.Columns.Add(column);

                column.ColName = "Col_InOutAddr";
                column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "INOUT_ADDR_1");
                column.ColMerge = false;
                column.ColProperty = UIDefine.ATB_INOUTADDRESS;
                column.ColResizable = true;
                column.ColWidth = 150;
                column.FillWeight = 20;
                this.Columns.Add(column);
            }
            else
            {
                column.ColName = "Col_InOutAddr";
                column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "INOUT_ADDR_2");
                column.ColMerge = false;
                column.ColProperty = UIDefine.ATB_INOUTADDRESS;
                column.ColResizable = true;
                column.ColWidth = 180;
                column.FillWeight = 20;
                this.Columns.Add(column);
            }

            // ColMerge is false from the address columns through length; status, enable, tag, IP,
            // device name, help, property and description have it true.
            column.ColName = "Col_Arrow";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "ARROW");
            column.ColMerge = false;
            column.ColProperty = UIDefine.ATB_ARROW;
            column.ColResizable = false;
            column.ColWidth = 50;
            column.FillWeight = 5;
            this.Columns.Add(column);

            column.ColName = "Col_RWAddr";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "RW_ADDR");
            column.ColMerge = false;
            column.ColProperty = UIDefine.ATB_RWADDRESS;
            column.ColResizable = true;
            column.FillWeight = 20;
            column.ColWidth = 200;
            this.Columns.Add(column);

            // Unlike the other columns, the help column's name is left empty, so look it up by
            // ColProperty ATB_HELP.
            column.ColName = "";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "HELP");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_HELP;
            column.ColResizable = false;
            column.ColWidth = 50;
            column.FillWeight = 5;
            this.Columns.Add(column);

            // The two branches differ only in ColWidth, 160 against 70; the text, type id and
            // FillWeight 15 are the same.
            if (EIP.EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId))
            {
                column.ColName = "Col_Length";
                column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "LENGTH");
                column.ColMerge = false;
                column.ColProperty = UIDefine.ATB_LENGTH;
                column.ColResizable = true;
                column.ColWidth = 160;
                column.FillWeight = 15;
                this.Columns.Add(column);
            }
            else
            {
                column.ColName = "Col_Length";
                column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "LENGTH");
                column.ColMerge = false;
                column.ColProperty = UIDefine.ATB_LENGTH;
                column.ColResizable = true;
                column.ColWidth = 70;
                column.FillWeight = 15;
                this.Columns.Add(column);
            }

            column.ColName = "Col_Property";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "PROPERTY");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_PROPERTY;
            column.ColResizable = true;
            column.ColWidth = 65;
            column.FillWeight = 8;
            this.Columns.Add(column);

            // Last column; it is fixed at width 250 and cannot be resized.
            column.ColName = "Col_MonitorDiscription";
            column.ColText = Resource.Resx.MultiLanguage.GetString("IOConn", "DISCRIPTION");
            column.ColMerge = true;
            column.ColProperty = UIDefine.ATB_DISCRIPTION;
            column.ColWidth = 250;
            column.ColResizable = false;
            column.FillWeight = 20;
            this.Columns.Add(column);
        }
    }
}
