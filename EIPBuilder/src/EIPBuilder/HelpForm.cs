/*
 * Runs a dialog that picks one connection from the adapter's EDS data and edits its address/value
 * parameter pairs for the input (T2O) and output (O2T) directions, then writes them back into a
 * DataExBlock. On Shown it lists the connection names, selects the block's current one and then
 * copies the saved ConfigData bytes into the rows. Selecting a connection rebuilds both TreeLists
 * and the InNodeDatas/OutNodeDatas maps that tie each row node to its address and value ParamInfo.
 * The editor, style, click, tooltip and value-changed handlers all find rows through those maps
 * and update each ParamInfo's CurrValue. On OK the block receives the connection settings and a
 * ConfigData array packed from every CurrValue in row order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Specialized;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.Utils;

using EIPBuilder.EIP;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors.Repository;


namespace EIPBuilder
{

    public partial class HelpForm : DevExpress.XtraEditors.XtraForm
    {

        /// <summary>
        /// Block being edited. Its AdapterEdsName and ConnectionKey select the EDS data to read,
        /// and Btn_OK_Click writes the chosen connection key, multicast, trigger mode, RPI and
        /// packed parameter bytes back into it.
        /// </summary>
        private DataExBlock DeBlock;

        /// <summary>
        /// Set each time a connection is selected; when true, both trees refuse every editor and
        /// paint every cell light gray.
        /// </summary>
        private bool ConnectionIsListenOnly    = false;

        /// <summary>
        /// True when the EDS gives no default parameter set for the selected connection. The trees
        /// then show a read-only format listing, ShowCurrentData loads nothing, and OK writes
        /// all-zero config bytes.
        /// </summary>
        private bool ConfigFormatNull          = false;

        /// <summary>
        /// Number of leading ConfigData bytes cleared on OK before the parameters are packed in; it
        /// comes from the caller's configArraySize.
        /// </summary>
        private int ConfigDataLength;



        /// <summary>
        /// The ref argument is only read here: the block is kept in DeBlock and nothing is loaded
        /// until the Shown event.
        /// </summary>
        public HelpForm(ref DataExBlock deBlock, int configArraySize)
        {
            InitializeComponent();
            // Replaces the manager created in InitializeComponent with one built with a null
            // parent form; every later ShowWaitForm and CloseWaitForm call goes through this
            // instance.
            splashScreenManager1 = new DevExpress.XtraSplashScreen.SplashScreenManager(null, typeof(MyWaitForm), true, true);

            this.DeBlock = deBlock;
            this.ConfigDataLength = configArraySize;

            
        }

        // 關鍵資料橋樑
        
        Dictionary<string, string> AllConnKey2Name = new Dictionary<string, string>();

               
        /// <summary>
        /// Maps each TreeList_in row node to its NodeDatas (address and value ParamInfo). Insertion
        /// order equals row order and ConfigData slot order, so the load and pack loops depend on
        /// enumerating it in order. AllConnKey2Name above maps connection key to display name and
        /// is filled once in Shown.
        /// </summary>
        OrderedDictionary InNodeDatas  = new OrderedDictionary();
        
        /// <summary>
        /// Same node-to-NodeDatas map for TreeList_out, again in row and byte-slot order.
        /// </summary>
        OrderedDictionary OutNodeDatas = new OrderedDictionary();
        
        
        private void Dgv_in_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void HelpForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs when the form first appears: lists the connections of the adapter's EDS, selects
        /// the block's current connection by name and then loads the stored config bytes into the
        /// rows.
        /// </summary>
        private void HelpForm_Shown(object sender, EventArgs e)
        {

            // 1 從arguments 抓取connection 與 eds

            ConnectionEds connEds = new ConnectionEds();
            String edsFileName    = DeBlock.AdapterEdsName;


            // 1.2 抓取所有connection ，把Connection Name對應到connection key 

            List<String> allConnKeys = new List<string>();
            allConnKeys.Clear();
            
            ComboBox_Connection.Properties.Items.Clear();
            connEds.GetAllConnectionKey(edsFileName,ref allConnKeys, DeBlock.isRTUConn);
            foreach (String key in allConnKeys)
            {
                String name = connEds.GetConnectionName(edsFileName, key);

                // Connections whose name is null, empty or whitespace are left out of both the
                // dictionary and the combo, so they cannot be picked. Add throws on a repeated
                // key, and a repeated name would be listed twice with every later name-to-key
                // lookup taking the first match.
                if (!String.IsNullOrWhiteSpace(name))
                {
                    AllConnKey2Name.Add(key, name);
                    ComboBox_Connection.Properties.Items.Add(name);
                }
            }

            // The indexer throws KeyNotFoundException if the block's stored key was not returned
            // or was skipped for a blank name. The combo holds names only, and later code turns
            // the name back into a key.
            ComboBox_Connection.Text = AllConnKey2Name[DeBlock.ConnectionKey];

            // ShowCurrentData only touches rows already registered in InNodeDatas and
            // OutNodeDatas, which ComboBox_Connection_SelectedIndexChanged builds; with empty maps
            // it changes no cells.
            ShowCurrentData();            
        }

        /// <summary>
        /// Copies the block's saved ConfigData into the CurrValue of every row's address and value
        /// ParamInfo and refreshes the Address and Value cells to match. With n input rows and m
        /// output rows, bytes 0 to 2n-1 hold input addresses, 2n to 4n-1 input values, then from 4n
        /// the m output addresses followed by the m output values, two bytes each.
        /// </summary>
        private void ShowCurrentData()
        {
            Btn_OK.Enabled = true;
            
            try
            {
                ConnectionEds connEds       = new ConnectionEds();

                // First throws if the combo text matches no name; that reaches the outer catch,
                // which disables OK.
                String connKey              = AllConnKey2Name.First(p => p.Value == ComboBox_Connection.Text).Key;

                // 1.寫入igPatam裡面的參數，因為ConfigData可能是初始值（第一筆載入tool才會是初始值）

                if (!ConfigFormatNull)
                {
                    // 1.1 抓取該connection號碼有沒有對應format
                    
                    UInt16 T2O_Size = connEds.GetT2O_Size(DeBlock.AdapterEdsName, connKey);
                    UInt16 O2T_Size = connEds.GetO2T_Size(DeBlock.AdapterEdsName, connKey);

                    //bit unit
                    int inSize = T2O_Size / 2;
                    // Each parameter takes two bytes, so halving the size gives the row count.
                    // Example: T2O_Size 4 gives inSize 2; the first input row reads its address
                    // from bytes 0-1 and its value from 4-5, the second from 2-3 and 6-7.
                    int outSize = O2T_Size / 2;

                    int i = 0;  //每筆4byte資料的起始位置

                    foreach (DictionaryEntry item in InNodeDatas)
                    {
                        NodeDatas datas = new NodeDatas();

                        try
                        {
                            
                            datas = (NodeDatas)item.Value;

                            // ToUInt16 reads two bytes in the machine's byte order, the same order
                            // BitConverter.GetBytes uses in Btn_OK_Click, so values saved there
                            // load back unchanged. It throws if the offset runs past the array.
                            datas.paramInfo_addr.CurrValue = BitConverter.ToUInt16(DeBlock.ConfigData, i);
                            datas.paramInfo_value.CurrValue = BitConverter.ToUInt16(DeBlock.ConfigData, i + inSize*2);

                            TreeListNode node = (TreeListNode)item.Key;

                            // A list value displays the name stored under CurrValue; a saved
                            // number that is not a ValueArray key throws KeyNotFoundException,
                            // which the catch below reports for this row only.
                            if (datas.paramInfo_value.IsCombo == true)
                            {
                                // value 改為 set by String, 而且要用 currvalue
                                
                                node.SetValue(TreeList_in.Columns["Value"].AbsoluteIndex,
                                               datas.paramInfo_value.ValueArray[(UInt16)datas.paramInfo_value.CurrValue]);
                            }
                            else
                            {
                                node.SetValue(TreeList_in.Columns["Value"].AbsoluteIndex, datas.paramInfo_value.CurrValue);
                            }


                            // The Address cell shows the name for the saved address key, so that
                            // key must exist in the address ValueArray or this row fails.
                            node.SetValue(TreeList_in.Columns["Address"].AbsoluteIndex,  datas.paramInfo_addr.ValueArray[(UInt16)datas.paramInfo_addr.CurrValue]);

                        }
                        catch (Exception e)
                        {
                            // Errors are reported per row together with the byte offset, and
                            // loading continues with the next row.
                            MessageBox.Show(e.ToString() + "i = " + i);

                        }
                        // A row that failed still takes its two bytes, so the rows after it read
                        // their own.
                        i += 2;




                    }


                    ///////////WRITE OUT PARAMS ////////////
                    ///////////INPUT ORDER GROUP1 ADDR GROUP2 ADDR GROUP1 VALUE GROUP2 VALUE 

                    i = inSize * 4;

                    // Output rows start right after the 4 bytes per input row. Example: inSize 2
                    // and outSize 1 put the output address at bytes 8-9 and its value at 10-11.
                    // This loop has no per-row catch, so one bad output row stops the rest and
                    // disables OK through the outer catch.
                    foreach (DictionaryEntry item in OutNodeDatas)
                    {
                        NodeDatas datas = new NodeDatas();


                        datas = (NodeDatas)item.Value;


                        datas.paramInfo_addr.CurrValue = BitConverter.ToUInt16(DeBlock.ConfigData, i);
                        datas.paramInfo_value.CurrValue = BitConverter.ToUInt16(DeBlock.ConfigData, i + outSize * 2);

                        TreeListNode node = (TreeListNode)item.Key;

                        
                        if (datas.paramInfo_value.IsCombo == true)
                        {
                            // value 改為 set by String, 而且要用 currvalue
                            
                            node.SetValue(TreeList_out.Columns["Value"].AbsoluteIndex,
                                            datas.paramInfo_value.ValueArray[(UInt16)datas.paramInfo_value.CurrValue]);
                        }
                        else
                        {
                            node.SetValue(TreeList_out.Columns["Value"].AbsoluteIndex, datas.paramInfo_value.CurrValue);
                        }


                        node.SetValue(TreeList_out.Columns["Address"].AbsoluteIndex, datas.paramInfo_addr.ValueArray[(UInt16)datas.paramInfo_addr.CurrValue]);

                        i += 2;

                    }

                }

            }
            catch (Exception ee)
            {
                // Any failure that escapes the row handling, such as an unknown combo text or an
                // output row error, is logged and OK is disabled so the partly loaded rows cannot
                // be committed.
                Console.WriteLine(ee.ToString());
                XtraMessageBox.Show("EDS 內容錯誤");
                Btn_OK.Enabled = false;
            }
        }



        /// <summary>
        /// Rebuilds both trees for the connection named in the combo. It resets the row maps,
        /// records whether the connection is listen-only and whether it has a default parameter
        /// set, then shows either address/value pairs or a read-only format listing. Each error
        /// path closes the wait form, restores the cursor, disables OK and returns, leaving any
        /// rows already added in place.
        /// </summary>
        private void ComboBox_Connection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any wait form still open is closed before a new one is shown, so only one is up at a
            // time.
            if (splashScreenManager1.IsSplashFormVisible)
            {
                splashScreenManager1.CloseWaitForm();
            }
            splashScreenManager1.ShowWaitForm();
            Cursor = Cursors.WaitCursor;



            // OK is re-enabled for each new selection; only the error paths below turn it off
            // again.
            Btn_OK.Enabled = true;


            // 2. 根據ComboBox_Connection.Text 選定 treelist
            String edsFilename      = DeBlock.AdapterEdsName;
            ConnectionEds connEds   = new ConnectionEds();
                        
            // 目前作為  轉換key / name

            KeyValuePair<string, string> pair  = AllConnKey2Name.First(p => p.Value == ComboBox_Connection.Text);
            
            String connKey        = pair.Key;


            TreeList_in.Nodes.Clear();

            TreeList_out.Nodes.Clear();


            //每個connection選定都要初始化

            InNodeDatas.Clear();
            // The old nodes are gone after the Clear calls above, so the maps are emptied too;
            // stale entries would otherwise be packed into ConfigData on OK.
            OutNodeDatas.Clear();


            

          

            // The listen-only flag is only stored for the editor and style handlers; it does not
            // change which rows are built.
            if (connEds.GetConnIsListenOnly(edsFilename, connKey))
            {
                      ConnectionIsListenOnly = true;

            }
            else
            {
                ConnectionIsListenOnly = false;
            }
            

            // 2.  讀取目前connection，決定parameter數值

            List<ParamSet> supportFormats = null;   //建立reference 而已
            // supportFormats is filled through the ref argument; the return value alone decides
            // ConfigFormatNull.
            bool foundConnFormat = connEds.GetConnectionDefaultParams(edsFilename, ref supportFormats, connKey);

            // 4. 讀取 connection 對應 suportFormat
            if (!foundConnFormat)
            {
                // ConfigFormatNull picks the display branch below and is also read by
                // ShowCurrentData, Btn_OK_Click and every editor and style handler.
                ConfigFormatNull = true;
            }
            else
            {
                ConfigFormatNull = false;
            }
                

            // *** 5. 顯示表格


            if (!ConfigFormatNull)
            {
                //get 連線IN/OUT Size
                OrderedDictionary inMap  = new OrderedDictionary();
                OrderedDictionary outMap = new OrderedDictionary();

                UInt16 T2O_Size = connEds.GetT2O_Size(edsFilename, connKey);
                UInt16 O2T_Size = connEds.GetO2T_Size(edsFilename, connKey);

                // Half of each byte size gives the number of address/value pairs in that
                // direction.
                int T2O_NumParam = T2O_Size / 2;
                int O2T_NumParam = O2T_Size / 2;

                // 抓取最後回傳format

                for (int i = 0; i < T2O_NumParam; i++)
                {
                    // supportFormats is read as all input addresses, all input values, all output
                    // addresses, all output values, and only the first ParamInfo of each entry is
                    // used. Example: with 2 input and 1 output pairs, entries 0 and 2, and 1 and
                    // 3, form the input pairs, and 4 and 5 the output pair. A shorter list throws
                    // ArgumentOutOfRangeException, which nothing here catches.
                    ParamInfo addrParam = supportFormats[i].Params[0];

                    // 每個index 保證有值

                    ParamInfo valueParam = supportFormats[i + T2O_NumParam].Params[0];

                    // Keys are the address ParamInfo objects themselves; OrderedDictionary.Add
                    // throws if the same object appears twice, and insertion order sets the row
                    // order.
                    inMap.Add(addrParam, valueParam);

                }

                for (int i = T2O_NumParam * 2; i < (T2O_NumParam * 2 + O2T_NumParam); i++)
                {
                    ParamInfo addrParam = supportFormats[i].Params[0];

                    // 每個index 保證有值

                    ParamInfo valueParam = supportFormats[i + O2T_NumParam].Params[0];   // 後面先塞address

                    outMap.Add(addrParam, valueParam);

                }

                // index numbers rows from zero in NodeDatas and from one in the No column.
                int index = 0;
                //show to treelist

                foreach (DictionaryEntry item in inMap)
                {
                    ParamInfo addrParam = (ParamInfo)item.Key;
                    ParamInfo valueParam = (ParamInfo)item.Value;

                    NodeDatas inMaps = new NodeDatas();

                    

                    inMaps.index = index;
                    inMaps.paramInfo_addr = addrParam;
                    inMaps.paramInfo_value = valueParam;
                   

                    String number = (index + 1).ToString();
                    TreeListNode nd = null;
                    String name = "";
                                       

                    //handle address select

                    if (!addrParam.IsCombo)
                    {
                        // Addresses must come from a list; an address that is not a list aborts
                        // the whole rebuild.
                        Btn_OK.Enabled = false;
                        Cursor = Cursors.Default;
                        splashScreenManager1.CloseWaitForm();

                        XtraMessageBox.Show("EDS 內容錯誤");

                        return;
                    }

                    //select address name
                    
                    name = addrParam.ValueArray.First().Value;


                    //handle value address per combo or not

                    //showing to view

                    if (!valueParam.IsCombo)
                    {
                        // The Address cell starts with the first name in the address list, not the
                        // one for CurrValue; ShowCurrentData or the AddrParamList dialog replaces
                        // it later. A value that is not a list shows DValue as text.
                        nd = TreeList_in.AppendNode(new object[] { number, name, valueParam.DValue.ToString() }, null);
                    
                    }
                    else
                    {
                        Dictionary<UInt16, String> valueArray = valueParam.ValueArray;
                        string dValueName = "";


                        // Finds the display name for CurrValue; a missing key and an empty name
                        // both leave dValueName empty and are treated as an EDS error.
                        foreach (KeyValuePair<UInt16, string> kvp in valueArray)
                        {
                            if (kvp.Key == valueParam.CurrValue)
                            {
                                dValueName = kvp.Value;
                                break;
                            }
                        }

                        if (dValueName == "")
                        {//convert error

                            Btn_OK.Enabled = false;
                            Cursor = Cursors.Default;
                            splashScreenManager1.CloseWaitForm();

                            XtraMessageBox.Show("EDS 內容錯誤");

                            return;
                        }

              
                        nd = TreeList_in.AppendNode(new object[] { number, name, dValueName }, null);
               
                    }
                    

               
 

                    // important 綁定TreeListNode & Nodedatas
                    InNodeDatas.Add(nd, inMaps);

                    index++;
                }



                // sending data set
                index = 0;

                // Same steps as for the input rows, against TreeList_out and OutNodeDatas, with
                // numbering restarting at 1.
                foreach (DictionaryEntry item in outMap)
                {
                    ParamInfo addrParam = (ParamInfo)item.Key;
                    ParamInfo valueParam = (ParamInfo)item.Value;

                    NodeDatas outMaps = new NodeDatas();

                    

                    outMaps.index = index;
                    outMaps.paramInfo_addr = addrParam;
                    outMaps.paramInfo_value = valueParam;
                    
                    String number = (index + 1).ToString();
                    TreeListNode nd = null;
                    String name = "";
                    


                    //handle address select

                    if (!addrParam.IsCombo)
                    {
                        Btn_OK.Enabled = false;
                        Cursor = Cursors.Default;
                        splashScreenManager1.CloseWaitForm();

                        XtraMessageBox.Show("EDS 內容錯誤");

                        return;
                    }


                    // 顯示Addrress字串
                    
                    name = addrParam.ValueArray.First().Value;
                    


                    //handle value address per combo or not

                    //showing to view

                    if (!valueParam.IsCombo)
                    {
                        nd = TreeList_out.AppendNode(new object[] { number, name, valueParam.DValue.ToString() }, null);
                       
                    }
                    else
                    {
                        Dictionary<UInt16, String> valueArray = valueParam.ValueArray;
                        string dValueName = "";

                        // sting mapping

                        foreach (KeyValuePair<UInt16, string> kvp in valueArray)
                        {
                            if (kvp.Key == valueParam.CurrValue)
                            {
                                dValueName = kvp.Value;
                                break;
                            }
                        }

                        if (dValueName == "")
                        {//convert error

                            Btn_OK.Enabled = false;
                            Cursor = Cursors.Default;
                            splashScreenManager1.CloseWaitForm();

                            XtraMessageBox.Show("EDS 內容錯誤");

                            return;
                        }


                        nd = TreeList_out.AppendNode(new object[] { number, name, dValueName }, null);
                        
                    }




                    // important 綁定TreeListNode & Nodedatas
                    OutNodeDatas.Add(nd, outMaps);

                    index++;
                }

            }
            else
            {// 根據eds下附註解清單

                // Without a default parameter set, rows come from the plain T2O and O2T format
                // lists. These nodes are not added to InNodeDatas or OutNodeDatas, so the editor,
                // click, tooltip and value handlers ignore them, and ConfigFormatNull keeps them
                // gray and closed to editing.
                List<ParamInfo> v2O_FormatList = new List<ParamInfo>();
                v2O_FormatList.Clear();
                if( connEds.GetT2O_Format(edsFilename, connKey, ref v2O_FormatList))
                {
                    int count = 0;

                    foreach(ParamInfo param in v2O_FormatList)
                    {
                        // The pre-increment makes numbering start at 1.
                        String No = (++count).ToString();
                        String Name = "";
                        String Value = "";

                        Value = param.DValue.ToString();
                        Name = param.Name;
                        TreeList_in.AppendNode(new object[] { No, Name, Value }, null);
                       
                    }
                }



                // The same list object is cleared and reused for the output format.
                v2O_FormatList.Clear();
                if (connEds.GetO2T_Format(edsFilename, connKey, ref v2O_FormatList))
                {
                    int count = 0;

                    foreach (ParamInfo param in v2O_FormatList)
                    {
                        String No = (++count).ToString();
                        String Name = "";
                        String Value = "";

                        Value = param.DValue.ToString();
                        Name = param.Name;
                        TreeList_out.AppendNode(new object[] { No, Name, Value }, null);

                    }
                }


            }

            // The normal exit restores the cursor and closes the wait form opened at the top.
            this.Cursor = Cursors.Default;
            splashScreenManager1.CloseWaitForm();
        }




        /// <summary>
        /// Commits the dialog. It stores the selected connection key, copies the multicast, trigger
        /// mode and RPI settings from the EDS into DeBlock, then rebuilds ConfigData from the
        /// CurrValue of every row, using the layout ShowCurrentData reads.
        /// </summary>
        private void Btn_OK_Click(object sender, EventArgs e)
        {

            // The key is found by display name, so with repeated names the first matching key is
            // saved.
            DeBlock.ConnectionKey = AllConnKey2Name.First(n => n.Value == ComboBox_Connection.Text).Key;
            

            //抓取connection_number

            ConnectionEds connEds = new ConnectionEds();

            uint multicast;
            multicast = connEds.GetSupportMulticast(DeBlock.AdapterEdsName, DeBlock.ConnectionKey);

            // 1 means multicast, and 2 or 3 point-to-point; any other value leaves
            // DeBlock.Multicast unchanged.
            switch (multicast)
            {
                case 1:
                    DeBlock.Multicast = "MULTICAST";
                    break;
                case 2:
                case 3:
                    DeBlock.Multicast = "POINT_TO_POINT";
                    break;

            }

            uint trigger_mode;
            trigger_mode = connEds.GetSupportTriggerMode(DeBlock.AdapterEdsName, DeBlock.ConnectionKey);

            // The mode is treated as a bit mask written as binary text; values of 8 or more need
            // more than three digits and raise the warning, but processing continues.
            string str =  Convert.ToString(trigger_mode, 2);
            if(str.Length > 3){
                MessageBox.Show("BUG eds trigger mode error");
            }

            // Padding to three digits puts the lowest bit at index 2, and the lowest set bit wins:
            // 5 ("101") gives TRIGGER_CYCLIC, 6 ("110") TRIGGER_CHANGE, 4 ("100")
            // TRIGGER_APPLICATION, and 0 only shows the warning, leaving TriggerMode unchanged.
            string bits = str.PadLeft(3, '0');

    
            if(bits.Substring(2, 1)=="1") DeBlock.TriggerMode = "TRIGGER_CYCLIC";
            else if (bits.Substring(1, 1) == "1") DeBlock.TriggerMode = "TRIGGER_CHANGE";
            else if (bits.Substring(0, 1) == "1") DeBlock.TriggerMode = "TRIGGER_APPLICATION";
            else MessageBox.Show("BUG eds trigger mode error");

            UInt32 value = 0;
            String min = "0";
            String max = "0";

            // GetRPI fills value, min and max through ref; on failure the block's RPI fields keep
            // their earlier values.
            if(connEds.GetRPI(DeBlock.AdapterEdsName, DeBlock.ConnectionKey, ref value, ref min, ref max)){
                DeBlock.RPI = value;
                DeBlock.RPI_Min = min;
                DeBlock.RPI_Max = max;

            }
            else {
                MessageBox.Show("BUG eds rpi error");
            }

            
                //不輸入，設預設值
            TreeList_in.EndCurrentEdit();
            // Ending any open cell edit in both trees posts it through CellValueChanged, so the
            // last typed or picked value reaches CurrValue before the bytes are packed.
            TreeList_out.EndCurrentEdit();

                // Bytes beyond the packed parameters stay zero, and with no parameter set the
                // whole range is zero. ConfigDataLength larger than the array makes this loop
                // throw.
                for (int i = 0; i < ConfigDataLength; i++)
                {
                    DeBlock.ConfigData[i] = 0x00;
                }

                // DialogResult is set before both Close calls, so the caller sees OK on either
                // exit.
                DialogResult = DialogResult.OK;

                // 1.無format 直接離開

                if (ConfigFormatNull)
                {
                    Close();
                    return;
                }
                

                //  取出轉換format
                int i2 = 0;
                // Sizes are read again from the EDS for the saved key; they must agree with the
                // row counts built when this connection was selected, or writes land in the wrong
                // slots or past the array.
                UInt16 T2O_Size = connEds.GetT2O_Size(DeBlock.AdapterEdsName, DeBlock.ConnectionKey);
                UInt16 O2T_Size = connEds.GetO2T_Size(DeBlock.AdapterEdsName, DeBlock.ConnectionKey);

                int T2O_NumParam = T2O_Size / 2;
                int O2T_NumParam = O2T_Size / 2;


                foreach (DictionaryEntry item in InNodeDatas)
                {
                    NodeDatas datas = (NodeDatas)item.Value;


                    // CurrValue is cast to UInt16 in the default unchecked context, so an
                    // out-of-range number wraps; for example 70000 becomes 4464 and -1 becomes
                    // 65535.
                    UInt16 addr = (UInt16)datas.paramInfo_addr.CurrValue;

                    UInt16 value2 = (UInt16)datas.paramInfo_value.CurrValue;

                    // Example with 2 input rows: row 0 writes its address to bytes 0-1 and its
                    // value to 4-5, and row 1 writes to 2-3 and 6-7.
                    Byte[] valueBytes = BitConverter.GetBytes(addr);

                    // addrr 寫入
                    DeBlock.ConfigData[i2] = valueBytes[0];
                    DeBlock.ConfigData[i2 + 1] = valueBytes[1];

                    // value 寫入
                    valueBytes = BitConverter.GetBytes(value2);

                    DeBlock.ConfigData[i2 + T2O_NumParam * 2] = valueBytes[0];
                    DeBlock.ConfigData[i2 + 1 + T2O_NumParam * 2] = valueBytes[1];


                    i2 += 2;

                }

                // Output rows follow the 4 bytes per input row; with 2 input rows and 1 output
                // row, the output address goes to bytes 8-9 and its value to 10-11.
                i2 = T2O_NumParam * 4;
                

                ///////////WRITE OUT PARAMS ////////////
                ///////////INPUT ORDER GROUP1 ADDR GROUP2 ADDR GROUP1 VALUE GROUP2 VALUE 
                foreach (DictionaryEntry item in OutNodeDatas)
                {
                    NodeDatas datas = (NodeDatas)item.Value;

                    //addrr selected value
                    UInt16 addr = (UInt16)datas.paramInfo_addr.CurrValue;

                    //抓取value combo input 的currvalue
                    UInt16 value2 = (UInt16)datas.paramInfo_value.CurrValue;


                        Byte[] valueBytes;

                        // address 寫入

                        valueBytes = BitConverter.GetBytes(addr);

                        DeBlock.ConfigData[i2] = valueBytes[0];
                        DeBlock.ConfigData[i2 + 1] = valueBytes[1];

                        // value 寫入

                        valueBytes = BitConverter.GetBytes(value2);

                        DeBlock.ConfigData[i2 + O2T_NumParam * 2] = valueBytes[0];
                        DeBlock.ConfigData[i2 + 1 + O2T_NumParam * 2] = valueBytes[1];

                        i2 += 2;

                }

                this.Close();
        }




        /// <summary>
        /// Closes without touching DeBlock; as the form's CancelButton it also runs on Esc.
        /// </summary>
        private void Btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
          

        }


        /// <summary>
        /// Returns the zero-based position of a node in one of the row maps by walking it in
        /// insertion order, or -1 when it is absent. Keys are compared as object references.
        /// </summary>
        public int GetIndex(OrderedDictionary dictionary, TreeListNode key)
        {
            int index = 0;

            foreach (DictionaryEntry item in dictionary)
            {

                if (item.Key == key)
                {
                    return index;
                }

                index++;
            }

            return -1;

        }



        private void TreeList_in_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
        }


        /// <summary>
        /// Chooses the editor for a Value cell of a mapped input row: the shared text editor for
        /// free numbers, or a non-typeable combo listing the value names in ValueArray order for
        /// list values. Other columns and unmapped rows keep the tree's default editor.
        /// </summary>
        private void TreeList_in_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {


            if (e.Column.FieldName == "Value")
            {
                if (InNodeDatas.Contains(e.Node) == false) return;

                NodeDatas nd = (NodeDatas)InNodeDatas[e.Node];

                ParamInfo param = nd.paramInfo_value;

                if (!param.IsCombo)
                {
                    e.RepositoryItem = repositoryItemTextEdit1;
                   
                }
                else
                {
                    // A new combo item is built on every call, so its list always matches this
                    // row's own ParamInfo.
                    RepositoryItemComboBox combo = new RepositoryItemComboBox();

                    combo.TextEditStyle = TextEditStyles.DisableTextEditor;

                    Dictionary<UInt16, String>.ValueCollection valueCollection = param.ValueArray.Values;

                    foreach (var v in valueCollection)
                    {
                        combo.Items.Add(v);
                    }

                    e.RepositoryItem = combo;

                }

            }

        

        }

        /// <summary>
        /// Same editor choice as the input tree, for rows in OutNodeDatas.
        /// </summary>
        private void TreeList_out_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {

            if (e.Column.FieldName == "Value")
            {
                if (OutNodeDatas.Contains(e.Node) == false) return;

                NodeDatas nd = (NodeDatas)OutNodeDatas[e.Node];

                ParamInfo param = nd.paramInfo_value;

                if (!param.IsCombo)
                {
                    e.RepositoryItem = repositoryItemTextEdit1;

                }
                else
                {
                    RepositoryItemComboBox combo = new RepositoryItemComboBox();

                    combo.TextEditStyle = TextEditStyles.DisableTextEditor;

                    Dictionary<UInt16, String>.ValueCollection valueCollection = param.ValueArray.Values;

                    foreach (var v in valueCollection)
                    {
                        combo.Items.Add(v);
                    }

                    e.RepositoryItem = combo;

                }

            }

        }

        private void TabControl_InOut_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {

        }

        /// <summary>
        /// Decides whether a cell may open an editor. Every cell is locked for listen-only
        /// connections and format listings. No and Address never open inline, because addresses are
        /// picked in the AddrParamList dialog from the Click handler. Value opens unless its
        /// ParamInfo is read-only.
        /// </summary>
        private void TreeList_in_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {

            if (ConnectionIsListenOnly || ConfigFormatNull )
            {
                e.Cancel = true;

                return;
            }

            TreeListNode node = TreeList_in.FocusedNode;
            TreeListColumn column = TreeList_in.FocusedColumn;

            // Rows not in the map return without setting Cancel, so the tree's own default applies
            // to them.
            if (InNodeDatas.Contains(node) == false) return;

            NodeDatas nd = (NodeDatas)InNodeDatas[node];

            ParamInfo param = nd.paramInfo_value;


            if (column.FieldName == "no" || column.FieldName == "Address" )
            {
                e.Cancel = true;

               

                return;
            }

            if (param.ReadOnly)
            {
               
                    e.Cancel = true;

                return;
            }

            e.Cancel = false;

        }


        private void TreeList_out_ShownEditor(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Same rules as TreeList_in_ShowingEditor, applied to the output tree and OutNodeDatas.
        /// </summary>
        private void TreeList_out_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ConnectionIsListenOnly || ConfigFormatNull)
            {


                e.Cancel = true;

                return;
            }

            TreeListNode node = TreeList_out.FocusedNode;
            TreeListColumn column = TreeList_out.FocusedColumn;

            if (OutNodeDatas.Contains(node) == false) return;

            NodeDatas nd = (NodeDatas)OutNodeDatas[node];

            ParamInfo param = nd.paramInfo_value;



            if (column.FieldName == "no" || column.FieldName == "Address")
            {
                
                e.Cancel = true;



                return;
            }

            if (param.ReadOnly)
            {
               

                    e.Cancel = true;

                return;
            }

            e.Cancel = false;

        }

    

     

        


        /// <summary>
        /// Paints locked cells light gray and editable ones white. Every cell is gray when the
        /// connection is listen-only or has no parameter set, and the No column always is. Address
        /// and Value follow the ReadOnly flag of their own ParamInfo. Unmapped rows keep the
        /// default look.
        /// </summary>
        private void TreeList_in_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (ConnectionIsListenOnly || ConfigFormatNull)
            {
                e.Appearance.BackColor = Color.LightGray;

                return ;
            }

            TreeListNode node = e.Node;
            TreeListColumn column = e.Column;

            if (InNodeDatas.Contains(node) == false) return;

            NodeDatas nd = (NodeDatas)InNodeDatas[node];

            ParamInfo param_addr = nd.paramInfo_addr;
            ParamInfo param_val = nd.paramInfo_value;


            if (column.FieldName == "no")
            {
                e.Appearance.BackColor = Color.LightGray;
                return;
            }

            if (column.FieldName == "Address")
            {
                if (param_addr.ReadOnly)
                {
                    e.Appearance.BackColor = Color.LightGray;
                }
                else
                {
                    e.Appearance.BackColor = Color.White;
                }

                return;
            }


            // param value
            if (param_val.ReadOnly)
            {
                e.Appearance.BackColor = Color.LightGray;
            }
            else
            {
                e.Appearance.BackColor = Color.White;
            }


    

        }

        /// <summary>
        /// Same coloring as the input tree, for rows in OutNodeDatas.
        /// </summary>
        private void TreeList_out_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (ConnectionIsListenOnly || ConfigFormatNull)
            {
                e.Appearance.BackColor = Color.LightGray;

                return ;
            }

            TreeListNode node = e.Node;
            TreeListColumn column = e.Column;

            if (OutNodeDatas.Contains(node) == false) return;

            NodeDatas nd = (NodeDatas)OutNodeDatas[node];

            ParamInfo param_addr = nd.paramInfo_addr;
            ParamInfo param_val = nd.paramInfo_value;


            if (column.FieldName == "no")
            {
                e.Appearance.BackColor = Color.LightGray;
                return;
            }

            if (column.FieldName == "Address")
            {
                if (param_addr.ReadOnly)
                {
                    e.Appearance.BackColor = Color.LightGray;
                }
                else
                {
                    e.Appearance.BackColor = Color.White;
                }

                return;
            }


            // param value
            if (param_val.ReadOnly)
            {
                e.Appearance.BackColor = Color.LightGray;
            }
            else
            {
                e.Appearance.BackColor = Color.White;
            }

        }

        /// <summary>
        /// Opens the address picker when an editable Address cell of a mapped row is clicked. The
        /// hit test uses the current mouse position. The cell text changes only when the dialog
        /// returns OK, using the name stored under param_addr.CurrValue afterwards.
        /// </summary>
        private void TreeList_in_Click(object sender, EventArgs e)
        {


            TreeList tree = sender as TreeList;
            TreeListHitInfo hitInfo = tree.CalcHitInfo(tree.PointToClient(Control.MousePosition));
            if (hitInfo.HitInfoType == HitInfoType.Cell)
            {
                TreeListNode node = hitInfo.Node;
                TreeListColumn column = hitInfo.Column;

                if (hitInfo.Column.FieldName != "Address")
                {
                    return;
                }

                if (InNodeDatas.Contains(node) == false) return;

                NodeDatas nd = (NodeDatas)InNodeDatas[node];

                ParamInfo param_addr = nd.paramInfo_addr;


                if (param_addr.ReadOnly == true)
                {
                    return;
                }
                else
                {
                    // param_addr is the row's address ParamInfo, passed by ref to AddrParamList
                    // together with this form.
                    AddrParamList frm = new AddrParamList(ref param_addr, this);

                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // The lookup throws KeyNotFoundException if CurrValue is not a key of
                        // ValueArray.
                        String name = param_addr.ValueArray[(UInt16)param_addr.CurrValue];

                        node.SetValue(column.AbsoluteIndex, name);
                    }


                }

            }
        }

        /// <summary>
        /// Same as TreeList_in_Click, for the output tree and OutNodeDatas.
        /// </summary>
        private void TreeList_out_Click(object sender, EventArgs e)
        {

            TreeList tree = sender as TreeList;
            TreeListHitInfo hitInfo = tree.CalcHitInfo(tree.PointToClient(Control.MousePosition));
            if (hitInfo.HitInfoType == HitInfoType.Cell)
            {
                TreeListNode node = hitInfo.Node;
                TreeListColumn column = hitInfo.Column;

                if (hitInfo.Column.FieldName != "Address")
                {
                    return;
                }

                if (OutNodeDatas.Contains(node) == false) return;

                NodeDatas nd = (NodeDatas)OutNodeDatas[node];

                ParamInfo param_addr = nd.paramInfo_addr;


                if (param_addr.ReadOnly == true)
                {
                    return;
                }
                else
                {
                    AddrParamList frm = new AddrParamList(ref param_addr, this);

                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        String name = param_addr.ValueArray[(UInt16)param_addr.CurrValue];

                        node.SetValue(column.AbsoluteIndex, name);
                    }


                }
            }
        }

        /// <summary>
        /// Supplies tooltips for the input tree. Only Value cells of mapped rows whose value is not
        /// read-only get one, showing the cell text with the ParamInfo Min and Max, in the form "12
        /// (Min: 0, Max: 100)". All other cells leave e.Info unset, so no tooltip appears.
        /// </summary>
        private void toolTipController1_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {

            if (e.SelectedControl is TreeList)
            {
                TreeList tree = (TreeList)e.SelectedControl;

                TreeListHitInfo hitInfo = tree.CalcHitInfo(e.ControlMousePosition);

                if (hitInfo.HitInfoType == HitInfoType.Cell)
                {

                    // The cell info object names the hovered node and column, so the controller
                    // treats each cell as a separate tooltip target.
                    object itemInfo = new DevExpress.XtraTreeList.ViewInfo.TreeListCellToolTipInfo(
                        hitInfo.Node, hitInfo.Column, null);

                    TreeListNode node = hitInfo.Node;
                    TreeListColumn column = hitInfo.Column;

                    if (column.FieldName != "Value")
                    {
                        return;
                    }

                    if (InNodeDatas.Contains(node) == false) return;

                    NodeDatas nd = (NodeDatas)InNodeDatas[node];

                    ParamInfo param_val = nd.paramInfo_value;


                    if (param_val.ReadOnly == true)
                    {
                        return;
                    }
                    else
                    {

                        String info = String.Format("{0} (Min: {1}, Max: {2})", node[column], param_val.Min, param_val.Max);


                        e.Info = new DevExpress.Utils.ToolTipControlInfo(itemInfo, info); ;
                    }
                }
                
            }

         
        }

        /// <summary>
        /// Same tooltip rule for the output tree, reading OutNodeDatas.
        /// </summary>
        private void toolTipController2_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {

        
           

            if (e.SelectedControl is TreeList)
            {
                TreeList tree = (TreeList)e.SelectedControl;

                TreeListHitInfo hitInfo = tree.CalcHitInfo(e.ControlMousePosition);

                if (hitInfo.HitInfoType == HitInfoType.Cell)
                {

                    object itemInfo = new DevExpress.XtraTreeList.ViewInfo.TreeListCellToolTipInfo(
                        hitInfo.Node, hitInfo.Column, null);

                    TreeListNode node = hitInfo.Node;
                    TreeListColumn column = hitInfo.Column;

                    if (column.FieldName != "Value")
                    {
                        return;
                    }

                    if (OutNodeDatas.Contains(node) == false) return;

                    NodeDatas nd = (NodeDatas)OutNodeDatas[node];

                    ParamInfo param_val = nd.paramInfo_value;


                    if (param_val.ReadOnly == true)
                    {
                        return;
                    }
                    else
                    {
   
                        String info = String.Format("{0} (Min: {1}, Max: {2})",node[column], param_val.Min, param_val.Max);


                        e.Info = new DevExpress.Utils.ToolTipControlInfo(itemInfo, info); ;
                    }
                }

            }
        }

        /// <summary>
        /// Writes an edited Value cell back into the row's value ParamInfo, which Btn_OK_Click
        /// later packs. A list value's displayed name is turned back into its key, and a free value
        /// is parsed as a base-10 integer.
        /// </summary>
        private void TreeList_in_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            TreeListNode node = e.Node;
            TreeListColumn column = e.Column;

            if (column.FieldName != "Value")
            {
                return;
            }

            if (InNodeDatas.Contains(node) == false) return;

            NodeDatas nd = (NodeDatas)InNodeDatas[node];

            ParamInfo param = nd.paramInfo_value;


            // First throws if no name matches the cell text, and with repeated names the first key
            // wins. In the text branch Convert.ToInt32 throws FormatException on non-digits and
            // returns 0 for null, and no Min/Max check is made.
            if (param.IsCombo == true)
            {
                // dvalue改為選擇的currvalue (非手寫)
                param.CurrValue = param.ValueArray.First(p => p.Value == (String)e.Value).Key;
            }
            else
            {
                // value 設定為Textedit輸入的值 （手寫）
                param.CurrValue = Convert.ToInt32((String)e.Value, 10);
            }
        

        }

        /// <summary>
        /// Same write-back for the output tree and OutNodeDatas.
        /// </summary>
        private void TreeList_out_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            TreeListNode node = e.Node;
            TreeListColumn column = e.Column;

            if (column.FieldName != "Value")
            {
                return;
            }

            if (OutNodeDatas.Contains(node) == false) return;

            NodeDatas nd = (NodeDatas)OutNodeDatas[node];

            ParamInfo param = nd.paramInfo_value;


            if (param.IsCombo == true)
            {
                // dvalue改為選擇的currvalue (非手寫)
                param.CurrValue = param.ValueArray.First(p => p.Value == (String)e.Value).Key;
            }
            else
            {
                // value 設定為Textedit輸入的值 （手寫）
                param.CurrValue =Convert.ToInt32((String)e.Value, 10);
            }
           
        
        }

 


   

                                } //end class
             } // end namespace
