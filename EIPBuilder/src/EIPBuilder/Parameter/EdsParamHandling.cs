/*
 * Loads the parameter and group definitions of an EDS description file into Parameters and Groups,
 * then reads or writes those parameter values on a device over EtherNet/IP and keeps them in
 * files. ParseEds fills both collections. When the path is already cached it takes them from a
 * shared cache; otherwise it reads the Params, EnumPar and Groups sections and caches the result.
 * Upload and Download walk all parameters, or one group's items, through a registered session and
 * forward-open connection. They gather per-parameter errors into the connection message window
 * and, when every step succeeds, save Parameters to a temporary file. The file loaders copy saved
 * values back into entries already in Parameters, so they need ParseEds to have run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Delta.Communication.Protocol.EIPNET.EIP;
using EIPBuilder.EIP;
using EIPBuilder.MessageWindow;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Resource.Resx;
using DevExpress.XtraEditors;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using EIPBuilder.Callback;


namespace EIPBuilder.Parameter
{
    [Serializable]
    public class EdsParamHandling
    {
        /// <summary>
        /// NodeInfo and ModuleInfo are set only by the first constructor and stay null with the
        /// path-only one, so Upload, Download and the file loaders need the first constructor.
        /// </summary>
        public readonly NodeInfo NodeInfo;
        public readonly ModuleInfo ModuleInfo;
        /// <summary>
        /// Created on the first SendData call and reused afterwards; ReceiveData reads through it,
        /// so it depends on SendData having run.
        /// </summary>
        private TcpClientConnctor TcpConnctor;
        private COMMGRLib CommgrConnector = new COMMGRLib();

        private string EdsPath { get; set; }
        /// <summary>
        /// Set only by ReceiveData: the comm manager's last error, or the timeout text when that
        /// error is empty and no data came back.
        /// </summary>
        private string ErrorMessage = "";
        /// <summary>
        /// Per-module file written after a successful Upload or Download and read by
        /// LoadFromTempFile; it stays null with the path-only constructor.
        /// </summary>
        private string TempFilePath;
        public List<EdsGroup> Groups = new List<EdsGroup>();
        /// <summary>
        /// Keyed by the number taken from each "Param" key; ParseEds fills it, and Upload, Download
        /// and the file loaders look entries up by that key.
        /// </summary>
        public Dictionary<uint, EdsParaItem> Parameters = new Dictionary<uint, EdsParaItem>();

        public EdsParamHandling(NodeInfo nodeInfo, ModuleInfo moduleInfo)
        {
            this.EdsPath = moduleInfo.DescFilePath;
            this.NodeInfo = nodeInfo;
            this.ModuleInfo = moduleInfo;
            // Example: ProjectPath "P", CPU CreateTime "A" and module CreateTime "B" give
            // "P\A\~B.para1"; the "~" prefix keeps it apart from the path LoadFromFile() builds.
            this.TempFilePath = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime + "\\~" + moduleInfo.CreateTime + ".para1";
        }

        public EdsParamHandling(string edsPath)
        {
            this.EdsPath = edsPath;            
        }

        /// <summary>
        /// On a cache hit both collections come from DefaultEdsCache and isReadonly is passed to
        /// it. On a miss isReadonly is not used and the parsed result is added to the cache, unless
        /// a group count mismatch returns early.
        /// </summary>
        public void ParseEds(bool isReadonly = false)
        {
            var cache = DefaultEdsCache.Instance;
            if (cache.IsExists(this.EdsPath))
            {
                cache.GetDataFromCache(this.EdsPath, ref this.Groups, ref this.Parameters, isReadonly);
            }
            else
            {
                EdsParser parser = EdsParser.GetInstance();
                List<string> keyList = new List<string>(); //就是  "param"+數值
                // The Params section holds both "Param" and "Enum" entries, so this one key list
                // is walked twice, once per prefix.
                parser.ReadAllKeys(this.EdsPath, "Params", ref keyList);

                foreach (string key in keyList)
                {
                    uint parameterNumber;
                    // The number is parsed before the prefix is checked; for example, "Enum12"
                    // yields 2 here but then fails the "Param" test and is skipped.
                    if (!DataHandling.UIntTryParse(key.Substring(5), out parameterNumber))
                        continue;
                    if (key.Substring(0, 5) != "Param")
                        continue;


                    // Fields by position: 0 reserved, 1 link path size, 2 link path, 3 descriptor,
                    // 4 data type, 5 data size, 6 to 8 name, unit and help, 9 to 11 min, max and
                    // default, 12 to 15 scaling multiplier, divider, base and offset, and 20
                    // precision; 16 to 19 are not read.
                    List<string> parstring = new List<string>(); // 內容
                    parser.ReadStringList(this.EdsPath, "Params", key, ref parstring);

                    EdsParaItem item = new EdsParaItem();
                    item.Number = parameterNumber;

                    uint reserved;
                    DataHandling.UIntTryParse(parstring[0], out reserved);
                    // A non-zero value is reported, but the parameter is still processed, with
                    // Reserved left at its initial value.
                    if (reserved != 0) DevExpress.XtraEditors.XtraMessageBox.Show("Bug Reserved isn't zero. " + reserved.ToString());
                    else { item.Reserved = reserved; }

                    uint linkpathsize;
                    if (DataHandling.UIntTryParse(parstring[1], out linkpathsize))
                        item.LinkPathSize = linkpathsize;
                    string linkpath = parstring[2];
                    
                    // An empty path with a non-zero size is reported, and the parameter is
                    // dropped.
                    if (linkpath == "" && item.LinkPathSize != 0)
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show("Bug When LinkPath is null, LinkPathSize shall set to zero.");
                        continue;
                    }

                    // Only parameters with a non-zero link path size pass this test. All others
                    // are never added to Parameters, so Upload and Download never see them.
                    if (item.LinkPathSize != 0)
                    {
                        // The parser rewrites linkpath in place before it is stored.
                        parser.LinkPathComplement(ref linkpath);
                        item.LinkPath = linkpath;

                        int descriptor;
                        if (DataHandling.IntTryParse(parstring[3], out descriptor)) // 参数描述符
                        {
                            item.Descriptor = descriptor;
                            // A descriptor with 0x1000 set drops the parameter, so it is never
                            // read or written; a descriptor that fails to parse does not drop it.
                            if ((descriptor & 0x1000) == 0x1000)                     // Bit12 代表参数是否可读写
                                continue;
                        }

                        int datatype;
                        if (DataHandling.IntTryParse(parstring[4], out datatype))  // 数据类型 -ibyte -imword etc
                            item.DataType = datatype;                           //STD  WORD   SINT  UINT  BOOL   STRING

                        // If the type field fails to parse, datatype stays 0, which
                        // IsSupportableDataType rejects, so the parameter is dropped.
                        if (!IsSupportableDataType(datatype)) continue; // 暂时只支持这几種类型

                        uint datasize;
                        if (DataHandling.UIntTryParse(parstring[5], out datasize))
                            item.DataSize = datasize;

                        item.ParameterName = parstring[6];
                        item.UnitString = parstring[7];
                        item.HelpString = parstring[8];

                        // Min and Max fall back to the item's defaults when their field is empty
                        // or ParseStringToValue throws. Default has no such fallback and keeps its
                        // initial value when its field is empty.
                        if (!string.IsNullOrEmpty(parstring[9]))
                        {
                            try
                            {
                                item.Min = item.ParseStringToValue(parstring[9]);
                            }
                            catch
                            {
                                item.SetDefaultMin();
                            }
                        }
                        else
                        {
                            item.SetDefaultMin();
                        }
                        if (!string.IsNullOrEmpty(parstring[10]))
                        {
                            try
                            {
                                item.Max = item.ParseStringToValue(parstring[10]);
                            }
                            catch
                            {
                                item.SetDefaultMax();
                            }
                        }
                        else
                        {
                            item.SetDefaultMax();
                        }

                        if (!string.IsNullOrEmpty(parstring[11]))
                        {
                            item.Default = item.ParseStringToValue(parstring[11]);
                        }

                        // Scaling fields that fail to parse leave the item's initial values in
                        // place.
                        uint scaling_multiplier;
                        if (DataHandling.UIntTryParse(parstring[12], out scaling_multiplier))
                            item.ScalingMultiplier = scaling_multiplier;

                        uint scaling_divider;
                        if (DataHandling.UIntTryParse(parstring[13], out scaling_divider))
                            item.ScalingDivider = scaling_divider;

                        uint scaling_base;
                        if (DataHandling.UIntTryParse(parstring[14], out scaling_base))
                            item.ScalingBase = scaling_base;

                        int scaling_offset;
                        if (DataHandling.IntTryParse(parstring[15], out scaling_offset))
                            item.ScalingOffset = scaling_offset;

                        uint precision;
                        if (DataHandling.UIntTryParse(parstring[20], out precision))
                            item.Precision = precision;

                        // The current value starts as the default; LoadFromFile or Upload may
                        // overwrite it later.
                        item.Value = item.Default;
                        // Each item gets its own dictionary so the Enum and EnumPar passes below
                        // can fill it.
                        item.ComboxItem = new Dictionary<uint, string>();
                        try
                        {
                            // A repeated parameter number makes Add throw, which is swallowed
                            // here, so the first definition wins.
                            this.Parameters.Add(parameterNumber, item);
                        }
                        catch
                        {

                        }

                    }
                }
                
                //讀取 enums
                foreach (string key in keyList)
                {
                    uint parameterNumber;
                    // For a "Param" key the text after four characters starts with "m", so it
                    // fails to parse and the key is skipped before the prefix test.
                    if (!DataHandling.UIntTryParse(key.Substring(4), out parameterNumber))
                        continue;
                    if (key.Substring(0, 4) != "Enum")
                        continue;
                    // Enum lists attach only to parameters kept by the first pass.
                    if (!this.Parameters.ContainsKey(parameterNumber)) continue;
                    List<string> string_list = new List<string>();
                    parser.ReadStringList(this.EdsPath, "Params", key, ref string_list);

                    if (string_list.Count != 0)
                    {
                        this.Parameters[parameterNumber].ComboxItem.Clear();
                    }
                    // string_list 偶數是數值項目 奇數是文字項目
                    for (uint i = 0; i < string_list.Count; i += 2)
                    {
                        // Example: ["0","Off","1","On"] becomes {0: "Off", 1: "On"}.
                        this.Parameters[parameterNumber].ComboxItem.Add(uint.Parse(string_list[(int)i]), string_list[(int)(i+1)]);
                    }

                }


                //讀取 enums list 比較新的eds file才有
                List<string> enumKeyList = new List<string>();
                // This pass runs after the Enum pass and clears the list when its entry is
                // non-empty, so an EnumPar entry replaces any Enum items for the same parameter.
                parser.ReadAllKeys(this.EdsPath, "EnumPar", ref enumKeyList);

                foreach (string key in enumKeyList)
                {
                    // Everything after the first five characters is parsed as the parameter
                    // number; no prefix is checked here.
                    uint parameterNumber = uint.Parse(key.Substring(5));
                    if (!this.Parameters.ContainsKey(parameterNumber)) continue;
                    List<string> string_list = new List<string>();
                    parser.ReadStringList(this.EdsPath, "EnumPar", key, ref string_list);

                    if (string_list.Count != 0)
                    {
                        this.Parameters[parameterNumber].ComboxItem.Clear();
                    }
                    // string_list 數值項目與文字項目相對應 且順序皆相同
                    var i = 0;
                    foreach (var value in string_list)
                    {
                        // Texts are numbered by position: ["Off","On"] gives {0: "Off", 1: "On"}.
                        this.Parameters[parameterNumber].ComboxItem.Add((uint)i, value);
                        i++;
                    }

                }
                //讀取 groups
                List<string> groupKeyList = new List<string>();
                parser.ReadAllKeys(this.EdsPath, "Groups", ref groupKeyList);

                foreach (string key in groupKeyList)
                {
                    List<string> string_list = new List<string>();
                    parser.ReadStringList(this.EdsPath, "Groups", key, ref string_list);
                    // 第一個是group名稱, 第二個是item數量, 後面是item number
                    string name = "";
                    List<uint> group_items = new List<uint>();
                    for (int i = 0; i < string_list.Count; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                //group名稱
                                name = string_list[i];
                                break;
                            case 1:
                                //item數量
                                int item_amount;
                                DataHandling.IntTryParse(string_list[i], out item_amount);
                                // Example: ["Drive","3","1","2","5"] has 5 entries, which equals 3
                                // + 2, so it passes. A mismatch shows a message and returns from
                                // ParseEds entirely, so later groups are not read and the cache is
                                // not updated.
                                if (item_amount + 2 != string_list.Count)
                                {
                                    //該group的item數量與實際item數量不符
                                    XtraMessageBox.Show("Bug Group Count Error!");
                                    return;
                                }
                                break;
                            default:
                                uint param_number;
                                // Numbers that fail to parse, or that were not kept as parameters,
                                // are dropped, so a group can end up shorter than its declared
                                // count.
                                if (DataHandling.UIntTryParse(string_list[i], out param_number))
                                {
                                    //item number
                                    if (this.Parameters.ContainsKey(param_number))
                                    {
                                        group_items.Add(param_number);
                                    }
                                }
                                
                                break;
                        }
                    }
                    // Groups with no name, or with no kept parameters, are not added.
                    if (name == "") continue;
                    //各group的item 個數要大於等於1
                    if (group_items.Count == 0) continue;
                    var group = new EdsGroup(name, group_items);
                    this.Groups.Add(group);
                }
                // Reached only when every group passed the count check.
                cache.AddToCache(this.EdsPath, this.Groups, this.Parameters);
            }
        }

        /// <summary>
        /// Reads the value of each parameter in the named group, or of all parameters when
        /// groupName is null or empty, from the IP address of ModuleInfo.PortList[portIndex]. It
        /// returns true only on an Ethernet driver with every read succeeding. Per-parameter
        /// failures go to the connection message window, and errorMessage points there.
        /// </summary>
        public bool Upload(string groupName, int portIndex, out string errorMessage)
        {
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);
            errorMessage = "";
            var messageList = new List<ConnectionMessage>();

            EdsParser parser = EdsParser.GetInstance();
            string prodName;
            // ProdName from the Device section is used only to build the message location, e.g.
            // "<ProdName> (<module name>) | <PARA text> 12".
            parser.ReadString(this.ModuleInfo.DescFilePath, "Device", "ProdName", "",
                out prodName);
            string deviceName = prodName + " (" + this.ModuleInfo.Name + ")";
            string locationPara = deviceName + " | " + MultiLanguage.GetString("EdsParam", "PARA") + " ";
            string categoryStr = MultiLanguage.GetString("EdsParam", "EDS_UPLOAD");

            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
            {
                //透過 EIP 讀取
                SessionInfo sessionInfo = new SessionInfo();

                EIPCommLib eipCommLib = new EIPCommLib();
                // Failure to register the session, or to open the connection below it, returns
                // false with the timeout text.
                if (!eipCommLib.RegisterSession(ref sessionInfo, this.ModuleInfo.PortList[portIndex].GetIPAddrStr()))
                {
                    errorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                    return false;
                }
                if (!eipCommLib.ForwardOpen(ref sessionInfo, 0u))
                {
                    errorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                    return false;
                }

                List<uint> paramList;
                if (string.IsNullOrEmpty(groupName))
                {
                    paramList = this.Parameters.Keys.ToList();
                }
                else
                {
                    var edsGroup = this.Groups.FirstOrDefault(g => g.Name == groupName);
                    // An unknown group name returns false with errorMessage left empty.
                    if (edsGroup == null)
                        return false;
                    paramList = edsGroup.Items;

                }

                // attrNumber starts at 1 and goes up once for each parameter the loop handles,
                // whether its read failed or not.
                int attrNumber = 1;
                foreach (var parameterIndex in paramList)
                {
                    EdsParaItem item = this.Parameters[parameterIndex];
                    var reply = eipCommLib.GetAttributeSingle(sessionInfo, attrNumber, item.LinkPath);

                    var locationItem = locationPara + parameterIndex.ToString();

                    if (reply == null)
                    {
                        errorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                        // A missing reply closes and unregisters the session, then returns at once.
                        eipCommLib.ForwardClose(ref sessionInfo);
                        eipCommLib.UnregisterSession(ref sessionInfo);
                        return false;
                    }

                    // A non-null result means the device returned an error status; it is logged,
                    // and the loop goes on to the next parameter.
                    EIPErrorInfo errInfo = EIPCommLib.ReadStatus(reply.CipStatus);
                    if (errInfo != null)
                    {
                        var message = new ConnectionMessage();
                        message.Description = errInfo.Name + " | " + errInfo.Description;
                        message.Location = locationItem;
                        message.Category = categoryStr;
                        message.Tag = parameterIndex.ToString();
                        messageList.Add(message);
                    }
                    else
                    {
                        var content = reply.EncapsData;
                        // A reply with no data is logged and stops the loop; the session is still
                        // closed below.
                        if (content == null)
                        {
                            var message = new ConnectionMessage();
                            message.Description = MultiLanguage.GetString("Main", "TIMEOUT");
                            message.Location = locationItem;
                            message.Category = categoryStr;
                            message.Tag = parameterIndex.ToString();                            
                            messageList.Add(message);
                            break;
                        }
                        try
                        {
                            // Values read before a later failure stay updated in memory even when
                            // Upload returns false.
                            this.SetValueFromPackage(content, this.Parameters[parameterIndex]);
                            // Clearing IsModified marks the value as matching the device, so
                            // Download skips it.
                            item.IsModified = false;
                            ProjectInfo.IsOperated = true;
                        }
                        catch
                        {
                            var message = new ConnectionMessage();
                            message.Description = "Not enough data";
                            message.Location = locationItem;
                            message.Category = categoryStr;
                            message.Tag = parameterIndex.ToString();                            
                            messageList.Add(message);
                        }
                    }
                    attrNumber++;
                }

                eipCommLib.ForwardClose(ref sessionInfo);

                eipCommLib.UnregisterSession(ref sessionInfo);
                
                // Any logged message means the temp file is not saved and false is returned;
                // otherwise all Parameters are written to TempFilePath.
                if (messageList.Count != 0)
                {
                    //有錯誤
                    ConnectionMsgWindow.AddMessages(messageList);
                    errorMessage = MultiLanguage.GetString("Main", "ERROR_TO_CONNMSG");
                    ConnectionMsgWindow.Show();
                    return false;
                }
                //暫存uint item 的 value 成 檔案
                this.SaveToFile(this.TempFilePath);
                return true;
            }
            // Non-Ethernet drivers do no work here. COM and USB drivers get a message only when
            // the project was opened from hardware; every other case returns false with
            // errorMessage empty.
            if (ProjectInfo.IsOpenFromHw)
            {
                if (driverType == CommSetInfo.DriverType.COM_PORT || driverType == CommSetInfo.DriverType.USB_PORT)
                {
                    errorMessage = MultiLanguage.GetString("Common", "VERSION_NOT_SUPPORT_USB");
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes each writable parameter with IsModified set, from the named group or from all
        /// parameters, to the device over the same session steps as Upload. It returns true only
        /// when every write succeeds, and then saves the temp file.
        /// </summary>
        public bool Download(string groupName, int portIndex, out string errorMessage)
        {
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);
            errorMessage = "";
            var messageList = new List<ConnectionMessage>();

            EdsParser parser = EdsParser.GetInstance();
            string prodName;
            parser.ReadString(this.ModuleInfo.DescFilePath, "Device", "ProdName", "",
                out prodName);
            string deviceName = prodName + " (" + this.ModuleInfo.Name + ")";
            string locationPara = deviceName + " | " + MultiLanguage.GetString("EdsParam", "PARA") + " ";
            string categoryStr = MultiLanguage.GetString("EdsParam", "EDS_DOWNLOAD");

            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
            {
                //透過 EIP 寫入
                SessionInfo sessionInfo = new SessionInfo();

                EIPCommLib eipCommLib = new EIPCommLib();
                if (!eipCommLib.RegisterSession(ref sessionInfo, this.ModuleInfo.PortList[portIndex].GetIPAddrStr()))
                {
                    errorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                    return false;
                }
                if (!eipCommLib.ForwardOpen(ref sessionInfo, 0u))
                {
                    errorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                    return false;
                }

                
                List<uint> paramList;
                if (string.IsNullOrEmpty(groupName))
                {
                    paramList = this.Parameters.Keys.ToList();
                }
                else
                {
                    var edsGroup = this.Groups.FirstOrDefault(g => g.Name == groupName);
                    if (edsGroup == null)
                        return false;
                    paramList = edsGroup.Items;
                }                

                int attrNumber = 1;
                foreach (var parameterIndex in paramList)
                {
                    EdsParaItem item = this.Parameters[parameterIndex];
                    // Read-only and unmodified items are skipped before attrNumber is incremented,
                    // so attrNumber counts only the parameters actually sent.
                    if (item.IsReadOnly())
                    {
                        //read only bypass
                        continue;
                    }
                    if (!item.IsModified) continue;

                    // ValueToByte encodes the item's current Value as the attribute data.
                    var reply = eipCommLib.SetAttributeSingle(sessionInfo, attrNumber, item.LinkPath, item.ValueToByte(item.Value));
                    var locationItem = locationPara + parameterIndex.ToString();

                    if (reply == null)
                    {
                        var message = new ConnectionMessage();
                        message.Description = MultiLanguage.GetString("Main", "TIMEOUT");
                        message.Location = locationItem;
                        message.Category = categoryStr;
                        message.Tag = parameterIndex.ToString();                        
                        messageList.Add(message);
                        // Unlike Upload, a missing reply is logged and the loop stops; the
                        // session is closed below in both.
                        break;
                    }

                    EIPErrorInfo errInfo = EIPCommLib.ReadStatus(reply.CipStatus);
                    // On an error status IsModified stays true, so a later Download sends the
                    // value again.
                    if (errInfo != null)
                    {
                        var message = new ConnectionMessage();
                        message.Description = errInfo.Name + " | " + errInfo.Description;                        
                        message.Location = locationItem;
                        message.Category = categoryStr;
                        message.Tag = parameterIndex.ToString();
                        messageList.Add(message);
                    }
                    else
                    {
                        item.IsModified = false;
                    }                    
                    attrNumber++;
                }

                eipCommLib.ForwardClose(ref sessionInfo);

                eipCommLib.UnregisterSession(ref sessionInfo);

                // As in Upload, any logged message means the temp file is not saved.
                if (messageList.Count != 0)
                {
                    //有錯誤
                    ConnectionMsgWindow.AddMessages(messageList);
                    errorMessage = MultiLanguage.GetString("Main", "ERROR_TO_CONNMSG");
                    ConnectionMsgWindow.Show();
                    return false;
                }
                //暫存uint item 的 value 成 檔案
                this.SaveToFile(this.TempFilePath);
                return true;
            }
            if (ProjectInfo.IsOpenFromHw)
            {
                if (driverType == CommSetInfo.DriverType.COM_PORT || driverType == CommSetInfo.DriverType.USB_PORT)
                {
                    errorMessage = MultiLanguage.GetString("Common", "VERSION_NOT_SUPPORT_USB");
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops the first 26 bytes of the reply and decodes the rest with ByteToValue. Any
        /// exception reaches the catch in Upload, which logs it as "Not enough data".
        /// </summary>
        private void SetValueFromPackage(byte[] packet, EdsParaItem item)
        {
            byte[] value = packet.Skip(26).ToArray();
            item.Value = item.ByteToValue(value);
        }

        /// <summary>
        /// Packs data through the comm manager packer and sends it to the comm manager on the local
        /// host at its configured port. The connection is opened on first use and reused after
        /// that. Exceptions are shown in a message box and not thrown.
        /// </summary>
        public void SendData(byte[] data, int dataLength)
        {
            try
            {
                CommgrConnector.SetCOMMGRParams(CommSetInfo.GetDriverId(), 0, 502); //502為modbusT用的
                // The packed length is taken from data.Length.
                var buf = CommgrConnector.Pack(data, data.Length);

                if (TcpConnctor == null)
                {
                    TcpConnctor = new TcpClientConnctor();
                }
                // A new connection is opened only when the current one is down.
                if (!TcpConnctor.IsConnected())
                {
                    TcpConnctor.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
                }
                TcpConnctor.Send(buf, buf.Length); //透過comm mgr處理
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Reads one reply through TcpConnctor, so SendData must have created and opened it. On
        /// success it copies the unpacked payload into a new recvBuf and returns true; otherwise it
        /// sets ErrorMessage and returns false, and exceptions are shown and also return false.
        /// </summary>
        private bool ReceiveData(ref byte[] recvBuf, bool isQip)
        {
            try
            {
                byte[] buf = TcpConnctor.Recv(); //comm mgr 回復的東西
                bool ret = CommgrConnector.Unpack(buf);

                if (ret)
                {
                    // A successful unpack that carries no data is treated as a timeout.
                    if (CommgrConnector.Data == null)
                    {
                        this.ErrorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                        return false;
                    }                
                    recvBuf = new Byte[CommgrConnector.Data.Length];
                    CommgrConnector.Data.CopyTo(recvBuf, 0);
                }
                else
                {
                    this.ErrorMessage = CommgrConnector.GetLastError();
                    // An empty error with no data becomes the timeout text; both paths return
                    // false.
                    if (ErrorMessage == "" && CommgrConnector.Data == null)
                    {
                        this.ErrorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                        return false;
                    }
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Serializes the whole Parameters dictionary, skipping members marked with XmlIgnore, and
        /// creates the directory first if needed. Any failure is swallowed, so the caller gets no
        /// sign of it.
        /// </summary>
        public void SaveToFile(string filePath)
        {
            try
            {
                string fileDir = System.IO.Path.GetDirectoryName(filePath);
                if (fileDir != null && !System.IO.Directory.Exists(fileDir))
                    System.IO.Directory.CreateDirectory(fileDir);
                using (Delta.IO.XmlSerializer w = new Delta.IO.XmlSerializer())
                {
                    w.SerializationIgnoredAttributeType = typeof (System.Xml.Serialization.XmlIgnoreAttribute);
                    w.SerializeToSecurityFile(this.Parameters, filePath);
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Copies only Value and IsModified from the saved dictionary into entries already in
        /// Parameters. Keys missing from the file are skipped one by one, keys found only in the
        /// file are ignored, and a failed read leaves every value unchanged.
        /// </summary>
        private void LoadFromFile(string filePath)
        {
            try
            {
                using (Delta.IO.XmlDeserializer r = new Delta.IO.XmlDeserializer())
                {
                    object stack;
                    stack = r.DeserializeFromSecurityFile(filePath);
                    var loadParameters = (Dictionary<uint, EdsParaItem>)stack;

                    foreach (var parameter in this.Parameters)
                    {
                        try
                        {
                            parameter.Value.Value = loadParameters[parameter.Key].Value;
                            parameter.Value.IsModified = loadParameters[parameter.Key].IsModified;
                        }
                        catch
                        { }
                    }
                }
            }
            catch
            {
            }
        }

        public bool LoadFromFile()
        {
            // Example: the same folder as TempFilePath, "P\A\B.para1", but without the "~" prefix.
            // The method returns true whenever the file exists, even if loading it fails silently.
            string filePath = ProjectInfo.ProjectPath + "\\" + this.NodeInfo.CpuModule.CreateTime + @"\" +
                              this.ModuleInfo.CreateTime + ".para1"; //檔名決定是para1

            if (File.Exists(filePath))
            {
                LoadFromFile(filePath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores the values saved by the last successful Upload or Download of this module.
        /// </summary>
        public bool LoadFromTempFile()
        {
            if (File.Exists(this.TempFilePath))
            {
                LoadFromFile(this.TempFilePath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only for codes 193 to 201, 208 to 212 and 218. ParseEds drops parameters of
        /// any other type, including the 0 left when the type field does not parse.
        /// </summary>
        public bool IsSupportableDataType(int dataType)
        {
            switch (dataType)
            {
                case 193:
                case 194:
                case 195:
                case 196:
                case 197:
                case 198:
                case 199:
                case 200:
                case 201:
                case 208:
                case 209:
                case 210:
                case 211:
                case 212:
                case 218:
                    return true;
                default:
                    return false;
            }
        }
    }
}
