/*
 * Answers questions about a device description file by reading single keyed entries through the
 * parser and picking their fields by position. Most methods read one section such as "Connection
 * Manager", "Assembly", "Params", "Device", "Capacity", "Port" or "Modular". Many answers come
 * from bit ranges of a hex flag word, cut out by hex2binary, or from sizes and defaults resolved
 * through GetParamValue and GetAssemValue. The overloads that take ownerEDSPath serve a module
 * that sits behind a proxy: a ProxiedConnect key is answered from the owner file's ProxyConnect
 * entry, and "Proxy", "Module" or "ModuleMemberList" markers send a lookup back to the module
 * file. The class keeps no state of its own, so calls can come in any order. SaveRtuPropertiesInfo
 * writes an XML summary of each connection's options, and the eight-argument GetConfigData fills
 * bytes 0 to 15 of a caller-supplied configuration buffer.
 */
using System;
using System.Text;
using System.IO;
using DevExpress.XtraEditors;
using Delta.Communication;


namespace EIPBuilder
{
    /// <summary>
    /// Reads connection, assembly and parameter data from a device description file through the
    /// shared EdsParser instance. Most lookups index fixed field positions in the parsed string
    /// lists, so an entry with fewer fields throws ArgumentOutOfRangeException unless the method
    /// catches it.
    /// </summary>
    internal class ConnectionEds
    {
        /// <summary>
        /// Reads every key of the Connection Manager section, then decides from the first key
        /// alone. For example, a first key of "ProxyConnect1" gives true, because its first five
        /// characters are "Proxy", while "Connection1" gives false.
        /// </summary>
        public bool IsRTU(string edsName)
        {
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            System.Collections.Generic.List<string> AllKeyList = new System.Collections.Generic.List<string>();
            edsParser.ReadAllKeys(edsName, "Connection Manager",
                ref AllKeyList);
            string firstKey = "";
            // The loop only copies the first key and leaves at once. With an empty key list,
            // firstKey stays "", and the Substring below then throws.
            foreach (string key in AllKeyList)
            {
                firstKey = key;
                break;
            }

            // Only the first key in the "Connection Manager" section is checked. If that section
            // has no keys, or the first key is shorter than five characters, Substring throws.
            if (firstKey.Substring(0, 5) == "Proxy")
                return true;
            else
                return false;
        }
        /// <summary>
        /// When isRTUConn is true, every key is kept as read. Otherwise, keys without "Connection"
        /// in them are dropped, and so are keys whose connection name is blank.
        /// </summary>
        public void GetAllConnectionKey(string edsName, ref System.Collections.Generic.List<string> allConnectionKey, bool isRTUConn)
        {
            // The keys are written into the caller's list, and the filters below then work on that
            // same list in place, so the caller sees the filtered result through the ref
            // parameter.
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadAllKeys(edsName, "Connection Manager",
                ref allConnectionKey);
            // With isRTUConn true, ProxyConnect, ProxiedConnect, Connection and any other key of
            // the section all come back unfiltered, and blank-named entries stay in as well.
            if (isRTUConn)
                return;

            //20120606 與RTU一樣 有時也會有Connect 但是name為空字串 所以也要刪除
            allConnectionKey.RemoveAll(StartsWithConnection);
            // Keys are collected first and removed afterwards because removing from
            // allConnectionKey while DeleteKey enumerates it would throw.
            System.Collections.Generic.List<string> deleteList = DeleteKey(edsName, allConnectionKey);
            // Remove deletes one occurrence per call. DeleteKey adds a key once for each time it
            // appears in the list, so a blank-named key listed twice is removed twice.
            foreach (string s in deleteList)
            {
                allConnectionKey.Remove(s);
            }
        }

        /// <summary>
        /// 刪除名稱為空的key
        /// </summary>
        /// <param name="edsName"></param>
        /// <param name="allConnectionKey"></param>
        /// <returns></returns>
        private System.Collections.Generic.List<string> DeleteKey(string edsName, System.Collections.Generic.List<string> allConnectionKey)
        {
            // Asks GetConnectionName for every key. An empty or whitespace name marks the key for
            // removal, and that includes the empty string GetConnectionName returns when the entry
            // cannot be read at all.
            System.Collections.Generic.List<string> deleteList = new System.Collections.Generic.List<string>();
            string name;
            foreach (string key in allConnectionKey)
            {
                name = GetConnectionName(edsName, key);
                if (string.IsNullOrWhiteSpace(name))
                {
                    deleteList.Add(key);
                    continue;
                }
            }
            return deleteList;
        }

        /// <summary>
        /// 以Connection開頭的是RTU的Connection
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool StartsWithRTUConnection(string s)
        {
            // The test is case-sensitive and uses the current culture's comparison, so
            // "Connection1" gives true while "connection1" and "ProxyConnect1" give false.
            return s.StartsWith("Connection");
        }
        /// <summary>
        /// 與上述相反
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool StartsWithConnection(string s)
        {
            // Despite the name, this returns true for any key that does not contain "Connection",
            // and RemoveAll deletes exactly those keys.
            return !s.Contains("Connection");
        }
        /// <summary>
        /// Because the name is counted from the end of the field list, the result does not depend
        /// on how many fields come before it in the entry.
        /// </summary>
        public string GetConnectionName(string edsName, string connectionKey)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int count = connectionFormat.Count;
                // The connection name is taken as the third field from the end. A list with fewer
                // than three fields throws, and the catch turns that into an empty name.
                return connectionFormat[count - 3];
            }
            catch (System.Exception e)
            {
                // Any failure, including a missing key or a short field list, is reported as an
                // empty name. DeleteKey and PropertiesInfoToXml both treat that as a connection to
                // skip.
                return "";
            }
        }
        /// <summary>
        /// Field 1 of the entry is a hex flag word. Its first two characters are dropped as a
        /// prefix, and bits 8 to 10 are returned. For example, "0x00000700" becomes "00000700",
        /// whose bits 8 to 10 give 7.
        /// </summary>
        public ushort GetO2T_RunIdle(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            // Field 1 must start with a two-character prefix such as "0x", because Substring(2,
            // ...) below drops the first two characters whatever they are. There is no try here,
            // so a short field list or bad hex throws to the caller.
            string o2t_runIdle = connectionFormat[1];
            //change "0102 0203" to "0203"
            return (ushort)hex2binary(o2t_runIdle.Substring(2, o2t_runIdle.Length - 2), 8, 10);
        }
        /// <summary>
        /// Extracts the same bits 8 to 10 as the single-file overload. For a ProxiedConnect key,
        /// however, the flag word comes from the owner file's ProxyConnect entry rather than from
        /// the module file.
        /// </summary>
        public ushort GetO2T_RunIdle(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            // A "ProxiedConnect" key is rewritten as "ProxyConnect" plus the remaining text and
            // looked up in ownerEDSPath instead. For example, "ProxiedConnect3" becomes
            // "ProxyConnect3". The same mapping appears in every overload that takes ownerEDSPath.
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                // For a proxied key only ownerEDSPath is read, and edsName plays no part in this
                // lookup.
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            // The run/idle bits live in field 1, the same flag word that GetO2T_Priority and
            // GetSupportMulticast read from.
            string o2t_runIdle = connectionFormat[1];
            //change "0102 0203" to "0203"
            return (ushort)hex2binary(o2t_runIdle.Substring(2, o2t_runIdle.Length - 2), 8, 10);
        }

        /// <summary>
        /// Takes bits 12 to 14 of the field-1 flag word. A word of 0x00003000 sets bits 12 and 13,
        /// so the result is 3.
        /// </summary>
        public ushort GetT2O_RunIdle(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string t2o_runIdle = connectionFormat[1];
            //change "0102 0203" to "0102"
            return (ushort)hex2binary(t2o_runIdle.Substring(2, t2o_runIdle.Length - 2), 12, 14);
        }
        /// <summary>
        /// Single-file form with no key rewriting. The result is in 0 to 7 because only three bits
        /// are taken.
        /// </summary>
        public ushort GetT2O_RunIdle(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string t2o_runIdle = connectionFormat[1];
            //change "0102 0203" to "0102"
            return (ushort)hex2binary(t2o_runIdle.Substring(2, t2o_runIdle.Length - 2), 12, 14);
        }

        //從Connection Key於Connection Manager中取得tag類型連線的Inst
        public bool GetO2TInst(string edsName, string connectionKey, ref ushort o2tInst)
        {
            // Every failure, from a short field list to a token that is not hex, ends up in the
            // catch and returns false. o2tInst then keeps whatever value the caller passed in.
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int count = connectionFormat.Count;
                // The last field holds either the symbol text or the connection path.
                string symbol = connectionFormat[count - 1];

                //20130617 Fix bug:數值解析錯誤
                if (symbol.Contains("SYMBOL_ANSI"))
                {
                    // A path carrying SYMBOL_ANSI has no instance token to read, so 0 is stored
                    // and the call still reports success.
                    o2tInst = 0;
                }
                else
                {
                    // The split is on single spaces, so a doubled space produces an empty token
                    // and shifts every position counted below.
                    string[] strs = symbol.Split(' ');
                    // In this overload the instance is taken from the sixth space-separated token
                    // of the path. The owner-path overload reads the eighth token instead.
                    string o2tInst_str = strs[5];
                    if (o2tInst_str.Contains("Param"))
                    {
                        // A "[ParamN]" token means the instance comes from that parameter's
                        // default value in this file's Params section.
                        o2tInst_str = o2tInst_str.TrimStart('[');
                        o2tInst_str = o2tInst_str.TrimEnd(']');
                        string minVal = "0"; string maxVal = "0"; int defaultVal = 0; string paramName = "";
                        GetParamValue(edsName, o2tInst_str, ref minVal, ref maxVal, ref defaultVal, ref paramName);
                        // Convert.ToUInt16 throws for a default outside 0 to 65535, such as -1,
                        // and the catch turns that into false.
                        o2tInst = Convert.ToUInt16(defaultVal);
                    }
                    else
                    {
                        // A literal instance token is parsed as hexadecimal.
                        o2tInst = Convert.ToUInt16(o2tInst_str, 16);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Uses the same SYMBOL_ANSI and Param handling as the single-file overload. The
        /// differences are the ProxiedConnect redirection and the position of the instance token in
        /// the path.
        /// </summary>
        public bool GetO2TInst(string edsName, string connectionKey, ref ushort o2tInst, string ownerEDSPath)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    // The proxied key is looked up only in the owner file. For example, a module
                    // key "ProxiedConnect2" is read as "ProxyConnect2" from ownerEDSPath.
                    edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
                }
                else
                    edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

                int count = connectionFormat.Count;
                string symbol = connectionFormat[count - 1];

                //20130617 Fix bug:數值解析錯誤
                if (symbol.Contains("SYMBOL_ANSI"))
                {
                    o2tInst = 0;
                }
                else
                {
                    string[] strs = symbol.Split(' ');
                    // Proxied lookups take the O->T instance from the eighth token of the path
                    // rather than the sixth.
                    string o2tInst_str = strs[7];
                    if (o2tInst_str.Contains("Param"))
                    {
                        o2tInst_str = o2tInst_str.TrimStart('[');
                        o2tInst_str = o2tInst_str.TrimEnd(']');
                        string minVal = "0"; string maxVal = "0"; int defaultVal = 0; string paramName = "";
                        // The parameter is read from edsName even when the connection entry itself
                        // came from ownerEDSPath.
                        GetParamValue(edsName, o2tInst_str, ref minVal, ref maxVal, ref defaultVal, ref paramName);
                        o2tInst = Convert.ToUInt16(defaultVal);
                    }
                    else
                    {
                        // A literal token in this path is parsed as hex, just as in the
                        // single-file overload. For example, "64" gives 100.
                        o2tInst = Convert.ToUInt16(o2tInst_str, 16);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        //從Connection Key於Connection Manager中取得tag類型連線的Inst
        public bool GetT2OInst(string edsName, string connectionKey, ref ushort t2oInst)
        {
            // Works like GetO2TInst for the other direction. A token of "[Param3]" is trimmed to
            // "Param3" and replaced by that parameter's default, and any exception makes the
            // result false.
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int count = connectionFormat.Count;
                string symbol = connectionFormat[count - 1];

                //20130617 Fix bug:數值解析錯誤
                if (symbol.Contains("SYMBOL_ANSI"))
                {
                    t2oInst = 0;
                }
                else
                {
                    // Splitting on single spaces means the token count depends on exact spacing in
                    // the path text. The same holds for the O->T reader above.
                    string[] strs = symbol.Split(' ');
                    // The T->O instance is taken from the eighth path token here, and from the
                    // tenth token in the owner-path overload.
                    string t2oInst_str = strs[7];
                    if (t2oInst_str.Contains("Param"))
                    {
                        t2oInst_str = t2oInst_str.TrimEnd(']');
                        t2oInst_str = t2oInst_str.TrimStart('[');
                        string minVal = "0"; string maxVal = "0"; int defaultVal = 0; string paramName = "";
                        GetParamValue(edsName, t2oInst_str, ref minVal, ref maxVal, ref defaultVal, ref paramName);
                        t2oInst = Convert.ToUInt16(defaultVal);
                    }
                    else
                    {
                        // For example, "65" gives 101. A Param default outside the 16-bit range
                        // throws in the branch above and comes back as false.
                        t2oInst = Convert.ToUInt16(t2oInst_str, 16);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        public bool GetT2OInst(string edsName, string connectionKey, ref ushort t2oInst, string ownerEDSPath)
        {
            // Every failure, including a path with fewer than ten tokens, returns false through
            // the catch and leaves t2oInst as the caller set it.
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
                }
                else
                    edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);


                int count = connectionFormat.Count;
                string symbol = connectionFormat[count - 1];
                //20130617 Fix bug:數值解析錯誤
                if (symbol.Contains("SYMBOL_ANSI"))
                {
                    t2oInst = 0;
                }
                else
                {
                    string[] strs = symbol.Split(' ');
                    // Index 9 is read only after the SYMBOL_ANSI test. A tag-style path therefore
                    // never reaches this index, whatever its length.
                    string t2oInst_str = strs[9];
                    if (t2oInst_str.Contains("Param"))
                    {
                        t2oInst_str = t2oInst_str.TrimEnd(']');
                        t2oInst_str = t2oInst_str.TrimStart('[');
                        string minVal = "0"; string maxVal = "0"; int defaultVal = 0; string paramName = "";
                        GetParamValue(edsName, t2oInst_str, ref minVal, ref maxVal, ref defaultVal, ref paramName);
                        t2oInst = Convert.ToUInt16(defaultVal);
                    }
                    else
                    {
                        t2oInst = Convert.ToUInt16(t2oInst_str, 16);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Bits 24 to 27 of the field-1 flag word hold a single set bit. The values 1, 2, 4 and 8
        /// map to 0, 4, 8 and 12. For example, 0x04000000 gives 4, so correspondVal becomes 8.
        /// </summary>
        public bool GetO2T_Priority(string edsName, string connectionKey, ref ushort correspondVal)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string o2t_runIdle = connectionFormat[1];
            //change "0102 0203" to "0102xxxx"
            UInt32 o2t_priority = hex2binary(o2t_runIdle.Substring(2, o2t_runIdle.Length - 2), 24, 27);
            // Only a single set bit is accepted. Zero, or mixed bits such as 3, fall to default
            // and return false, and correspondVal keeps its old value.
            switch (o2t_priority)
            {
                case 1:
                    correspondVal = 0;
                    break;
                case 2:
                    correspondVal = 4;
                    break;
                case 4:
                    correspondVal = 8;
                    break;
                case 8:
                    correspondVal = 12;
                    break;
                default:
                    // There is no try in the priority readers, so a short field list or bad hex
                    // throws before this switch is reached.
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Uses the same mapping as the single-file overload. The flag word comes from the owner's
        /// ProxyConnect entry when the key is a ProxiedConnect key.
        /// </summary>
        public bool GetO2T_Priority(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string o2t_runIdle = connectionFormat[1];
            //change "0102 0203" to "0102xxxx"
            UInt32 o2t_priority = hex2binary(o2t_runIdle.Substring(2, o2t_runIdle.Length - 2), 24, 27);
            switch (o2t_priority)
            {
                case 1:
                    correspondVal = 0;
                    break;
                case 2:
                    correspondVal = 4;
                    break;
                case 4:
                    correspondVal = 8;
                    break;
                case 8:
                    correspondVal = 12;
                    break;
                default:
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Takes the top nibble, bits 28 to 31, of the field-1 flag word. For example, 0x20000000
        /// gives 2, so correspondVal becomes 4.
        /// </summary>
        public bool GetT2O_Priority(string edsName, string connectionKey, ref ushort correspondVal)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string t2o_runIdle = connectionFormat[1];
            //change "0102 0203" to "xxxx 0203"
            UInt32 t2o_priority = hex2binary(t2o_runIdle.Substring(2, t2o_runIdle.Length - 2), 28, 31);
            // Uses the same 1, 2, 4, 8 to 0, 4, 8, 12 table as the O->T priority, so both
            // directions share one set of output codes.
            switch (t2o_priority)
            {
                case 1:
                    correspondVal = 0;
                    break;
                case 2:
                    correspondVal = 4;
                    break;
                case 4:
                    correspondVal = 8;
                    break;
                case 8:
                    correspondVal = 12;
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Owner-path form of the T-&gt;O priority. The key rewrite and the bit range are the same
        /// as above.
        /// </summary>
        public bool GetT2O_Priority(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string t2o_runIdle = connectionFormat[1];
            //change "0102 0203" to "xxxx 0203"
            UInt32 t2o_priority = hex2binary(t2o_runIdle.Substring(2, t2o_runIdle.Length - 2), 28, 31);
            switch (t2o_priority)
            {
                case 1:
                    correspondVal = 0;
                    break;
                case 2:
                    correspondVal = 4;
                    break;
                case 4:
                    correspondVal = 8;
                    break;
                case 8:
                    correspondVal = 12;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads bits 24 to 27 of field 0, a different flag word from the priority readers. The
        /// values 1, 2, 4 and 8 map to 2, 1, 0 and 128. For example, 0x04000000 gives 4, so
        /// correspondVal becomes 0.
        /// </summary>
        public bool GetOwner(string edsName, string connectionKey, ref ushort correspondVal)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int count = connectionFormat.Count;
                string o2t_runIdle = connectionFormat[0];
                //change "0102 0203" to "xxxx xxxx xxxx 01xx"
                UInt32 ownerShip = hex2binary(o2t_runIdle.Substring(2, o2t_runIdle.Length - 2), 24, 27);
                // Any value other than a single bit returns false, and so does any exception,
                // because this overload is wrapped in a try.
                switch (ownerShip)
                {
                    case 1:
                        correspondVal = 2;
                        break;
                    case 2:
                        correspondVal = 1;
                        break;
                    case 4:
                        correspondVal = 0;
                        break;
                    case 8:
                        correspondVal = 128;
                        break;
                    default:
                        return false;

                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Unlike the single-file overload, this one has no try/catch, so a bad field throws to the
        /// caller.
        /// </summary>
        public bool GetOwner(string edsName, string connectionKey, ref ushort correspondVal, string ownerEDSPath)
        {
            // Uses the same field-0 mapping as the single-file GetOwner, applied to the owner's
            // entry when the key is proxied.
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string o2t_runIdle = connectionFormat[0];
            //change "0102 0203" to "xxxx xxxx xxxx 01xx"
            UInt32 ownerShip = hex2binary(o2t_runIdle.Substring(2, o2t_runIdle.Length - 2), 24, 27);
            switch (ownerShip)
            {
                case 1:
                    correspondVal = 2;
                    break;
                case 2:
                    correspondVal = 1;
                    break;
                case 4:
                    correspondVal = 0;
                    break;
                case 8:
                    correspondVal = 128;
                    break;
                default:
                    return false;

            }
            return true;
        }
        //傳入之String為0(4Byte) "0100 0200"
        //表示取0100 0200中的 fromBit到toBit
        public uint hex2binary(string hexvalue, short fromBit, short toBit)
        {

            // hexvalue must be plain hex text that fits in 32 bits, or the conversion throws.
            // Convert.ToUInt32 with base 16 also accepts an optional "0x" prefix. For example,
            // "0000F000" with bits 12 to 15 gives "1111", which is 15.
            string tmpstr = "";
            //將傳入值轉換為16進位(FFFFFF -> hex)
            tmpstr = System.Convert.ToString(System.Convert.ToUInt32(hexvalue, 16), 2);

            //將此數左補00滿32位元,便成2進位(binary):       
            string strTmp32 = tmpstr.PadLeft(32, '0');
            // Bit 0 is the least significant bit of the padded 32-character string, so bit b sits
            // at index 31 - b. For fromBit 8 and toBit 10 the substring starts at index 21 and is
            // 3 characters long.
            string fromtoStr = strTmp32.Substring(31 - toBit, (toBit - fromBit + 1));
            // The chosen bits are read back as an unsigned number, so the result is always below 2
            // to the power of their count. For example, bits 24 to 27 give a value in 0 to 15. A
            // fromBit above toBit makes the length negative, and Substring throws.
            uint value = System.Convert.ToUInt32(fromtoStr, 2);

            return value;
        }

        /// <summary>
        /// A key matches only when both its O-&gt;T and T-&gt;O instances match. If any key's
        /// instance cannot be parsed, or if two keys match, the method returns false.
        /// </summary>
        public bool GetConnectionKeyFromInst(string edsName, ushort o2tInst, ushort t2oInst, ref string connectionKey)
        {
            // Walks the filtered key list, with keys that lack "Connection" and blank-named keys
            // removed, and compares both instances of each key against the requested pair.
            System.Collections.Generic.List<string> connectionKeyList = new System.Collections.Generic.List<string>();
            bool isRTUConn = false;
            GetAllConnectionKey(edsName, ref connectionKeyList, isRTUConn);
            // connectionKey is reset so that an empty string means no match yet. The caller's
            // previous value never survives this call.
            connectionKey = "";
            ushort eds_o2t_inst, eds_t2o_inst;
            eds_o2t_inst = 0;
            eds_t2o_inst = 0;
            foreach (string key in connectionKeyList)
            {
                eds_o2t_inst = 0;
                eds_t2o_inst = 0;
                // A single key whose instance cannot be read stops the whole search with false,
                // even if a later key would have matched.
                if (!GetO2TInst(edsName, key, ref eds_o2t_inst))
                    return false;
                if (!GetT2OInst(edsName, key, ref eds_t2o_inst))
                    return false;

                // The first match is kept. A second match is reported as ambiguous.
                if (connectionKey == "" && eds_o2t_inst == o2tInst && eds_t2o_inst == t2oInst)
                {
                    connectionKey = key;
                }
                else if (connectionKey != "" && eds_o2t_inst == o2tInst && eds_t2o_inst == t2oInst)
                {
                    // The second match shows a message box and gives up. connectionKey still holds
                    // the first match, but the result is false.
                    DevExpress.XtraEditors.XtraMessageBox.Show("BUG 有兩個以上O2TInst, t2oInst皆相同!");
                    return false;
                }
            }

            if (connectionKey != "")
                return true;
            // When no key matches, connectionKey stays "" and the user is shown a message before
            // false is returned.
            DevExpress.XtraEditors.XtraMessageBox.Show("GetConnectionKeyFromInst connectionKey = null!");
            return false;
        }
        /// <summary>
        /// Proxy and proxied entries can carry identical instances, so in this overload a second
        /// match is accepted and the first key found is kept.
        /// </summary>
        public bool GetConnectionKeyFromInst(string edsName, ushort o2tInst, ushort t2oInst, ref string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionKeyList = new System.Collections.Generic.List<string>();
            // With isRTUConn true, every key of the section is tried, including ProxyConnect and
            // ProxiedConnect keys, so one unreadable entry among them aborts the search.
            bool isRTUConn = true;
            GetAllConnectionKey(edsName, ref connectionKeyList, isRTUConn);
            connectionKey = "";
            ushort eds_o2t_inst, eds_t2o_inst;
            eds_o2t_inst = 0;
            eds_t2o_inst = 0;
            foreach (string key in connectionKeyList)
            {
                eds_o2t_inst = 0;
                eds_t2o_inst = 0;
                // The owner-path readers are used here, so a ProxiedConnect key is compared using
                // the instance tokens of the owner's ProxyConnect entry.
                if (!GetO2TInst(edsName, key, ref eds_o2t_inst, ownerEDSPath))
                    return false;
                if (!GetT2OInst(edsName, key, ref eds_t2o_inst, ownerEDSPath))
                    return false;

                if (connectionKey == "" && eds_o2t_inst == o2tInst && eds_t2o_inst == t2oInst)
                {
                    connectionKey = key;
                }
                else if (connectionKey != "" && eds_o2t_inst == o2tInst && eds_t2o_inst == t2oInst)
                {
                    //進入此分支為 Proxy 與 Proxied 之 inst 相同 才會有可能2進來
                    //回傳一個success哪個端無所滴
                    return true;
                }
            }

            if (connectionKey != "")
                return true;
            DevExpress.XtraEditors.XtraMessageBox.Show("GetConnectionKeyFromInst connectionKey = null!");
            return false;
        }
        /// <summary>
        /// Reads VendCode from the Device section. It returns false only when the key is empty or
        /// missing, and vendor keeps its value in that case. For example, "0x1F" and "31" both give
        /// 31.
        /// </summary>
        public bool GetVendor(string edsName, ref ushort vendor)
        {
            string vendorCodeStr;
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadString(edsName, "Device", "VendCode", "", out vendorCodeStr);
            // An empty result means the key is absent or blank. No other text is treated as
            // missing, so malformed text reaches the conversion and throws.
            if (vendorCodeStr == "")
                return false;
            // The value is parsed as hexadecimal only when it contains "0x" (in either case).
            // Otherwise it is parsed as decimal, which throws on non-digits.
            if (vendorCodeStr.ToUpper().Contains("0X"))
                vendor = Convert.ToUInt16(vendorCodeStr, 16);
            else
                vendor = Convert.ToUInt16(vendorCodeStr, 10);
            return true;
        }
        /// <summary>
        /// Reads ProdType with the same rule as GetVendor. Text containing "0x" anywhere is hex,
        /// everything else is decimal, and a value above 65535 throws OverflowException.
        /// </summary>
        public bool GetDevType(string edsName, ref ushort devType)
        {
            string deviceTypeStr;
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadString(edsName, "Device", "ProdType", "", out deviceTypeStr);
            if (deviceTypeStr == "")
                return false;
            if (deviceTypeStr.ToUpper().Contains("0X"))
                devType = Convert.ToUInt16(deviceTypeStr, 16);
            else
                devType = Convert.ToUInt16(deviceTypeStr, 10);
            return true;
        }
        /// <summary>
        /// This method is static, unlike its neighbours, so it needs no instance. For example,
        /// "0x10" gives 16 and "16" also gives 16, and max is left untouched when both keys are
        /// empty.
        /// </summary>
        public static bool GetMaxConnCount(string edsName, ref ushort max)
        {
            string str = "";
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            // MaxCIPConnections is preferred, and MaxIOConnections is used only when the first key
            // is empty or missing.
            edsParser.ReadString(edsName, "Capacity", "MaxCIPConnections", "", out str);
            if (str == "")
            {
                // The fallback key is read only when MaxCIPConnections came back empty. A
                // non-empty but invalid MaxCIPConnections throws rather than falling back.
                edsParser.ReadString(edsName, "Capacity", "MaxIOConnections", "", out str);
                if (str == "")
                    return false;
                else
                {
                    // Only a leading "0x" prefix, in either case, marks the value as hexadecimal.
                    if (str.ToUpper().StartsWith("0X"))
                        max = Convert.ToUInt16(str, 16);
                    else
                        max = Convert.ToUInt16(str, 10);
                    return true;
                }
            }
            else
            {
                if (str.ToUpper().StartsWith("0X"))
                    max = Convert.ToUInt16(str, 16);
                else
                    max = Convert.ToUInt16(str, 10);
                return true;
            }
        }
        /// <summary>
        /// Reads ProdCode from the Device section. For example, "0x00FF" gives 255 through the hex
        /// path, while "0x" alone, being only two characters, and "0xZZ" both go to decimal parsing
        /// and throw FormatException.
        /// </summary>
        public bool GetCode(string edsName, ref ushort code)
        {
            string productCode = "";
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadString(edsName, "Device", "ProdCode", "", out productCode);
            if (productCode == "")
                return false;

            // num holds the parsed hex value only when TryParse succeeds. Otherwise code is filled
            // by the decimal branch, or that branch throws.
            ushort num = 0;
            // Only a leading "0x" with a valid 16-bit hex body counts as hex. Anything else goes
            // through decimal parsing, which throws on bad text.
            bool isHex = productCode.Length > 2 &&
                productCode.Substring(0, 2).ToLowerInvariant() == "0x" &&
                UInt16.TryParse(productCode.Substring(2),
                System.Globalization.NumberStyles.HexNumber,
                System.Globalization.CultureInfo.InvariantCulture,
                out num);
            if (isHex)
                code = num;
            else
                code = Convert.ToUInt16(productCode, 10);
            return true;
        }
        /// <summary>
        /// MinRev is always read as decimal, so "5" gives 5, while "0x05" throws FormatException
        /// because nothing here catches it.
        /// </summary>
        public bool GetMinor(string edsName, ref ushort minor)
        {
            string minorStr = "";
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadString(edsName, "Device", "MinRev", "", out minorStr);
            if (minorStr == "")
                return false;
            minor = Convert.ToUInt16(minorStr, 10);
            return true;
        }
        /// <summary>
        /// elecKey chooses the top bit of the major revision. A value of 1 sets 0x80, a value of 2
        /// leaves it clear, and 0 is treated as 2. Any other key returns false after MajRev has
        /// already been read.
        /// </summary>
        public bool GetMajor(string edsName, ref ushort major, ushort elecKey)
        {
            string majorStr = "";

            //如果沒有特別賦值 就預設為2
            if (elecKey == 0)
                elecKey = 2;

            ushort elecNum;
            ushort majorNum = 0;
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadString(edsName, "Device", "MajRev", "", out majorStr);
            if (majorStr == "")
                return false;
            // MajRev is decimal only. It is parsed before elecKey is checked, so bad text throws
            // even when elecKey would have caused a false return.
            majorNum = Convert.ToUInt16(majorStr, 10);
            if (elecKey == 1)
            {
                elecNum = 0x80;
            }
            else if (elecKey == 2)
            {
                elecNum = 0x00;
            }
            else
            {
                // A key above 2 fails even though MajRev parsed cleanly, and major keeps its old
                // value.
                return false;
            }
            // For example, with MajRev 3 and elecKey 1, the result is 0x80 | 3 = 0x83.
            major = (ushort)(elecNum | majorNum);
            return true;
        }
        /// <summary>
        /// Returns the plain MajRev value with no flag bit. For example, "3" gives 3, whereas the
        /// elecKey overload with key 1 gives 0x83.
        /// </summary>
        public bool GetMajor(string edsName, ref ushort major)
        {
            string majorStr = "";

            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadString(edsName, "Device", "MajRev", "", out majorStr);

            if (majorStr == "")
                return false;
            major = Convert.ToUInt16(majorStr, 10);
            return true;
        }
        /// <summary>
        /// Takes bits 21 and 22 of the field-1 flag word, so the result is 0 to 3. For example,
        /// 0x00600000 sets both bits and gives 3, which PropertiesInfoToXml offers as both
        /// POINT_TO_POINT and MULTICAST.
        /// </summary>
        public uint GetSupportMulticast(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string connectionCharacters = connectionFormat[1];
            //xxxx xxxx xxxx xxxx xxxx x[10] xxx xxxxxxxx
            return hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 21, 22);
        }
        /// <summary>
        /// Same bits 21 and 22 as above, taken from the owner's ProxyConnect entry when the key is
        /// proxied.
        /// </summary>
        public uint GetSupportMulticast(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string connectionCharacters = connectionFormat[1];
            //xxxx xxxx xxxx xxxx xxxx x[10] xxx xxxxxxxx
            return hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 21, 22);
        }
        /// <summary>
        /// Tests bit 24 of field 0 alone. For example, "0x01000000" gives true and "0x02000000"
        /// gives false.
        /// </summary>
        public bool GetConnIsListenOnly(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string connectionCharacters = connectionFormat[0];
            //xxxx xxxx [10]xxxx xxxx xxxx xxxx xxx xxxxxxxx
            uint connIsListenOnly = hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 24, 24);
            if (connIsListenOnly == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Reads field 0 only from edsName. Proxied modules need the owner-path overload below,
        /// which PropertiesInfoToXml uses for modules.
        /// </summary>
        public uint GetSupportTriggerMode(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string connectionCharacters = connectionFormat[0];
            // The result is a 3-bit mask from bits 16 to 18. The XML export reads bit 0 as cyclic,
            // bit 1 as change of state, and bit 2 as application trigger.
            return hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 16, 18);
        }

        /// <summary>
        /// Owner-path form. The 3-bit mask comes from the owner's ProxyConnect entry for proxied
        /// keys.
        /// </summary>
        public uint GetSupportTriggerMode(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string connectionCharacters = connectionFormat[0];
            return hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 16, 18);
        }

        //user的整數值下 計算出能寫入正確位置 的值
        public ushort GetTriggerModeValue(string edsName, string connectionKey, ushort userTrigger)
        {
            // Builds one 16-bit value from userTrigger and two parts of the field-0 flag word. The
            // parts are added rather than ORed, so a userTrigger of 8 or more reaches bit 7, and
            // with bit 31 also set it carries into bit 8, since 0x80 + 0x80 = 0x100.
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string connectionCharacters = connectionFormat[0];
            // Bit 31 is read as a 0 or 1, so the term below adds either nothing or exactly 0x80.
            uint m_scheduleMap = hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 31, 31);
            uint m_transitionToClass0 = hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 0, 3);
            ushort triggerValue;
            // The low nibble of the field stays in bits 0 to 3, userTrigger is placed starting at
            // bit 4, and bit 31 of the field lands at bit 7. For example, with low nibble 1,
            // userTrigger 2 and bit 31 set, the result is 1 + 0x20 + 0x80 = 0xA1.
            triggerValue = (ushort)(m_transitionToClass0 + userTrigger * 0x10 + m_scheduleMap * 0x80);
            return triggerValue;
        }
        /// <summary>
        /// Uses the same packing as the single-file overload, reading field 0 from the owner file
        /// for a proxied key.
        /// </summary>
        public ushort GetTriggerModeValue(string edsName, string connectionKey, ushort userTrigger, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string connectionCharacters = connectionFormat[0];
            uint m_scheduleMap = hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 31, 31);
            uint m_transitionToClass0 = hex2binary(connectionCharacters.Substring(2, connectionCharacters.Length - 2), 0, 3);
            ushort triggerValue;
            triggerValue = (ushort)(m_transitionToClass0 + userTrigger * 0x10 + m_scheduleMap * 0x80);
            return triggerValue;
        }

        /// <summary>
        /// There is no try, so a path without "24", a missing entry or a bad token throws to the
        /// caller. For example, the path tokens "20 04 24 66" give the token "66", which is parsed
        /// as hex to 102.
        /// </summary>
        public ushort GetConfigInst(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string strSymbol = connectionFormat[count - 1];
            string[] strs = strSymbol.Split(' ');
            int i = 0;
            // The token must equal "24" exactly, so "0x24" or "24," would not stop the search.
            for (i = 0; i < strs.Length; i++)
            {
                // The configuration instance is the token that follows "24" in the path. If "24"
                // is absent, i ends at strs.Length and the lookup on the next line throws.
                if (strs[i] == "24")
                    break;
            }
            string instStr = strs[i + 1];
            ushort inst;
            if (instStr.Contains("Param"))
            {
                instStr = instStr.TrimEnd(']');
                instStr = instStr.TrimStart('[');
                string minVal = "0", maxVal = "0", paramName = "";
                int defaultVal = 0;
                GetParamValue(edsName, instStr, ref minVal, ref maxVal, ref defaultVal, ref paramName);
                inst = Convert.ToUInt16(defaultVal);
            }
            else
            {
                // A literal token is always read as hex, so "10" gives 16, not 10.
                inst = Convert.ToUInt16(instStr, 16);
            }
            return inst;
        }
        /// <summary>
        /// Single-file form. A "[ParamN]" token is resolved through GetParamValue in the same file.
        /// </summary>
        public ushort GetConfigInst(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string strSymbol = connectionFormat[count - 1];
            string[] strs = strSymbol.Split(' ');
            int i = 0;
            for (i = 0; i < strs.Length; i++)
            {
                if (strs[i] == "24")
                    break;
            }
            string instStr = strs[i + 1];
            ushort inst;
            if (instStr.Contains("Param"))
            {
                instStr = instStr.TrimEnd(']');
                instStr = instStr.TrimStart('[');
                string minVal = "0", maxVal = "0", paramName = "";
                int defaultVal = 0;
                GetParamValue(edsName, instStr, ref minVal, ref maxVal, ref defaultVal, ref paramName);
                inst = Convert.ToUInt16(defaultVal);
            }
            else
            {
                inst = Convert.ToUInt16(instStr, 16);
            }
            return inst;
        }

        /// <summary>
        /// Returns a byte count in both cases, because the size field is taken as given and the
        /// member bit sizes are divided by 8. The ushort cast wraps large values, so a field of
        /// "70000" gives 4464.
        /// </summary>
        public ushort GetAssemValue(string edsName, string assemKey)
        {
            System.Collections.Generic.List<string> assemblyKeyList = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Assembly", assemKey, ref assemblyKeyList);
            int count = assemblyKeyList.Count;
            ushort assemValue = 0;
            // The third field is the total assembly size. It is used as-is when present; otherwise
            // the sizes of the members are summed.
            string strTotalSize = assemblyKeyList[2];
            //Assem第三項 Size中 可能會填寫可調之數值 在大小為Params時 
            //但若為 "" 則 需要去計算每個成員的Size 
            if (strTotalSize != "")
            {
                assemValue = (ushort)Convert.ToUInt32(strTotalSize, 10);
            }
            else
            {
                // Members start at field 6 as pairs of size and reference, after six header
                // fields. Their sizes are in bits and are divided by 8 to get bytes, so 3 members
                // of 16 bits give 48 / 8 = 6.
                int assemByteSize = (count - 6) / 2;
                uint size = 0;
                // Every member size must be decimal text. An empty or hex size throws, and nothing
                // here catches it.
                for (int i = 0; i < assemByteSize; i++)
                {
                    size = size + Convert.ToUInt32(assemblyKeyList[6 + i * 2], 10);
                }
                // Integer division drops leftover bits. For example, 12 bits in total give 1 byte,
                // not 2.
                assemValue = (ushort)(size / 8);
            }
            return assemValue;
        }
        /// <summary>
        /// Unlike the two-argument overload, the assembly entry is read from ownerEDSPath, while
        /// ModuleMemberList members are sized from edsName.
        /// </summary>
        public ushort GetAssemValue(string edsName, string assemKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> assemblyKeyList = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            // edsName is not read for the top-level assembly here. It is used only when a member
            // leads into the module file.
            edsParser.ReadStringList(ownerEDSPath, "Assembly", assemKey, ref assemblyKeyList);
            int count = assemblyKeyList.Count;
            ushort assemValue = 0;
            string strTotalSize = assemblyKeyList[2];
            //Assem第三項 Size中 可能會填寫可調之數值 在大小為Params時 
            //但若為 "" 則 需要去計算每個成員的Size 

            if (strTotalSize != "")
            {
                assemValue = (ushort)Convert.ToUInt32(strTotalSize, 10);
            }
            else
            {
                // Uses the same pair count as the single-file overload. A list of 10 fields gives
                // 2 members, at fields 6 to 7 and 8 to 9.
                int assemBitSize = (count - 6) / 2;
                uint bitsize = 0;

                for (int i = 0; i < assemBitSize; i++)
                {
                    // A "Proxy" member is followed through successive Proxy references in
                    // ownerEDSPath until field 6 of an entry no longer names a Proxy. Such a chain
                    // never terminates if it loops back on itself.
                    if (assemblyKeyList[7 + i * 2].Contains("Proxy"))
                    {
                        string proxyKey = assemblyKeyList[7 + i * 2];
                        string proxyStrAssem = "";
                        System.Collections.Generic.List<string> connectionFormat;

                        while (true)
                        {
                            connectionFormat = new System.Collections.Generic.List<string>();
                            edsParser.ReadStringList(ownerEDSPath, "Assembly", proxyKey, ref connectionFormat);
                            // Each step reads field 6 of the next owner entry. A missing entry or
                            // one with fewer than seven fields throws.
                            if (!connectionFormat[6].Contains("Proxy"))
                                break;
                            proxyKey = connectionFormat[6];
                        }
                        proxyStrAssem = connectionFormat[6];

                        // Only a chain that ends in a module member list is sized from the module
                        // file. In that case proxyKey is the last Proxy key of the chain, not the
                        // member's first key.
                        if (proxyStrAssem.Contains("ModuleMemberList"))
                        {
                            // FindProxtAssem returns bytes, so the result is converted to bits
                            // to match the other member sizes.
                            bitsize = bitsize + FindProxtAssem(edsName, proxyKey, 7 + i * 2) * 8;
                        }
                        else
                        {
                            // Any other end of the chain falls back to the owner member's own size
                            // field, taken in bits like the non-proxy members.
                            bitsize = bitsize + Convert.ToUInt32(assemblyKeyList[6 + i * 2], 10);
                        }
                    }
                    else if (assemblyKeyList[7 + i * 2].Contains("ModuleMemberList"))
                    {
                        // A member that names a module member list directly is sized from edsName.
                        // FindProxtAssem leaves the key unchanged here, because it contains no
                        // "Proxy".
                        bitsize = bitsize + FindProxtAssem(edsName, assemblyKeyList[7 + i * 2], 7 + i * 2) * 8;
                    }
                    else
                    {
                        bitsize = bitsize + Convert.ToUInt32(assemblyKeyList[6 + i * 2], 10);
                    }
                }
                // Bits are added up across all members before the single division by 8. For
                // example, members of 4 and 4 bits give 1 byte rather than 0.
                assemValue = (ushort)(bitsize / 8);
            }
            return assemValue;
        }

        /// <summary>
        /// Sizes an assembly of the module file in bytes. Field 2 is used as-is when it is present,
        /// and otherwise the member bit sizes are summed and divided by 8.
        /// </summary>
        private uint FindProxtAssem(string edsName, string proxyAssem, int posotion)
        {
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            System.Collections.Generic.List<string> assemblyKeyList = new System.Collections.Generic.List<string>();
            if (proxyAssem.Contains("Proxy"))
            {
                // "Proxy" is replaced by "Proxied" to find the matching assembly in the module
                // file. For example, "ProxyAssem5" becomes "ProxiedAssem5".
                proxyAssem = proxyAssem.Replace("Proxy", "");
                proxyAssem = "Proxied" + proxyAssem;
            }

            // The key is looked up in edsName, the module's own file, after any Proxy to Proxied
            // rewrite.
            edsParser.ReadStringList(edsName, "Assembly", proxyAssem, ref assemblyKeyList);
            int count = assemblyKeyList.Count;
            ushort assemValue = 0;
            string strTotalSize = assemblyKeyList[2];
            //Assem第三項 Size中 可能會填寫可調之數值 在大小為Params時 
            //但若為 "" 則 需要去計算每個成員的Size 

            if (strTotalSize != "")
            {
                assemValue = (ushort)Convert.ToUInt32(strTotalSize, 10);
            }
            else
            {
                int assemBitSize = (count - 6) / 2;
                uint bitsize = 0;
                for (int i = 0; i < assemBitSize; i++)
                {
                    bitsize = bitsize + Convert.ToUInt32(assemblyKeyList[6 + i * 2], 10);

                }
                // For example, members of 8 and 16 bits give 24 / 8 = 3 bytes. The ushort result
                // is then widened to the uint return type.
                assemValue = (ushort)(bitsize / 8);
            }
            return assemValue;
        }

        /// <summary>
        /// Params fields are used by position: 4 is the data type, 5 is the size, 6 is the name,
        /// and 9, 10 and 11 are the minimum, maximum and default. An empty minimum or maximum falls
        /// back to the range of the data type, and an empty default gives 0.
        /// </summary>
        public void GetParamValue(string edsName, string paramKey, ref string minVal,
            ref string maxVal, ref int defaultVal, ref string paraName, string ownerEDSPath)
        {
            // The Params entry itself is read from ownerEDSPath. Only values marked "Module" are
            // looked up in edsName, through FindProxyParam.
            System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(ownerEDSPath, "Params", paramKey, ref SomeStirngs);

            int count = SomeStirngs.Count;
            bool isHex = false;
            string strNum = "";
            int num = 0;
            string datatype = "";
            // Type text that is empty or only whitespace is ignored. datatype stays empty, and
            // CreateMinMaxValue then leaves the caller's fallback value untouched.
            if (!String.IsNullOrWhiteSpace(SomeStirngs[4]))
            {
                datatype = SomeStirngs[4];
            }
            // The test is an exact comparison with "". A field of spaces counts as present and is
            // sent to decimal parsing, which throws.
            if (SomeStirngs[9] != "")
            {
                strNum = SomeStirngs[9];

                // For example, "0x1F" passes and becomes "31". "0x" alone or "0xGG" fails this
                // test and falls through to the Module test and then to decimal parsing.
                isHex = strNum.Length > 2 &&
              strNum.Substring(0, 2).ToLowerInvariant() == "0x" &&
               int.TryParse(strNum.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num);
                if (isHex)
                    minVal = num.ToString();
                else if (SomeStirngs[9].Contains("Module"))
                {
                    // A value naming "Module" is resolved from the "Proxied" version of the same
                    // parameter in edsName, at the same field position.
                    minVal = FindProxyParam(9, edsName, paramKey).ToString();
                }
                else
                    minVal = System.Convert.ToInt32(SomeStirngs[9], 10).ToString();
            }

            else
            {
                // An empty minimum takes the lower limit for the data type. An unknown type code
                // leaves minVal as the caller set it, usually "0".
                CreateMinMaxValue(datatype, true, ref minVal);
            }

            if (SomeStirngs[10] != "")
            {
                // Uses the same three-way parse as the minimum: hex with a prefix, a Module
                // reference, or plain decimal.
                strNum = SomeStirngs[10];
                isHex = strNum.Length > 2 &&
             strNum.Substring(0, 2).ToLowerInvariant() == "0x" &&
               int.TryParse(strNum.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num);
                if (isHex)
                    maxVal = num.ToString();
                else if (SomeStirngs[10].Contains("Module"))
                {
                    // The maximum is resolved from field 10 of the module's Proxied entry, the
                    // same position it occupies in the owner entry.
                    maxVal = FindProxyParam(10, edsName, paramKey).ToString();
                }
                else
                    maxVal = System.Convert.ToInt32(SomeStirngs[10], 10).ToString();
            }
            else
            {
                // An empty maximum is passed to CreateMinMaxValue with isMin false, and the result
                // is stored in maxVal.
                CreateMinMaxValue(datatype, false, ref maxVal);
            }

            if (SomeStirngs[11] != "")
            {
                // The default goes into an int rather than a string, so a Module default is used
                // as FindProxyParam's number directly.
                strNum = SomeStirngs[11];
                isHex = strNum.Length > 2 &&
                 strNum.Substring(0, 2).ToLowerInvariant() == "0x" &&
                  int.TryParse(strNum.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num);
                if (isHex)
                    defaultVal = num;
                else if (SomeStirngs[11].Contains("Module"))
                {
                    defaultVal = FindProxyParam(11, edsName, paramKey);
                }
                else
                    defaultVal = System.Convert.ToInt32(SomeStirngs[11], 10);

            }
            else
            {
                // An empty default is 0 whatever the range, so with a minimum of 1 the default
                // lies below it.
                defaultVal = 0;
            }
            // Field 6 is read last. An exception on an earlier field leaves the ref values partly
            // updated, for example with minVal set while maxVal keeps the caller's value.
            paraName = SomeStirngs[6];
        }


        /// <summary>
        /// Reads from moduleEDSPath's Params section and returns one field as a number. That field
        /// must be plain decimal, because hex or empty text throws here.
        /// </summary>
        private int FindProxyParam(int position, string moduleEDSPath, string paramKey)
        {
            paramKey = paramKey.Replace("Proxy", "");
            paramKey = "Proxied" + paramKey;

            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            // For example, a paramKey of "ProxyParam4" is read as "ProxiedParam4" in the module
            // file.
            edsParser.ReadStringList(moduleEDSPath, "Params", paramKey, ref connectionFormat);
            // Exactly one "Proxy" prefix is expected. Replace removes every occurrence before
            // "Proxied" is added.
            return System.Convert.ToInt32(connectionFormat[position], 10);
        }
        /// <summary>
        /// Rewrites the key the same way as FindProxyParam, but reads the Connection Manager
        /// section. For example, "ProxyConnect2" is read as "ProxiedConnect2" from moduleEDSPath.
        /// </summary>
        private string FindConnectParam(int position, string moduleEDSPath, string paramKey)
        {
            paramKey = paramKey.Replace("Proxy", "");
            paramKey = "Proxied" + paramKey;

            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            // A blank field at position selects position + 1. If that is also the last field plus
            // one, the index throws.
            edsParser.ReadStringList(moduleEDSPath, "Connection Manager", paramKey, ref connectionFormat);

            // When the field at the given position is blank, the next field is used instead.
            if (string.IsNullOrWhiteSpace(connectionFormat[position]))
                return connectionFormat[position + 1];
            else
                return connectionFormat[position];
        }
        /// <summary>
        /// Single-file form. It has no Module branch, so a value containing "Module" goes to
        /// decimal parsing and throws.
        /// </summary>
        public void GetParamValue(string edsName, string paramKey, ref string minVal,
            ref string maxVal, ref int defaultVal, ref string paraName)
        {
            System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            // Everything here, including the range fallback and the name, comes from the one file
            // named by edsName.
            edsParser.ReadStringList(edsName, "Params", paramKey, ref SomeStirngs);

            int count = SomeStirngs.Count;
            bool isHex = false;
            string strNum = "";
            int num = 0;
            string datatype = "";
            if (!String.IsNullOrWhiteSpace(SomeStirngs[4]))
            {
                datatype = SomeStirngs[4];
            }
            // String.Empty compares the same as "", so whitespace-only fields again reach decimal
            // parsing.
            if (SomeStirngs[9] != String.Empty)
            {
                strNum = SomeStirngs[9];

                isHex = strNum.Length > 2 &&
              strNum.Substring(0, 2).ToLowerInvariant() == "0x" &&
               int.TryParse(strNum.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num);
                // For example, a hex minimum "0x10" is stored as the decimal text "16". min and
                // max are always returned as decimal strings, whatever form the field used.
                if (isHex)
                    minVal = num.ToString();
                else
                    minVal = System.Convert.ToInt32(SomeStirngs[9], 10).ToString();
            }
            else
            {
                CreateMinMaxValue(datatype, true, ref minVal);
            }

            if (SomeStirngs[10] != String.Empty)
            {
                strNum = SomeStirngs[10];
                isHex = strNum.Length > 2 &&
             strNum.Substring(0, 2).ToLowerInvariant() == "0x" &&
               int.TryParse(strNum.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num);
                if (isHex)
                    maxVal = num.ToString();
                else
                    maxVal = System.Convert.ToInt32(SomeStirngs[10], 10).ToString();
            }
            else
            {
                // An empty maximum takes the upper limit of the data type. For example, with the
                // type whose maximum is "65535", maxVal becomes that text.
                CreateMinMaxValue(datatype, false, ref maxVal);
            }

            if (SomeStirngs[11] != String.Empty)
            {
                strNum = SomeStirngs[11];
                isHex = strNum.Length > 2 &&
                 strNum.Substring(0, 2).ToLowerInvariant() == "0x" &&
                  int.TryParse(strNum.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out num);
                if (isHex)
                    defaultVal = num;
                else
                    defaultVal = System.Convert.ToInt32(SomeStirngs[11], 10);
            }
            else
            {
                // With no default given, 0 is used, which callers store as both the default and
                // the current value.
                defaultVal = 0;
            }
            paraName = SomeStirngs[6];
        }

        /// <summary>
        /// Returns field 5 of the Params entry as a decimal count. Callers multiply it by 8 to get
        /// a bit size, so "2" becomes 16 bits, and an empty field becomes 0.
        /// </summary>
        private uint GetParamDataSize(string edsName, string paramKey)
        {
            uint uDataSize = 0;
            System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Params", paramKey, ref SomeStirngs);

            int count = SomeStirngs.Count;
            // A present size field must be decimal. For example, "0x02" throws, and nothing here
            // catches it.
            if (SomeStirngs[5] != "")
                uDataSize = System.Convert.ToUInt32(SomeStirngs[5], 10);
            else
                uDataSize = 0;
            return uDataSize;
        }

        /// <summary>
        /// Fills the caller's dictionary from an Enum entry of the Params section. For example, the
        /// fields "0", "Off", "1", "On" become 0 -&gt; Off and 1 -&gt; On.
        /// </summary>
        public bool GetEnumValue(string edsName, string enumKey,
            ref System.Collections.Generic.Dictionary<ushort, string> enumMapping)
        {
            // The dictionary is cleared first, so a false return, when there is no entry, always
            // leaves it empty rather than holding older content.
            enumMapping.Clear();
            System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Params", enumKey, ref SomeStirngs);
            if (SomeStirngs.Count == 0)
                return false;
            // Values and labels alternate in the field list. An odd trailing entry is ignored, and
            // a repeated value makes Add throw.
            for (int i = 0, j = SomeStirngs.Count; i < j - 1; i = i + 2)
            {
                // Values must be decimal text. For example, "0x01" throws FormatException, which
                // reaches the caller of this method.
                ushort value = System.Convert.ToUInt16(SomeStirngs[i], 10);
                string strValue = SomeStirngs[i + 1];
                enumMapping.Add(value, strValue);
            }
            return true;
        }

        /// <summary>
        /// Builds one ParamInfo per member of the O-&gt;T assembly named in field 4. formatInfo is
        /// cleared first, so on false it holds the members read before the failure.
        /// </summary>
        public bool GetO2T_Format(string edsName, string connectionKey, ref System.Collections.Generic.List<ParamInfo> formatInfo)
        {
            try
            {
                formatInfo.Clear();
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int count = connectionFormat.Count;

                string exitAddress_O = connectionFormat[3];
                string assem_O = connectionFormat[4];

                string minVal, maxVal, paraName;
                int defaultVal;
                ParamInfo info;

                // An empty field 4 means there is no assembly to describe, so false is returned
                // before any entry is added.
                if (assem_O == "")
                    return false;
                // The key must start with "Assem". Text shorter than five characters makes
                // Substring throw, which the catch turns into false.
                if (assem_O.Substring(0, 5) != "Assem")
                    return false;
                connectionFormat.Clear();
                edsParser.ReadStringList(edsName, "Assembly", assem_O, ref connectionFormat);
                count = connectionFormat.Count;

                // The members are pairs that begin at field 6 of the assembly, and field 7 onward
                // holds the parameter keys. Each member's bit size comes from the parameter's byte
                // size multiplied by 8.
                int assemBitSize = (count - 6) / 2;
                string strParams = "";

                for (int i = 0; i < assemBitSize; i++)
                {
                    // Each member key is treated as a Params key. There is no branch here for a
                    // nested assembly, unlike GetConnectionDefaultParams.
                    strParams = connectionFormat[7 + i * 2];

                    minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                    GetParamValue(edsName, strParams, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                    info = new ParamInfo();
                    info.Name = paraName;
                    // CurrValue starts at the default, so the first display of a member shows the
                    // value from the file.
                    info.BitSize = GetParamDataSize(edsName, strParams) * 8;
                    info.DValue = defaultVal;
                    info.Max = maxVal;
                    info.Min = minVal;
                    info.CurrValue = defaultVal;
                    formatInfo.Add(info);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Works like GetO2T_Format, but the assembly key comes from field 7 for the T-&gt;O
        /// direction.
        /// </summary>
        public bool GetT2O_Format(string edsName, string connectionKey, ref System.Collections.Generic.List<ParamInfo> formatInfo)
        {
            try
            {
                formatInfo.Clear();
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int count = connectionFormat.Count;

                // If the entry has fewer than eight fields, the index throws and the catch returns
                // false.
                string assem_T = connectionFormat[7];
                if (assem_T == "")
                    return false;
                if (assem_T.Substring(0, 5) != "Assem")
                    return false;
                connectionFormat.Clear();
                edsParser.ReadStringList(edsName, "Assembly", assem_T, ref connectionFormat);
                count = connectionFormat.Count;

                int assemBitSize = (count - 6) / 2;
                string strParams = "";
                string minVal, maxVal, paraName;
                int defaultVal;
                ParamInfo info;
                for (int i = 0; i < assemBitSize; i++)
                {
                    // Members are taken from odd fields starting at 7, as in the O->T reader, and
                    // each one must name a Params entry.
                    strParams = connectionFormat[7 + i * 2];

                    minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                    GetParamValue(edsName, strParams, ref minVal, ref maxVal, ref defaultVal, ref paraName);

                    info = new ParamInfo();
                    info.Name = paraName;
                    info.BitSize = GetParamDataSize(edsName, strParams) * 8;
                    info.DValue = defaultVal;
                    info.Max = maxVal;
                    info.Min = minVal;
                    info.CurrValue = defaultVal;
                    formatInfo.Add(info);
                }


                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the O-&gt;T size in bytes from field 3 or field 4. Any exception is reported as
        /// 0.
        /// </summary>
        public ushort GetO2T_Size(string edsName, string connectionKey)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int i = connectionFormat.Count;
                string strSymbol = connectionFormat[connectionFormat.Count - 1];
                int count = 0;

                count = connectionFormat.Count;
                string exitAddress_O = connectionFormat[3];
                string assem_O = connectionFormat[4];

                // A non-empty size field, which is the fourth field (index 3), takes precedence
                // over the assembly reference. That field can be a number, a Param default, or
                // anything else, which yields 0.
                if (exitAddress_O != "")
                {
                    // The Integer style accepts a sign, so "-4" passes here but Convert.ToUInt16
                    // then throws and the catch returns 0. For example, "16" gives 16, while
                    // "70000" overflows and also gives 0.
                    bool isNumeric = IsNumeric(exitAddress_O, System.Globalization.NumberStyles.Integer);
                    if (isNumeric)
                    {
                        return System.Convert.ToUInt16(exitAddress_O, 10);
                    }
                    //20150420 這個只包連線的BYTE
                    if (exitAddress_O.Substring(0, 5) == "Param")
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;
                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        GetParamValue(edsName, exitAddress_O, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                        return (UInt16)defaultVal;

                    }
                    return 0;
                }
                else
                {
                    // When field 3 is empty, field 4 must start with "Assem". An empty or shorter
                    // field 4 throws, and the result is 0.
                    if (assem_O.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assem_O);
                    }
                else
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Every failure reports size 0, so a result of 0 stands both for an empty
                // connection and for an entry that could not be read.
                return 0;
            }


        }
        /// <summary>
        /// Same as the two-argument overload, with further checks tried in order: a number, a key
        /// starting with "Param", a key containing "ProxyParam", and a key containing "Module".
        /// </summary>
        public ushort GetO2T_Size(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    // A proxied key is read from the owner file, but the Param lookups in the
                    // branches below stay on edsName unless they pass ownerEDSPath explicitly.
                    edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
                }
                else
                    edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

                int i = connectionFormat.Count;
                string strSymbol = connectionFormat[connectionFormat.Count - 1];
                int count = 0;
                count = connectionFormat.Count;
                string exitAddress_O = connectionFormat[3];
                string assem_O = connectionFormat[4];
                if (exitAddress_O != "")
                {
                    bool isNumeric = IsNumeric(exitAddress_O, System.Globalization.NumberStyles.Integer);
                    if (isNumeric)
                    {
                        return System.Convert.ToUInt16(exitAddress_O, 10);
                    }
                    // A Param key here is resolved in edsName, the module file, even when the
                    // entry itself came from the owner file.
                    if (exitAddress_O.Substring(0, 5) == "Param")
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;
                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        GetParamValue(edsName, exitAddress_O, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                        return (UInt16)defaultVal;
                    }
                    // For example, "ProxyParam5" does not start with "Param", so it reaches this
                    // branch and is read from ownerEDSPath's Params section.
                    if (exitAddress_O.Contains("ProxyParam"))
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;

                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        // Only the default value is used. min, max and the name are read and then
                        // dropped.
                        GetParamValue(edsName, exitAddress_O, ref minVal, ref maxVal, ref defaultVal, ref paraName, ownerEDSPath);
                        return (UInt16)defaultVal;
                    }

                    //exitAddress = Proxy0x01C8EntryLen, eds = Module
                    if (exitAddress_O.Contains("Module"))
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;

                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        // A "Module" size is looked up in the module's Proxied connection entry at
                        // the same field index.
                        exitAddress_O = FindConnectParam(3, edsName, connectionKey);
                        // The module's field can be a Param key, an Assem key, or a number.
                        // Anything else throws in ToUInt16, and the result becomes 0.
                        if (exitAddress_O.Contains("Param"))
                        {
                            GetParamValue(edsName, exitAddress_O, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                            return (UInt16)defaultVal;
                        }
                        else if (exitAddress_O.Contains("Assem"))
                        {
                            return GetAssemValue(edsName, exitAddress_O);
                        }
                        else
                            return System.Convert.ToUInt16(exitAddress_O, 10);

                    }
                    else
                        return 0;
                }
                else
                {
                    // With field 3 empty, an assembly in field 4 is sized in the module file
                    // through the two-argument GetAssemValue.
                    if (assem_O.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assem_O);
                    }
                    else
                        return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// T-&gt;O counterpart of the owner-path O-&gt;T size. It uses field 6 for the size and
        /// field 7 for the assembly.
        /// </summary>
        public ushort GetT2O_Size(string edsName, string connectionKey, string ownerEDSPath)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
                }
                else
                    edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

                int i = connectionFormat.Count;
                string strSymbol = connectionFormat[connectionFormat.Count - 1];
                int count = 0;
                count = connectionFormat.Count;
                // Fields 6 and 7 mirror fields 3 and 4 of the O->T reader. An entry with fewer
                // than eight fields throws and gives 0.
                string exitAddress_T = connectionFormat[6];
                string assem_T = connectionFormat[7];
                if (exitAddress_T != "")
                {
                    bool isNumeric = IsNumeric(exitAddress_T, System.Globalization.NumberStyles.Integer);
                    if (isNumeric)
                    {
                        return System.Convert.ToUInt16(exitAddress_T, 10);
                    }
                    if (exitAddress_T.Substring(0, 5) == "Param")
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;
                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        GetParamValue(edsName, exitAddress_T, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                        return (UInt16)defaultVal;
                    }

                    // Owner Params are consulted only for keys containing "ProxyParam". A plain
                    // "ParamN" has already been resolved in edsName above.
                    if (exitAddress_T.Contains("ProxyParam"))
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;

                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        GetParamValue(edsName, exitAddress_T, ref minVal, ref maxVal, ref defaultVal, ref paraName, ownerEDSPath);
                        return (UInt16)defaultVal;
                    }

                    //exitAddress = Proxy0x01C8EntryLen, eds = Module
                    if (exitAddress_T.Contains("Module"))
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;

                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        // For example, for "ProxyConnect3", field 6 of "ProxiedConnect3" in the
                        // module file is read, or field 7 if field 6 is blank.
                        exitAddress_T = FindConnectParam(6, edsName, connectionKey);
                        if (exitAddress_T.Contains("Param"))
                        {
                            GetParamValue(edsName, exitAddress_T, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                            return (UInt16)defaultVal;
                        }
                        else if (exitAddress_T.Contains("Assem"))
                        {
                            return GetAssemValue(edsName, exitAddress_T);
                        }
                        else
                            return System.Convert.ToUInt16(exitAddress_T, 10);

                    }
                    else
                        return 0;
                }
                else
                {
                    if (assem_T.Substring(0, 5) == "Assem")
                    {
                        // The assembly is sized from edsName in bytes. A key that is present but
                        // does not start with "Assem" gives 0.
                        return GetAssemValue(edsName, assem_T);
                    }
                    else
                        return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        /// <summary>
        /// Single-file form with no ProxyParam or Module branches, so any non-numeric, non-Param
        /// size text gives 0.
        /// </summary>
        public ushort GetT2O_Size(string edsName, string connectionKey)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                int i = connectionFormat.Count;
                string strSymbol = connectionFormat[connectionFormat.Count - 1];
                int count = 0;

                count = connectionFormat.Count;
                string exitAddress_T = connectionFormat[6];
                string assem_T = connectionFormat[7];
                if (exitAddress_T != "")
                {
                    bool isNumeric = IsNumeric(exitAddress_T, System.Globalization.NumberStyles.Integer);
                    if (isNumeric)
                    {
                        return System.Convert.ToUInt16(exitAddress_T, 10);
                    }
                    // For example, "Param2" gives Param2's default. A default outside 0 to 65535
                    // wraps in the cast rather than failing.
                    if (exitAddress_T.Substring(0, 5) == "Param")
                    {
                        int defaultVal;
                        string minVal, maxVal, paraName;
                        minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                        GetParamValue(edsName, exitAddress_T, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                        return (UInt16)defaultVal;
                    }
                    else
                        return 0;
                }
                else
                {
                    if (assem_T.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assem_T);
                    }
                    else
                        return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        /// <summary>
        /// Builds both default address strings from the assembly named in field 11. There is no try
        /// here, so a field 11 shorter than five characters throws.
        /// </summary>
        public bool GetPLCAdapterDefaultAddress(string edsName, string connectionKey, ref string t2oAddr, ref string o2tAddr)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            // Field 11 names the configuration assembly. Only a name starting with "Assem" is
            // accepted.
            string configFormat = connectionFormat[10];
            string assem_T_O = connectionFormat[11];

            // When there is no configuration assembly, false is returned and both ref strings keep
            // the caller's text.
            if (assem_T_O == "")
                return false;
            if (assem_T_O.Substring(0, 5) != "Assem")
                return false;
            // The connection key is passed along so that the device-type defaults can be
            // translated back into enum text.
            return GetAdapterDefaultAddress(edsName, assem_T_O, connectionKey, ref t2oAddr, ref o2tAddr);
        }
        /// <summary>
        /// Reads four Params defaults from fixed member positions of the assembly. Any missing
        /// position throws to the caller.
        /// </summary>
        private bool GetAdapterDefaultAddress(string edsName, string configFormat, string connectionKey, ref string resT2oAddr, ref string resO2tAddr)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Assembly", configFormat, ref connectionFormat);
            int count = connectionFormat.Count;
            string strAryAddrT = "";
            string strAryAddrO = "";
            string strAddrT = "";
            string strAddrO = "";

            // In the configuration assembly, fields 7 and 13 are the input and output device-type
            // parameters, and fields 11 and 17 are the address parameters.
            string aryAddrParam_T = connectionFormat[7];
            string addrParam_T = connectionFormat[11];
            string aryAddrParam_O = connectionFormat[13];
            string addrParam_O = connectionFormat[17];
            string minVal = "0", maxVal = "0", paraName = "";
            int defaultVal = 0;
            // minVal, maxVal, paraName and defaultVal are shared by the four calls. Each call
            // overwrites defaultVal, with an empty default becoming 0, so each result is copied
            // out before the next call.
            GetParamValue(edsName, addrParam_T, ref minVal, ref maxVal, ref defaultVal, ref paraName);
            strAddrT = defaultVal.ToString();
            GetParamValue(edsName, addrParam_O, ref minVal, ref maxVal, ref defaultVal, ref paraName);
            strAddrO = defaultVal.ToString();

            GetParamValue(edsName, aryAddrParam_T, ref minVal, ref maxVal, ref defaultVal, ref paraName);
            // The cast keeps only the low 16 bits, so a default of -1 becomes 65535, which is then
            // looked up as an enum value.
            ushort arrayTVal = (ushort)defaultVal;
            GetParamValue(edsName, aryAddrParam_O, ref minVal, ref maxVal, ref defaultVal, ref paraName);
            ushort arrayOVal = (ushort)defaultVal;
            // The connection entry is read again to reach the same assembly. An enum value not
            // listed in the file makes the whole call return false, with the outputs unchanged.
            if (!GetConfigData_ValueToMasterDevType(edsName, connectionKey,
                ref strAryAddrT, ref strAryAddrO, arrayTVal, arrayOVal))
                return false;

            // Each address is the enum text of its device type followed by the default address.
            // For example, "D" with 100 gives "D100".
            resT2oAddr = strAryAddrT + strAddrT;
            // The address digits come from an int default, so a default of 0 gives, for example,
            // "D0".
            resO2tAddr = strAryAddrO + strAddrO;

            return true;
        }

        /// <summary>
        /// Returns the default of the Params entry named at field 15 of the given assembly, cut to
        /// 16 bits. This is the same field that GetO2TQuan reads.
        /// </summary>
        private ushort GetO2AdapterDefaultAddress(string edsName, string configFormat)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Assembly", configFormat, ref connectionFormat);
            int count = connectionFormat.Count;

            string addrParam_O = connectionFormat[15];
            string minVal = "0", maxVal = "0", paraName = "";
            int defaultVal = 0;
            GetParamValue(edsName, addrParam_O, ref minVal, ref maxVal, ref defaultVal, ref paraName);
            return (ushort)defaultVal;
        }
        /// <summary>
        /// Fills defRpi, min and max from field 2 of the entry. A field that is neither a number
        /// nor a Param key gives zeros and false, and text of one to four characters, such as
        /// "abc", throws because there is no try.
        /// </summary>
        public bool GetRPI(string edsName, string connectionKey, ref uint defRpi, ref string min, ref string max)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string strRPI = connectionFormat[2];

            if (!String.IsNullOrWhiteSpace(strRPI))
            {
                // The Integer style accepts a sign, so "-5" passes, and the uint cast turns it
                // into 4294967291.
                bool isNumeric = IsNumeric(strRPI, System.Globalization.NumberStyles.Integer);
                if (isNumeric)
                {
                    // A plain number is taken as microseconds, with a fixed range of 1000 to
                    // 10000000.
                    defRpi = (uint)Convert.ToInt32(strRPI);
                    min = "1000";
                    max = "10000000";
                    return true;
                }

                // For example, "Param3" takes min, max and the default from that parameter, so the
                // RPI range follows the file rather than the fixed limits.
                if (strRPI.Substring(0, 5) == "Param")
                {
                    string strStr = ""; int num = 0; string strMin = "0"; string strmax = "0";
                    GetParamValue(edsName, strRPI, ref strMin, ref strmax, ref num, ref strStr);
                    min = strMin;
                    max = strmax;

                    defRpi = (uint)num;
                    return true;
                }
                defRpi = 0;
                min = "0";
                max = "0";
                return false;


            }
            else
            {
                // An empty RPI field defaults to 20000, with the same fixed 1000 to 10000000
                // range.
                defRpi = 20000;//20ms
                min = "1000";
                max = "10000000";
                return true;
            }
        }
        /// <summary>
        /// Owner-path form. A proxied key reads field 2 from the owner file, and a "Module" marker
        /// sends the lookup back to the module file.
        /// </summary>
        public bool GetRPI(string edsName, string connectionKey, ref uint defRpi, ref string min, ref string max, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                // Only the Connection Manager entry comes from ownerEDSPath here. Any Param named
                // in it is still resolved through edsName in GetRPIValue.
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;
            string strRPI = connectionFormat[2];

            if (!String.IsNullOrWhiteSpace(strRPI))
            {
                // When the owner entry refers to "Module", the RPI is read from the module's
                // ProxiedConnect entry instead. A blank value there gives the default of 20000.
                if (strRPI.Contains("Module"))
                {
                    // For example, "ProxyConnect4" becomes "ProxiedConnect4" and is read from
                    // edsName. A key that was never proxied, such as "Connection1", becomes
                    // "ProxiedConnectConnection1".
                    connectionKey = connectionKey.Replace("ProxyConnect", "");
                    connectionKey = "ProxiedConnect" + connectionKey;
                    edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

                    strRPI = connectionFormat[2];
                    if (String.IsNullOrWhiteSpace(strRPI))
                    {
                        defRpi = 20000;//20ms
                        min = "1000";
                        max = "10000000";
                        return true;
                    }
                }
                // GetRPIValue applies the same numeric, Param and fallback rules as the
                // single-file overload to whichever text was chosen.
                return GetRPIValue(edsName, strRPI, ref defRpi, ref min, ref max);
            }
            else
            {
                defRpi = 20000;//20ms
                min = "1000";
                max = "10000000";
                return true;
            }

        }
        /// <summary>
        /// Uses the same three outcomes as the single-file GetRPI: a number gives a fixed range, a
        /// Param gives the parameter's range, and anything else gives zeros and false.
        /// </summary>
        private bool GetRPIValue(string edsName, string strRpi, ref uint defRpi, ref string min, ref string max)
        {

            // The Integer style also accepts surrounding whitespace, so " 5000 " gives 5000.
            bool isNumeric = IsNumeric(strRpi, System.Globalization.NumberStyles.Integer);
            if (isNumeric)
            {
                defRpi = (uint)Convert.ToInt32(strRpi);
                min = "1000";
                max = "10000000";
                return true;
            }

            // Text shorter than five characters that is not numeric throws here, and the exception
            // reaches the caller.
            if (strRpi.Substring(0, 5) == "Param")
            {
                string strStr = ""; int num = 0; string strMin = "0"; string strmax = "0";
                GetParamValue(edsName, strRpi, ref strMin, ref strmax, ref num, ref strStr);
                min = strMin;
                max = strmax;
                defRpi = (uint)num;
                return true;
            }
            defRpi = 0;
            min = "0";
            max = "0";
            return false;
        }
        /// <summary>
        /// Returns a quantity from the configuration assembly in field 11. isT2O chooses the member
        /// default at field 9 for true and at field 15 for false, and 0 is returned when there is
        /// no Assem key.
        /// </summary>
        public ushort GetConfigQuan(string edsName, string connectionKey, bool isT2O)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string configFormat = connectionFormat[10];
            string assem_T_O = connectionFormat[11];
            if (assem_T_O != "")
            {
                // A field 11 shorter than five characters throws, because there is no try in this
                // method.
                if (assem_T_O.Substring(0, 5) == "Assem")
                {
                    if (isT2O)
                    {
                        return GetT2OQuan(edsName, assem_T_O);
                    }
                    else
                    {
                        return GetO2TQuan(edsName, assem_T_O);
                    }
                }
                else
                    return 0;
            }
            else
                return 0;
        }
        /// <summary>
        /// Field 9 of the configuration assembly names the Params entry whose default is the
        /// T-&gt;O quantity. The value is truncated to 16 bits.
        /// </summary>
        private ushort GetT2OQuan(string edsName, string configFormat)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Assembly", configFormat, ref connectionFormat);
            int count = connectionFormat.Count;

            // The T->O quantity is the default of the parameter at field 9 of the configuration
            // assembly, and the O->T quantity uses field 15.
            string addrParam_T = connectionFormat[9];
            string minVal = "0", maxVal = "0", paraName = "";
            int defaultVal = 0;
            GetParamValue(edsName, addrParam_T, ref minVal, ref maxVal, ref defaultVal, ref paraName);
            return (ushort)defaultVal;
        }
        /// <summary>
        /// Reads field 15 with the same rules as the T-&gt;O reader at field 9.
        /// </summary>
        private ushort GetO2TQuan(string edsName, string configFormat)
        {

            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Assembly", configFormat, ref connectionFormat);
            int count = connectionFormat.Count;

            string addrParam_O = connectionFormat[15];
            string minVal = "0", maxVal = "0", paraName = "";
            int defaultVal = 0;
            GetParamValue(edsName, addrParam_O, ref minVal, ref maxVal, ref defaultVal, ref paraName);
            return (ushort)defaultVal;
        }
        /// <summary>
        /// Returns the configuration size in bytes. A number or Param in field 10 wins, and
        /// otherwise the Assem key in field 11 is sized.
        /// </summary>
        public ushort GetConfigSize(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;

            string configFormat = connectionFormat[10];
            string assem_T_O = connectionFormat[11];
            // A non-empty field 10 takes precedence over the assembly size.
            if (configFormat != "")
            {
                bool isNumeric = IsNumeric(configFormat, System.Globalization.NumberStyles.Integer);
                if (isNumeric)
                {
                    return System.Convert.ToUInt16(configFormat, 10);
                }
                // Field 10 text shorter than five characters that is not numeric throws here,
                // because this method has no try.
                if (configFormat.Substring(0, 5) == "Param")
                {
                    string minVal = "0", maxVal = "0", paraName = "";
                    int defaultVal = 0;
                    GetParamValue(edsName, configFormat, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                    return (UInt16)defaultVal;

                }
                else
                    return 0;
            }

            else
            {

                // With field 10 empty, an Assem key in field 11 is sized through GetAssemValue,
                // and any other text gives 0.
                if (assem_T_O != "")
                {
                    if (assem_T_O.Substring(0, 5) == "Assem")
                    {
                        return GetAssemValue(edsName, assem_T_O);
                    }
                    else
                        return 0;
                }
                else
                    return 0;
            }

        }
        /// <summary>
        /// Owner-path form. Besides the Assem case, it sizes Proxy assemblies from the owner file
        /// and "Module" references from the module's ProxiedConnect entry.
        /// </summary>
        public ushort GetConfigSize(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            int count = connectionFormat.Count;

            string configFormat = connectionFormat[10];
            string assem_T_O = connectionFormat[11];
            if (configFormat != "")
            {
                bool isNumeric = IsNumeric(configFormat, System.Globalization.NumberStyles.Integer);
                if (isNumeric)
                {
                    return System.Convert.ToUInt16(configFormat, 10);
                }
                if (configFormat.Substring(0, 5) == "Param")
                {
                    string minVal = "0", maxVal = "0", paraName = "";
                    int defaultVal = 0;
                    // A Param in field 10 is resolved in edsName even when the entry came from the
                    // owner file.
                    GetParamValue(edsName, configFormat, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                    return (UInt16)defaultVal;

                }
                else
                    return 0;
            }

            else
            {

                if (assem_T_O != "")
                {
                    if (assem_T_O.Substring(0, 5) == "Assem")
                    {
                        // A key starting with "Assem" is sized in edsName, and in that case the
                        // Proxy and Module tests below are never reached.
                        return GetAssemValue(edsName, assem_T_O);
                    }
                    // A Proxy assembly is sized from the owner file, while a "Module" reference is
                    // sized from the module's ProxiedConnect entry.
                    if (assem_T_O.Contains("Proxy"))
                    {
                        return GetAssemValue(edsName, assem_T_O, ownerEDSPath);
                    }
                    if (assem_T_O.Contains("Module"))
                    {
                        // For example, "ProxyConnect1" becomes "ProxiedConnect1", and field 11 of
                        // that module entry names the assembly to size.
                        connectionKey = connectionKey.Replace("ProxyConnect", "");
                        connectionKey = "ProxiedConnect" + connectionKey;

                        edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
                        assem_T_O = connectionFormat[11];

                        return GetAssemValue(edsName, assem_T_O);
                    }
                    else
                        return 0;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Uses the current culture. For example, "42" and "  42 " pass, while "1,000" and "4.5"
        /// fail under the Integer style. A value such as "99999999999" passes here and then
        /// overflows in a later ToUInt16.
        /// </summary>
        public bool IsNumeric(string val, System.Globalization.NumberStyles NumberStyle)
        {

            Double result;
            // NumberStyles.Integer accepts only digits with an optional sign and whitespace.
            // Parsing uses the current culture.
            return Double.TryParse(val, NumberStyle,
               System.Globalization.CultureInfo.CurrentCulture, out result);

        }

        public bool GetAllInParams(string edsName, ref System.Collections.Generic.Dictionary<string, ParamInfo> allInParams)
        {
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            System.Collections.Generic.List<string> allKeyList = new System.Collections.Generic.List<string>();
            allKeyList.Clear();

            edsParser.ReadAllKeys(edsName, "Params", ref allKeyList);
            // Only keys that start with "Param" are kept, so Enum keys and any other keys of the
            // section are never treated as parameters.
            allKeyList.RemoveAll(StartsWithNonParam);
            foreach (string key in allKeyList)
            {
                ushort descriptor = 0;
                // A parameter with an empty descriptor field stops the scan with false, and
                // entries added before it stay in the caller's dictionary.
                if (!GetParamDescriptor(edsName, key, ref descriptor))
                    return false;

                // Only parameters whose descriptor is 0 are collected. A missing descriptor aborts
                // the whole scan with false, which can leave the dictionary partly filled.
                if (descriptor == 0)
                {
                    string min = "0", max = "0", paraName = "";
                    int val = 0;
                    // min and max arrive as decimal text, or as data-type limits when the fields
                    // are empty, and the default arrives as an int.
                    GetParamValue(edsName, key, ref min, ref max, ref val, ref paraName);



                    // The enum key is "Enum" plus everything after the first five characters of
                    // the key, so "Param12" becomes "Enum12". A key seen twice, or one already in
                    // the dictionary, makes Add throw.
                    string outEnumStr = "Enum" + key.Substring(5, key.Length - 5);
                    System.Collections.Generic.Dictionary<ushort, string> EnumData =
                        new System.Collections.Generic.Dictionary<ushort, string>();
                    // A missing or empty Enum entry gives false, and the parameter is then shown
                    // as a plain value rather than a list of choices.
                    bool bIsOptionParam = GetEnumValue(edsName, outEnumStr, ref EnumData);
                    // if not exist 
                    ParamInfo parainfo = new ParamInfo();
                    #region bit size


                    parainfo.Name = paraName;
                    // For example, a byte size of 4 gives BitSize 32. An empty size field gives 0.
                    parainfo.BitSize = GetParamDataSize(edsName, key) * 8;
                    parainfo.DValue = val;
                    parainfo.Max = max;
                    parainfo.Min = min;
                    parainfo.CurrValue = val;
                    if (!bIsOptionParam)
                    {
                        parainfo.IsCombo = false;
                        parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                        parainfo.ValueArray.Clear();
                    }
                    else
                    {
                        parainfo.IsCombo = true;
                        parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                        parainfo.ValueArray.Clear();
                        foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                            parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                    }
                    // The key is the Params key, such as "Param12", so each parameter can appear
                    // only once in the dictionary.
                    allInParams.Add(key, parainfo);
                    #endregion
                }
            }
            return true;
        }
        /// <summary>
        /// Applies the same descriptor-0 filter and enum handling as GetAllInParams. Read from the
        /// same file, both dictionaries therefore receive the same parameters.
        /// </summary>
        public bool GetAllOutParams(string edsName, ref System.Collections.Generic.Dictionary<string, ParamInfo> allOutParams)
        {
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            System.Collections.Generic.List<string> allKeyList = new System.Collections.Generic.List<string>();
            allKeyList.Clear();

            edsParser.ReadAllKeys(edsName, "Params", ref allKeyList);
            // Uses the same StartsWithNonParam filter as GetAllInParams, so the key list is the
            // same for both.
            allKeyList.RemoveAll(StartsWithNonParam);
            foreach (string key in allKeyList)
            {
                ushort descriptor = 0;
                if (!GetParamDescriptor(edsName, key, ref descriptor))
                    return false;

                if (descriptor == 0)
                {
                    string min = "0", max = "0", paraName = "";
                    int val = 0;
                    GetParamValue(edsName, key, ref min, ref max, ref val, ref paraName);
                    {
                        // The enum key takes everything after the first five characters. For
                        // example, "Param7" becomes "Enum7".
                        string outEnumStr = "Enum" + key.Substring(5, key.Length - 5);
                        System.Collections.Generic.Dictionary<ushort, string> EnumData =
                            new System.Collections.Generic.Dictionary<ushort, string>();
                        bool bIsOptionParam = GetEnumValue(edsName, outEnumStr, ref EnumData);
                        // if not exist 
                        ParamInfo parainfo = new ParamInfo();

                        parainfo.Name = paraName;
                        parainfo.BitSize = GetParamDataSize(edsName, key) * 8;
                        parainfo.DValue = val;
                        parainfo.Max = max;
                        parainfo.Min = min;
                        parainfo.CurrValue = val;
                        if (!bIsOptionParam)
                        {
                            parainfo.IsCombo = false;
                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                            parainfo.ValueArray.Clear();
                        }
                        else
                        {
                            parainfo.IsCombo = true;
                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                            parainfo.ValueArray.Clear();
                            foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                        }

                        // Add throws when the key is already present, so the caller's dictionary
                        // must not already hold these Params keys.
                        allOutParams.Add(key, parainfo);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 以Param開頭的是Params
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        /// 
        public static bool StartsWithNonParam(string s)
        {
            // For example, "Enum3" gives true and is removed, while "Param3" gives false and is
            // kept.
            return !s.StartsWith("Param");
        }

        /// <summary>
        /// Returns field 3 of a Params entry as a hex number, after dropping its first two
        /// characters. For example, "0x0010" gives 16, which GetConnectionDefaultParams reads as
        /// read-only.
        /// </summary>
        public bool GetParamDescriptor(string edsName, string paramKey, ref ushort descriptor)
        {
            descriptor = 0;
            System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Params", paramKey, ref SomeStirngs);

            int count = SomeStirngs.Count;
            string strDescriptor = SomeStirngs[3];
            if (strDescriptor != "")
            {
                // A non-empty value shorter than two characters throws in Substring, and one with
                // non-hex text throws in the conversion. Neither is caught here.
                descriptor = System.Convert.ToUInt16(strDescriptor.Substring(2, strDescriptor.Length - 2), 16);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns field 6 of the entry, the same field GetParamValue stores in paraName. An entry
        /// with fewer than seven fields throws.
        /// </summary>
        public string GetParaName(string edsName, string paramKey)
        {
            System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Params", paramKey, ref SomeStirngs);

            int count = SomeStirngs.Count;
            return SomeStirngs[6];
        }

        /// <summary>
        /// Turns the members of the assembly in field 11 into ParamSets. A Param member becomes a
        /// set of one, an Assem member becomes one set holding all of its Param members, and
        /// anything else ends the call with false.
        /// </summary>
        public bool GetConnectionDefaultParams(string edsName, ref System.Collections.Generic.List<ParamSet> paramSets, string connectionKey)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

                string assem_T_O_Format = "";
                // The caller's list is replaced, not cleared. A reference the caller kept to the
                // old list never sees the result, and on false the new list holds the sets built
                // before the failure.
                paramSets = new System.Collections.Generic.List<ParamSet>();

                int count = connectionFormat.Count;
                string configType = connectionFormat[10];
                assem_T_O_Format = connectionFormat[11];


                //沒有由連線定義Format改由Assembly
                if (assem_T_O_Format == "")
                {
                    // With no configuration assembly named, false is returned and paramSets is the
                    // new empty list.
                    return false;

                }
                else
                {
                    #region "Have Assem"
                    if (assem_T_O_Format.Substring(0, 5) == "Assem")
                    {
                        string assem_T_O = assem_T_O_Format;
                        System.Collections.Generic.List<string> connectionFormat_T_O = new System.Collections.Generic.List<string>();
                        edsParser.ReadStringList(edsName, "Assembly", assem_T_O, ref connectionFormat_T_O);
                        int count3T_O = connectionFormat_T_O.Count;
                        // For example, 10 fields give 2 members, at fields 6 to 7 and 8 to 9. An
                        // odd trailing field is ignored.
                        int assemBitSize = (count3T_O - 6) / 2;

                        // Each member gets its own ParamSet, so every entry keeps its own list.
                        for (int i = 0; i < assemBitSize; i++)
                        {
                            ParamSet p = new ParamSet();
                            string strParams = connectionFormat_T_O[7 + i * 2];
                            string strB = connectionFormat_T_O[6 + i * 2];


                            // The member key needs at least five characters, because shorter text
                            // throws here and the catch turns that into false.
                            if (strParams.Substring(0, 5) == "Param")
                            {
                                string maxVal = "0", minVal = "0", paraName = "";
                                int defaultVal = 0;
                                GetParamValue(edsName, strParams, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                {
                                    // The enum key is the text after "Param". For example,
                                    // "Param7" gives "Enum7", and with no such entry the member is
                                    // not a list of choices.
                                    string maxEnumStr = "Enum" + strParams.Substring(5, strParams.Length - 5);
                                    System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                        new System.Collections.Generic.Dictionary<ushort, string>();
                                    bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                    // if not exist 
                                    ParamInfo parainfo = new ParamInfo();

                                    parainfo.Name = paraName;
                                    // Here the bit size comes from the assembly member's size
                                    // field, not from the parameter's byte size.
                                    parainfo.BitSize = System.Convert.ToUInt32(strB);
                                    parainfo.DValue = defaultVal;
                                    parainfo.Max = maxVal;
                                    parainfo.Min = minVal;
                                    parainfo.CurrValue = defaultVal;

                                    //ReadOnly
                                    ushort Descriptor = 0;
                                    // A member with an empty descriptor ends the whole call with
                                    // false. Sets already added remain in paramSets.
                                    if (GetParamDescriptor(edsName, strParams, ref Descriptor))
                                    {
                                        ushort bitSetCheck = 0x10;
                                        // Descriptor bit 0x10 marks the parameter as read-only.
                                        bitSetCheck = (ushort)(Descriptor & 0x10);
                                        if (bitSetCheck == 0x10)
                                            parainfo.ReadOnly = true;
                                        else
                                            parainfo.ReadOnly = false;
                                    }
                                    else
                                        return false;


                                    // ValueArray is always a new dictionary, empty for plain
                                    // values and filled from EnumData for lists of choices, so it
                                    // is never null.
                                    if (!bIsOptionParam)
                                    {
                                        parainfo.IsCombo = false;
                                        parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                        parainfo.ValueArray.Clear();
                                    }
                                    else
                                    {
                                        parainfo.IsCombo = true;
                                        parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                        parainfo.ValueArray.Clear();
                                        foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                            parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                    }
                                    p.Params = new System.Collections.Generic.List<ParamInfo>();
                                    p.Params.Add(parainfo);
                                    p.AssembName = "";
                                    paramSets.Add(p);
                                }
                            }
                            else if (strParams.Substring(0, 5) == "Assem")
                            {
                                System.Collections.Generic.List<string> allStrB = new System.Collections.Generic.List<string>();
                                // The nested assembly is read from edsName. Its members use the
                                // same pairs layout from field 6 as the outer assembly.
                                edsParser.ReadStringList(edsName, "Assembly", strParams, ref allStrB);
                                int count1 = allStrB.Count;
                                int count1BitSize = (count1 - 6) / 2;
                                // All members of the nested assembly share this one ParamSet, in
                                // member order, and its AssembName stays "".
                                p.Params = new System.Collections.Generic.List<ParamInfo>();
                                p.AssembName = "";
                                for (int j = 0; j < count1BitSize; j++)
                                {
                                    string strParams1 = allStrB[7 + j * 2];
                                    string strB1 = allStrB[6 + j * 2];
                                    if (strParams1.Substring(0, 5) == "Param")
                                    {
                                        string maxVal = "0", minVal = "0", paraName = "";
                                        int defaultVal = 0;
                                        GetParamValue(edsName, strParams1, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                        {
                                            string maxEnumStr = "Enum" + strParams1.Substring(5, strParams1.Length - 5);
                                            System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                                new System.Collections.Generic.Dictionary<ushort, string>();
                                            bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                            // if not exist 
                                            ParamInfo parainfo = new ParamInfo();

                                            parainfo.Name = paraName;
                                            // The bit size again comes from the nested member's
                                            // size field, so a nested member of "16" gets BitSize
                                            // 16.
                                            parainfo.BitSize = System.Convert.ToUInt32(strB1);
                                            parainfo.DValue = defaultVal;
                                            parainfo.Max = maxVal;
                                            parainfo.Min = minVal;
                                            parainfo.CurrValue = defaultVal;

                                            //ReadOnly
                                            ushort Descriptor = 0;
                                            if (GetParamDescriptor(edsName, strParams1, ref Descriptor))
                                            {
                                                ushort bitSetCheck = 0x10;
                                                bitSetCheck = (ushort)(Descriptor & 0x10);
                                                if (bitSetCheck == 0x10)
                                                    parainfo.ReadOnly = true;
                                                else
                                                    parainfo.ReadOnly = false;
                                            }
                                            else
                                                return false;


                                            if (!bIsOptionParam)
                                            {
                                                parainfo.IsCombo = false;
                                                parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                parainfo.ValueArray.Clear();
                                            }
                                            else
                                            {
                                                parainfo.IsCombo = true;
                                                parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                parainfo.ValueArray.Clear();
                                                foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                                    parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                            }
                                            p.Params.Add(parainfo);

                                        }
                                    }
                                    else
                                    {
                                        // A nested member that is not a Param ends the whole call,
                                        // and sets already added stay in paramSets.
                                        return false;
                                    }
                                }
                                paramSets.Add(p);

                            }
                            else
                            {
                                return false;
                            }


                        }
                    }
                    #endregion
                    else
                        return false;

                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Owner-path form. An Assem key in field 11 is walked in edsName, while a Proxy key is
        /// walked in the owner file, and Proxy members there can lead back into module member
        /// lists.
        /// </summary>
        public bool GetConnectionDefaultParams(string edsName, ref System.Collections.Generic.List<ParamSet> paramSets, string connectionKey, string ownerEDSPath)
        {
            try
            {
                System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                if (connectionKey.Contains("ProxiedConnect"))
                {
                    connectionKey = connectionKey.Replace("ProxiedConnect", "");
                    connectionKey = "ProxyConnect" + connectionKey;
                    // A proxied key selects the owner's ProxyConnect entry. Field 11 of that entry
                    // then decides between the two branches below.
                    edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
                }
                else
                    edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);


                string assem_T_O_Format = "";
                paramSets = new System.Collections.Generic.List<ParamSet>();

                int count = connectionFormat.Count;
                string configType = connectionFormat[10];
                assem_T_O_Format = connectionFormat[11];

                ParamSet p = new ParamSet();

                //沒有由連線定義Format改由Assembly
                if (assem_T_O_Format == "")
                {
                    return false;
                }
                else
                {
                    #region "Have Assem"
                    if (assem_T_O_Format.Substring(0, 5) == "Assem")
                    {
                        string assem_T_O = assem_T_O_Format;
                        System.Collections.Generic.List<string> connectionFormat_T_O = new System.Collections.Generic.List<string>();
                        edsParser.ReadStringList(edsName, "Assembly", assem_T_O, ref connectionFormat_T_O);
                        int count3T_O = connectionFormat_T_O.Count;
                        int assemBitSize = (count3T_O - 6) / 2;

                        for (int i = 0; i < assemBitSize; i++)
                        {
                            // Unlike the single-file overload, a member that is neither a Param
                            // nor an Assem is passed over without ending the call, as long as it
                            // has at least five characters for the prefix test.
                            p = new ParamSet();
                            string strParams = connectionFormat_T_O[7 + i * 2];
                            string strB = connectionFormat_T_O[6 + i * 2];

                            // This overload accepts any key that contains "Param", not only keys
                            // that start with it.
                            if (strParams.Contains("Param"))
                            {
                                string maxVal = "0", minVal = "0", paraName = "";
                                int defaultVal = 0;
                                GetParamValue(edsName, strParams, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                {
                                    string maxEnumStr = "Enum" + strParams.Substring(5, strParams.Length - 5);
                                    System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                        new System.Collections.Generic.Dictionary<ushort, string>();
                                    bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                    // if not exist 
                                    ParamInfo parainfo = new ParamInfo();

                                    parainfo.Name = paraName;
                                    // The bit size is the member's size field from the assembly,
                                    // not the parameter's byte size times 8.
                                    parainfo.BitSize = System.Convert.ToUInt32(strB);
                                    parainfo.DValue = defaultVal;
                                    parainfo.Max = maxVal;
                                    parainfo.Min = minVal;
                                    parainfo.CurrValue = defaultVal;

                                    //ReadOnly
                                    ushort Descriptor = 0;
                                    if (GetParamDescriptor(edsName, strParams, ref Descriptor))
                                    {
                                        ushort bitSetCheck = 0x10;
                                        bitSetCheck = (ushort)(Descriptor & 0x10);
                                        if (bitSetCheck == 0x10)
                                            parainfo.ReadOnly = true;
                                        else
                                            parainfo.ReadOnly = false;
                                    }
                                    else
                                        return false;


                                    if (!bIsOptionParam)
                                    {
                                        parainfo.IsCombo = false;
                                        parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                        parainfo.ValueArray.Clear();
                                    }
                                    else
                                    {
                                        parainfo.IsCombo = true;
                                        parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                        parainfo.ValueArray.Clear();
                                        foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                            parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                    }
                                    p.Params = new System.Collections.Generic.List<ParamInfo>();
                                    p.Params.Add(parainfo);
                                    p.AssembName = "";
                                    paramSets.Add(p);
                                }
                            }
                            else if (strParams.Substring(0, 5) == "Assem")
                            {
                                System.Collections.Generic.List<string> allStrB = new System.Collections.Generic.List<string>();
                                edsParser.ReadStringList(edsName, "Assembly", strParams, ref allStrB);
                                int count1 = allStrB.Count;
                                int count1BitSize = (count1 - 6) / 2;
                                // One set per nested assembly. Its members must each contain
                                // "Param", or the call returns false.
                                p.Params = new System.Collections.Generic.List<ParamInfo>();
                                p.AssembName = "";

                                for (int j = 0; j < count1BitSize; j++)
                                {
                                    string strParams1 = allStrB[7 + j * 2];
                                    string strB1 = allStrB[6 + j * 2];
                                    if (strParams1.Contains("Param"))
                                    {
                                        string maxVal = "0", minVal = "0", paraName = "";
                                        int defaultVal = 0;
                                        GetParamValue(edsName, strParams1, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                        {
                                            string maxEnumStr = "Enum" + strParams1.Substring(5, strParams1.Length - 5);
                                            System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                                new System.Collections.Generic.Dictionary<ushort, string>();
                                            bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                            // if not exist 
                                            ParamInfo parainfo = new ParamInfo();

                                            parainfo.Name = paraName;
                                            parainfo.BitSize = System.Convert.ToUInt32(strB1);
                                            parainfo.DValue = defaultVal;
                                            parainfo.Max = maxVal;
                                            parainfo.Min = minVal;
                                            parainfo.CurrValue = defaultVal;

                                            //ReadOnly
                                            ushort Descriptor = 0;
                                            if (GetParamDescriptor(edsName, strParams1, ref Descriptor))
                                            {
                                                ushort bitSetCheck = 0x10;
                                                bitSetCheck = (ushort)(Descriptor & 0x10);
                                                if (bitSetCheck == 0x10)
                                                    parainfo.ReadOnly = true;
                                                else
                                                    parainfo.ReadOnly = false;
                                            }
                                            else
                                                return false;


                                            if (!bIsOptionParam)
                                            {
                                                parainfo.IsCombo = false;
                                                parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                parainfo.ValueArray.Clear();
                                            }
                                            else
                                            {
                                                parainfo.IsCombo = true;
                                                parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                parainfo.ValueArray.Clear();
                                                foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                                    parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                            }
                                            p.Params.Add(parainfo);
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                paramSets.Add(p);
                            }
                        }
                        // The Assem branch returns here. The Proxy branch below falls through to
                        // the final return instead.
                        return true;
                    }
                    else if (assem_T_O_Format.Contains("Proxy"))
                    {
                        // An assembly key containing "Proxy" is read from ownerEDSPath, and its
                        // members are visited in order.
                        System.Collections.Generic.List<string> connectionFormat_A_T_O = new System.Collections.Generic.List<string>();
                        edsParser.ReadStringList(ownerEDSPath, "Assembly", assem_T_O_Format, ref connectionFormat_A_T_O);
                        int count3T_O = connectionFormat_A_T_O.Count;
                        int assemBitSize = (count3T_O - 6) / 2;

                        for (int i = 0; i < assemBitSize; i++)
                        {
                            p = new ParamSet();
                            //EX:"ProxyParam0x019F1Low 0x80"
                            if (connectionFormat_A_T_O[7 + i * 2].Contains("Proxy"))
                            {

                                string proxyKey = connectionFormat_A_T_O[7 + i * 2];
                                string proxyStrAssem = "";
                                System.Collections.Generic.List<string> proxyFormat;
                                // This is the same chain walk as in the owner-path GetAssemValue.
                                // proxyKey ends as the last Proxy key whose field 6 names
                                // something else.
                                while (true)
                                {
                                    proxyFormat = new System.Collections.Generic.List<string>();
                                    edsParser.ReadStringList(ownerEDSPath, "Assembly", proxyKey, ref proxyFormat);
                                    if (!proxyFormat[6].Contains("Proxy"))
                                        break;
                                    proxyKey = proxyFormat[6];
                                }
                                proxyStrAssem = proxyFormat[6];

                                if (proxyStrAssem.Contains("ModuleMemberList"))
                                {
                                    // The parser is fetched again. Because it is the shared
                                    // instance, reading continues on the same object.
                                    edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                                    System.Collections.Generic.List<string> connectionFormat2 = new System.Collections.Generic.List<string>();

                                    if (proxyKey.Contains("Proxy"))
                                    {
                                        // For example, "ProxyAssem3" becomes "ProxiedAssem3", as
                                        // in FindProxtAssem, and is looked up in the module file.
                                        proxyKey = proxyKey.Replace("Proxy", "");
                                        proxyKey = "Proxied" + proxyKey;
                                    }

                                    edsParser.ReadStringList(edsName, "Assembly", proxyKey, ref connectionFormat2);
                                    int proxied_count = connectionFormat2.Count;
                                    int proxied_assemBitSize = (proxied_count - 6) / 2;

                                    for (int j = 0; j < proxied_assemBitSize; j++)
                                    {
                                        // Each module member gets its own ParamSet, while the
                                        // members of a nested Assem are grouped into one set.
                                        p = new ParamSet();
                                        string strParams = connectionFormat2[7 + j * 2];
                                        string strB = connectionFormat2[6 + j * 2];
                                        // The tests here use Contains, so the branch is chosen by
                                        // whether "Param" or "Assem" appears anywhere in the
                                        // member key.
                                        if (strParams.Contains("Param"))
                                        {
                                            string maxVal = "0", minVal = "0", paraName = "";
                                            int defaultVal = 0;
                                            GetParamValue(edsName, strParams, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                            {
                                                string maxEnumStr = "Enum" + strParams.Substring(5, strParams.Length - 5);
                                                System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                                    new System.Collections.Generic.Dictionary<ushort, string>();
                                                bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                                // if not exist 
                                                ParamInfo parainfo = new ParamInfo();

                                                parainfo.Name = paraName;
                                                parainfo.BitSize = System.Convert.ToUInt32(strB);
                                                parainfo.DValue = defaultVal;
                                                parainfo.Max = maxVal;
                                                parainfo.Min = minVal;
                                                parainfo.CurrValue = defaultVal;

                                                //ReadOnly
                                                ushort Descriptor = 0;
                                                if (GetParamDescriptor(edsName, strParams, ref Descriptor))
                                                {
                                                    ushort bitSetCheck = 0x10;
                                                    bitSetCheck = (ushort)(Descriptor & 0x10);
                                                    if (bitSetCheck == 0x10)
                                                        parainfo.ReadOnly = true;
                                                    else
                                                        parainfo.ReadOnly = false;
                                                }
                                                else
                                                    return false;


                                                if (!bIsOptionParam)
                                                {
                                                    parainfo.IsCombo = false;
                                                    parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                    parainfo.ValueArray.Clear();
                                                }
                                                else
                                                {
                                                    parainfo.IsCombo = true;
                                                    parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                    parainfo.ValueArray.Clear();
                                                    foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                                        parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                                }
                                                p.Params = new System.Collections.Generic.List<ParamInfo>();
                                                p.Params.Add(parainfo);
                                                p.AssembName = "";
                                                paramSets.Add(p);
                                            }
                                        }
                                        else if (strParams.Contains("Assem"))
                                        {
                                            System.Collections.Generic.List<string> allStrB = new System.Collections.Generic.List<string>();
                                            // The nested module assembly is read from edsName, and
                                            // its members must start with "Param" or the call
                                            // returns false.
                                            edsParser.ReadStringList(edsName, "Assembly", strParams, ref allStrB);
                                            int count1 = allStrB.Count;
                                            int count1BitSize = (count1 - 6) / 2;
                                            p.Params = new System.Collections.Generic.List<ParamInfo>();
                                            p.AssembName = "";

                                            for (int k = 0; k < count1BitSize; k++)
                                            {
                                                string strParams1 = allStrB[7 + k * 2];
                                                string strB1 = allStrB[6 + k * 2];
                                                if (strParams1.Substring(0, 5) == "Param")
                                                {
                                                    string maxVal1 = "0", minVal1 = "0", paraName1 = "";
                                                    int defaultVal1 = 0;
                                                    GetParamValue(edsName, strParams1, ref minVal1, ref maxVal1, ref defaultVal1, ref paraName1);
                                                    {
                                                        string maxEnumStr1 = "Enum" + strParams1.Substring(5, strParams1.Length - 5);
                                                        System.Collections.Generic.Dictionary<ushort, string> EnumData1 =
                                                            new System.Collections.Generic.Dictionary<ushort, string>();
                                                        bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr1, ref EnumData1);
                                                        // if not exist 
                                                        ParamInfo parainfo = new ParamInfo();

                                                        parainfo.Name = paraName1;
                                                        parainfo.BitSize = System.Convert.ToUInt32(strB1);
                                                        parainfo.DValue = defaultVal1;
                                                        parainfo.Max = maxVal1;
                                                        parainfo.Min = minVal1;
                                                        parainfo.CurrValue = defaultVal1;

                                                        //ReadOnly
                                                        ushort Descriptor1 = 0;
                                                        if (GetParamDescriptor(edsName, strParams1, ref Descriptor1))
                                                        {
                                                            ushort bitSetCheck1 = 0x10;
                                                            bitSetCheck1 = (ushort)(Descriptor1 & 0x10);
                                                            if (bitSetCheck1 == 0x10)
                                                                parainfo.ReadOnly = true;
                                                            else
                                                                parainfo.ReadOnly = false;
                                                        }
                                                        else
                                                            return false;

                                                        if (!bIsOptionParam)
                                                        {
                                                            parainfo.IsCombo = false;
                                                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                            parainfo.ValueArray.Clear();
                                                        }
                                                        else
                                                        {
                                                            parainfo.IsCombo = true;
                                                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                            parainfo.ValueArray.Clear();
                                                            foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData1)
                                                                parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                                        }
                                                        p.Params.Add(parainfo);
                                                    }
                                                }
                                                else
                                                {
                                                    return false;
                                                }
                                            }
                                            paramSets.Add(p);
                                        }
                                        else
                                        {
                                            // A member that is neither a Param nor an Assem
                                            // becomes an unnamed placeholder of the given bit
                                            // size, with zero values.
                                            ParamInfo parainfo = new ParamInfo();
                                            parainfo.Name = "";
                                            parainfo.BitSize = System.Convert.ToUInt32(strB);
                                            parainfo.DValue = 0;
                                            parainfo.Max = "0";
                                            parainfo.Min = "0";
                                            parainfo.CurrValue = 0;
                                            p.Params = new System.Collections.Generic.List<ParamInfo>();
                                            p.Params.Add(parainfo);
                                            p.AssembName = "";
                                            paramSets.Add(p);
                                        }
                                    }
                                    // continue skips the owner member's own handling below,
                                    // because the module's members have already been added in its
                                    // place.
                                    continue;

                                }

                                // This point is reached when a Proxy chain does not end in a
                                // module member list. The owner member's own key is then used, and
                                // it must begin with "Param" or "Assem", or the call returns
                                // false.
                                string e = connectionFormat_A_T_O[7 + i * 2];
                                string strB2 = connectionFormat_A_T_O[6 + i * 2];
                                if (e.Substring(0, 5) == "Param")
                                {
                                    string maxVal = "0", minVal = "0", paraName = "";
                                    int defaultVal = 0;
                                    // Even for an owner-assembly member, the parameter's values
                                    // are read from edsName, the module file.
                                    GetParamValue(edsName, e, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                    {
                                        string maxEnumStr = "Enum" + e.Substring(5, e.Length - 5);
                                        System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                            new System.Collections.Generic.Dictionary<ushort, string>();
                                        bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                        // if not exist 
                                        ParamInfo parainfo = new ParamInfo();

                                        parainfo.Name = paraName;
                                        parainfo.BitSize = System.Convert.ToUInt32(strB2);
                                        parainfo.DValue = defaultVal;
                                        parainfo.Max = maxVal;
                                        parainfo.Min = minVal;
                                        parainfo.CurrValue = defaultVal;

                                        //ReadOnly
                                        ushort Descriptor = 0;
                                        if (GetParamDescriptor(edsName, e, ref Descriptor))
                                        {
                                            ushort bitSetCheck = 0x10;
                                            bitSetCheck = (ushort)(Descriptor & 0x10);
                                            if (bitSetCheck == 0x10)
                                                parainfo.ReadOnly = true;
                                            else
                                                parainfo.ReadOnly = false;
                                        }
                                        else
                                            return false;


                                        if (!bIsOptionParam)
                                        {
                                            parainfo.IsCombo = false;
                                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                            parainfo.ValueArray.Clear();
                                        }
                                        else
                                        {
                                            parainfo.IsCombo = true;
                                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                            parainfo.ValueArray.Clear();
                                            foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                                parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                        }
                                        p.Params = new System.Collections.Generic.List<ParamInfo>();
                                        p.Params.Add(parainfo);
                                        p.AssembName = "";
                                        paramSets.Add(p);
                                    }
                                }
                                else if (e.Substring(0, 5) == "Assem")
                                {
                                    System.Collections.Generic.List<string> allStrB = new System.Collections.Generic.List<string>();
                                    // A nested Assem key found in the owner assembly is read from
                                    // edsName, not from ownerEDSPath.
                                    edsParser.ReadStringList(edsName, "Assembly", e, ref allStrB);
                                    int count1 = allStrB.Count;
                                    int count1BitSize = (count1 - 6) / 2;
                                    p.Params = new System.Collections.Generic.List<ParamInfo>();
                                    p.AssembName = "";

                                    for (int j = 0; j < count1BitSize; j++)
                                    {
                                        string strParams1 = allStrB[7 + j * 2];
                                        string strB = allStrB[6 + j * 2];
                                        if (strParams1.Substring(0, 5) == "Param")
                                        {
                                            string maxVal = "0", minVal = "0", paraName = "";
                                            int defaultVal = 0;
                                            GetParamValue(edsName, strParams1, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                            {
                                                string maxEnumStr = "Enum" + strParams1.Substring(5, strParams1.Length - 5);
                                                System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                                    new System.Collections.Generic.Dictionary<ushort, string>();
                                                bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                                // if not exist 
                                                ParamInfo parainfo = new ParamInfo();

                                                parainfo.Name = paraName;
                                                parainfo.BitSize = System.Convert.ToUInt32(strB);
                                                parainfo.DValue = defaultVal;
                                                parainfo.Max = maxVal;
                                                parainfo.Min = minVal;
                                                parainfo.CurrValue = defaultVal;

                                                //ReadOnly
                                                ushort Descriptor = 0;
                                                if (GetParamDescriptor(edsName, strParams1, ref Descriptor))
                                                {
                                                    ushort bitSetCheck = 0x10;
                                                    bitSetCheck = (ushort)(Descriptor & 0x10);
                                                    if (bitSetCheck == 0x10)
                                                        parainfo.ReadOnly = true;
                                                    else
                                                        parainfo.ReadOnly = false;
                                                }
                                                else
                                                    return false;


                                                if (!bIsOptionParam)
                                                {
                                                    parainfo.IsCombo = false;
                                                    parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                    parainfo.ValueArray.Clear();
                                                }
                                                else
                                                {
                                                    parainfo.IsCombo = true;
                                                    parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                    parainfo.ValueArray.Clear();
                                                    foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                                        parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                                }
                                                p.Params.Add(parainfo);
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    paramSets.Add(p);
                                }
                                else
                                {
                                    // Any other owner member key ends the call with false, keeping
                                    // the sets built so far.
                                    return false;
                                }
                            }
                            else
                            {
                                // Members without "Proxy" are listed in the owner assembly, but
                                // their Params and Assembly entries are still looked up in
                                // edsName.
                                string strStr = connectionFormat_A_T_O[7 + i * 2];
                                string strB = connectionFormat_A_T_O[6 + i * 2];

                                if (strStr.Substring(0, 5) == "Param")
                                {
                                    string maxVal = "0", minVal = "0", paraName = "";
                                    int defaultVal = 0;
                                    GetParamValue(edsName, strStr, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                    {
                                        string maxEnumStr = "Enum" + strStr.Substring(5, strStr.Length - 5);
                                        System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                            new System.Collections.Generic.Dictionary<ushort, string>();
                                        bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                        // if not exist 
                                        ParamInfo parainfo = new ParamInfo();

                                        parainfo.Name = paraName;
                                        parainfo.BitSize = System.Convert.ToUInt32(strB);
                                        parainfo.DValue = defaultVal;
                                        parainfo.Max = maxVal;
                                        parainfo.Min = minVal;
                                        parainfo.CurrValue = defaultVal;

                                        //ReadOnly
                                        ushort Descriptor = 0;
                                        if (GetParamDescriptor(edsName, strStr, ref Descriptor))
                                        {
                                            ushort bitSetCheck = 0x10;
                                            bitSetCheck = (ushort)(Descriptor & 0x10);
                                            if (bitSetCheck == 0x10)
                                                parainfo.ReadOnly = true;
                                            else
                                                parainfo.ReadOnly = false;
                                        }
                                        else
                                            return false;


                                        if (!bIsOptionParam)
                                        {
                                            parainfo.IsCombo = false;
                                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                            parainfo.ValueArray.Clear();
                                        }
                                        else
                                        {
                                            parainfo.IsCombo = true;
                                            parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                            parainfo.ValueArray.Clear();
                                            foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                                parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                        }
                                        p.Params = new System.Collections.Generic.List<ParamInfo>();
                                        p.Params.Add(parainfo);
                                        p.AssembName = "";
                                        paramSets.Add(p);
                                    }
                                }
                                else if (strStr.Substring(0, 5) == "Assem")
                                {
                                    System.Collections.Generic.List<string> allStrB = new System.Collections.Generic.List<string>();
                                    // The nested assembly's members are grouped into one ParamSet,
                                    // as in the other Assem branches.
                                    edsParser.ReadStringList(edsName, "Assembly", strStr, ref allStrB);
                                    int count1 = allStrB.Count;
                                    int count1BitSize = (count1 - 6) / 2;
                                    p.Params = new System.Collections.Generic.List<ParamInfo>();
                                    p.AssembName = "";

                                    for (int j = 0; j < count1BitSize; j++)
                                    {
                                        string strParams1 = allStrB[7 + j * 2];
                                        string strB1 = allStrB[6 + j * 2];
                                        if (strParams1.Substring(0, 5) == "Param")
                                        {
                                            string maxVal = "0", minVal = "0", paraName = "";
                                            int defaultVal = 0;
                                            GetParamValue(edsName, strParams1, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                                            {
                                                string maxEnumStr = "Enum" + strParams1.Substring(5, strParams1.Length - 5);
                                                System.Collections.Generic.Dictionary<ushort, string> EnumData =
                                                    new System.Collections.Generic.Dictionary<ushort, string>();
                                                bool bIsOptionParam = GetEnumValue(edsName, maxEnumStr, ref EnumData);
                                                // if not exist 
                                                ParamInfo parainfo = new ParamInfo();

                                                parainfo.Name = paraName;
                                                parainfo.BitSize = System.Convert.ToUInt32(strB1);
                                                parainfo.DValue = defaultVal;
                                                parainfo.Max = maxVal;
                                                parainfo.Min = minVal;
                                                parainfo.CurrValue = defaultVal;

                                                //ReadOnly
                                                ushort Descriptor = 0;
                                                if (GetParamDescriptor(edsName, strParams1, ref Descriptor))
                                                {
                                                    ushort bitSetCheck = 0x10;
                                                    bitSetCheck = (ushort)(Descriptor & 0x10);
                                                    if (bitSetCheck == 0x10)
                                                        parainfo.ReadOnly = true;
                                                    else
                                                        parainfo.ReadOnly = false;
                                                }
                                                else
                                                    return false;


                                                if (!bIsOptionParam)
                                                {
                                                    parainfo.IsCombo = false;
                                                    parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                    parainfo.ValueArray.Clear();
                                                }
                                                else
                                                {
                                                    parainfo.IsCombo = true;
                                                    parainfo.ValueArray = new System.Collections.Generic.Dictionary<ushort, string>();
                                                    parainfo.ValueArray.Clear();
                                                    foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                                                        parainfo.ValueArray.Add(kvp.Key, kvp.Value);
                                                }
                                                p.Params.Add(parainfo);
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    paramSets.Add(p);

                                }
                                else
                                {
                                    // A member key that is neither Param nor Assem here ends the
                                    // call, unlike the first branch of this overload, which passes
                                    // over such members.
                                    return false;
                                }

                            }
                        }
                    }
                    #endregion
                }
                // The Proxy branch reaches this point after walking every member. The Assem branch
                // has already returned above.
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Translates device-type names into enum values through the configuration assembly in
        /// field 11. Both outputs are zeroed first, so on false they read 0.
        /// </summary>
        public bool GetConfigData_SlaveDevTypeToValue(string edsName, string connectionKey,
        string inDevType, string outDevType, ref ushort inDevTypeValue, ref ushort outDevTypeValue)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string configFormat = connectionFormat[10];
            string assem_T_O = connectionFormat[11];

            inDevTypeValue = 0;
            outDevTypeValue = 0;
            if (assem_T_O == "")
            {
                return false;
            }
            else// have assem_T_O
            {
                // Text in field 11 shorter than five characters throws, because there is no try.
                if (assem_T_O.Substring(0, 5) != "Assem")
                    return false;
                else
                    return GetAssem_InOutDevValue(edsName, assem_T_O, inDevType, outDevType,
                        ref inDevTypeValue, ref outDevTypeValue);
            }
        }
        /// <summary>
        /// Looks up each name among the enum labels of the input and output device-type parameters
        /// and returns its value. For example, with the fields "0", "X", "1", "D", the name "D"
        /// gives 1.
        /// </summary>
        public bool GetAssem_InOutDevValue(string edsName, string assemKey,
            string inDevType, string outDevType, ref ushort inDevTypeValue, ref ushort outDevTypeValue)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Assembly", assemKey, ref connectionFormat);
            int count = connectionFormat.Count;

            int assemBitSize = (count - 6) / 2;
            // Exactly six members are required. The input device-type parameter is at field 7 and
            // the output one at field 13.
            if (assemBitSize != 6)
                return false;
            string strParaInDevType = connectionFormat[7];
            string strParaOutDevType = connectionFormat[13];
            // The enum key is built from the member key. For example, "Param20" becomes "Enum20".
            string maxInEnumStr = "Enum" + strParaInDevType.Substring(5, strParaInDevType.Length - 5);
            string maxOutEnumStr = "Enum" + strParaOutDevType.Substring(5, strParaOutDevType.Length - 5);

            bool bFind = false;
            System.Collections.Generic.Dictionary<ushort, string> EnumData =
                new System.Collections.Generic.Dictionary<ushort, string>();

            // A null device type is skipped, and its value stays 0.
            if (inDevType != null)
            {
                bFind = false;
                bool bIsOptionParam = GetEnumValue(edsName, maxInEnumStr, ref EnumData);
                if (!bIsOptionParam)
                    return false;
                else
                {
                    foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                    {
                        // The comparison is exact and case-sensitive. GetConfigData passes
                        // upper-case names, so the labels must be upper case to match.
                        if (kvp.Value == inDevType)
                        {
                            bFind = true;
                            inDevTypeValue = kvp.Key;
                            break;
                        }
                    }
                    // A missing input name returns false before the output is tried, so
                    // outDevTypeValue stays 0.
                    if (!bFind)
                        return false;
                }
            }
            if (outDevType != null)
            {
                bFind = false;
                // EnumData is reused. GetEnumValue clears it before it is refilled.
                bool bIsOptionParam = GetEnumValue(edsName, maxOutEnumStr, ref EnumData);
                if (!bIsOptionParam)
                    return false;
                else
                {
                    foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                    {
                        if (kvp.Value == outDevType)
                        {
                            // The first label that matches wins. A later duplicate label is never
                            // reached.
                            bFind = true;
                            outDevTypeValue = kvp.Key;
                            break;
                        }
                    }
                    if (!bFind)
                        return false;
                }


            }
            return true;
        }

        /// <summary>
        /// Does the reverse of GetConfigData_SlaveDevTypeToValue, turning enum values back into
        /// label text through the assembly in field 11. The ref strings keep the caller's text on
        /// an early false.
        /// </summary>
        public bool GetConfigData_ValueToMasterDevType(string edsName, string connectionKey,
        ref string inDevType, ref string outDevType, ushort inDevTypeValue, ushort outDevTypeValue)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            int count = connectionFormat.Count;
            string configFormat = connectionFormat[10];
            string assem_T_O = connectionFormat[11];

            if (assem_T_O == "")
            {
                return false;
            }
            else// have assem_T_O
            {
                if (assem_T_O.Substring(0, 5) != "Assem")
                    return false;
                else
                    return GetAssem_InOutDevType(edsName, assem_T_O, ref inDevType, ref outDevType,
                        inDevTypeValue, outDevTypeValue);
            }
        }
        /// <summary>
        /// Both lookups always run, because there is no null skip here. If the input value is found
        /// and the output value is not, inDevType is already set when false is returned.
        /// </summary>
        public bool GetAssem_InOutDevType(string edsName, string assemKey,
            ref string inDevType, ref string outDevType, ushort inDevTypeValue, ushort outDevTypeValue)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Assembly", assemKey, ref connectionFormat);
            int count = connectionFormat.Count;

            int assemBitSize = (count - 6) / 2;
            if (assemBitSize != 6)
                return false;
            string strParaInDevType = connectionFormat[7];
            string strParaOutDevType = connectionFormat[13];
            string maxInEnumStr = "Enum" + strParaInDevType.Substring(5, strParaInDevType.Length - 5);
            string maxOutEnumStr = "Enum" + strParaOutDevType.Substring(5, strParaOutDevType.Length - 5);

            bool bFind = false;
            System.Collections.Generic.Dictionary<ushort, string> EnumData =
                new System.Collections.Generic.Dictionary<ushort, string>();

            bool bIsOptionParam = GetEnumValue(edsName, maxInEnumStr, ref EnumData);
            if (!bIsOptionParam)
                return false;
            else
            {
                foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                {
                    // For example, with the pairs "0", "X", "1", "D", a value of 1 gives "D". A
                    // value absent from the enum returns false.
                    if (kvp.Key == inDevTypeValue)
                    {
                        bFind = true;
                        inDevType = kvp.Value;
                        break;
                    }
                }
                if (!bFind)
                    return false;
            }

            // bFind is reset so the output search cannot inherit a success from the input search.
            bFind = false;
            {
                bool bIsOptionParamx = GetEnumValue(edsName, maxOutEnumStr, ref EnumData);
                if (!bIsOptionParamx)
                    return false;
                else
                {
                    foreach (System.Collections.Generic.KeyValuePair<ushort, string> kvp in EnumData)
                    {
                        if (kvp.Key == outDevTypeValue)
                        {
                            bFind = true;
                            outDevType = kvp.Value;
                            break;
                        }
                    }
                    if (!bFind)
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True when any entry of the Port section has a field exactly equal to "Backplane". An
        /// empty section or no match gives false.
        /// </summary>
        public bool PortUsed(string edsName)
        {
            System.Collections.Generic.List<string> allKeyList = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadAllKeys(edsName, "Port", ref allKeyList);
            if (allKeyList.Count != 0)
            {
                foreach (string s in allKeyList)
                {
                    Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser2 = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                    System.Collections.Generic.List<string> portlist = new System.Collections.Generic.List<string>();
                    edsParser2.ReadStringList(edsName, "Port", s, ref portlist);
                    // List.Contains compares whole fields, so "Backplane1" or "backplane" does not
                    // count.
                    if (portlist.Contains("Backplane"))
                        return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads the first space-separated token of field 14. For example, "01 SLOT_MINUS_ONE"
        /// gives true and "00 ..." gives false, and there is no try, so a short entry throws.
        /// </summary>
        public bool RTUPortUsed(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            // The connection counts as using the port when the first token of field 14 is "01".
            string[] str_Check_Unconnectable = connectionFormat[14].Split(' ');
            if (str_Check_Unconnectable[0] == "01")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Owner-path form that reads field 14 of the owner's ProxyConnect entry for a proxied key.
        /// </summary>
        public bool RTUPortUsed(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);

            string[] str_Check_Unconnectable = connectionFormat[14].Split(' ');
            if (str_Check_Unconnectable[0] == "01")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Returns 0 when no Port entry names Backplane. A last field that is not a number throws.
        /// </summary>
        public ushort PortPort(string edsName)
        {
            ushort returnPort = 0;
            System.Collections.Generic.List<string> allKeyList = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadAllKeys(edsName, "Port", ref allKeyList);
            foreach (string s in allKeyList)
            {
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser2 = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                System.Collections.Generic.List<string> portlist = new System.Collections.Generic.List<string>();
                edsParser2.ReadStringList(edsName, "Port", s, ref portlist);
                // When more than one Backplane entry exists, the last one wins. The port number is
                // the last field of that entry.
                if (portlist.Contains("Backplane"))
                    returnPort = System.Convert.ToUInt16(portlist.ToArray()[portlist.Count - 1]);
            }
            return returnPort;
        }
        /// <summary>
        /// True only when the Modular section has both a Width key and a Rack key, each of those
        /// keys has a non-blank value, and some Device Classification entry has a field exactly
        /// equal to "EtherNetIP".
        /// </summary>
        public bool isRTUModular(string edsName)
        {
            System.Collections.Generic.List<string> allKeyList = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadAllKeys(edsName, "Modular", ref allKeyList);
            if (allKeyList.Count != 0)
            {
                if (allKeyList.Exists(x => x.Contains("Width")))
                {
                    if (allKeyList.Exists(x => x.Contains("Rack")))
                    {
                        foreach (string s in allKeyList)
                        {
                            if (s.Contains("Width") || s.Contains("Rack"))
                            {
                                string modularStr = "";
                                edsParser.ReadString(edsName, "Modular", s, "", out modularStr);
                                // A single blank Width or Rack value is enough to rule the device
                                // out, even if other keys are filled.
                                if (string.IsNullOrWhiteSpace(modularStr))
                                    return false;
                            }
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
                System.Collections.Generic.List<string> allKeyList2 = new System.Collections.Generic.List<string>();
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser2 = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser2.ReadAllKeys(edsName, "Device Classification", ref allKeyList2);
                if (allKeyList2.Count != 0)
                {
                    foreach (string s in allKeyList2)
                    {
                        System.Collections.Generic.List<string> portlist = new System.Collections.Generic.List<string>();
                        edsParser2.ReadStringList(edsName, "Device Classification", s, ref portlist);

                        // The match is exact, so a field of "EtherNet/IP" or "EtherNetIP " does
                        // not count.
                        if (portlist.Contains("EtherNetIP"))
                            return true;
                    }
                    return false;
                }
                else
                    return false;

            }
            else
                return false;
        }

        /// <summary>
        /// configDataArray is not written. The result only says whether field 11 of the entry,
        /// taken from the owner file for a proxied key, names a configuration assembly.
        /// </summary>
        public bool GetConfigData(string edsName, ref byte[] configDataArray, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);


            string assem_O_T_Format = "";
            int count = connectionFormat.Count;
            string configType = connectionFormat[10];
            assem_O_T_Format = connectionFormat[11];
            // Whitespace-only counts as missing, which is unlike GetConfigSize, where only ""
            // does.
            if (String.IsNullOrWhiteSpace(assem_O_T_Format))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Reads the second token of field 14. For example, "01 SLOT_MINUS_ONE" gives true and "01
        /// NONE" gives false.
        /// </summary>
        public bool PortAddrMinusOne(string edsName, string connectionKey, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            string[] str_Check_Function = connectionFormat[14].Split(' ');
            // Field 14 needs at least two tokens, or the index here throws.
            if (str_Check_Function[1] == "SLOT_MINUS_ONE")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Single-file form of the same field-14 test, with no key rewrite.
        /// </summary>
        public bool PortAddrMinusOne(string edsName, string connectionKey)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsName, "Connection Manager", connectionKey, ref connectionFormat);
            string[] str_Check_Function = connectionFormat[14].Split(' ');
            if (str_Check_Function[1] == "SLOT_MINUS_ONE")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Fills value with the lower or upper limit for a data-type code when a Params entry
        /// leaves the limit empty. A code not listed here leaves value as the caller passed it.
        /// </summary>
        private void CreateMinMaxValue(string dataType, bool isMin, ref string value)
        {
            // Replace acts on every "0X" in the text. For example, "0xc3" becomes "0XC3" and then
            // "0xC3", so it matches regardless of case.
            string upperType = dataType.ToUpper().Replace("0X", "0x");
            // The data type is converted to upper case with a lower-case "0x" prefix, so it
            // matches these literals.
            if (upperType == "0xC1")
            {
                // Each branch sets only the one side asked for. A call with isMin true never
                // touches the maximum.
                if (isMin)
                    value = "0";//minVal
                else
                    value = "1";//MaxVal
            }
            else if (upperType == "0xC2")
            {
                if (isMin)
                    value = "-128";
                else
                    value = "127";
            }
            else if (upperType == "0xC3")
            {
                if (isMin)
                    value = "-32768";
                else
                    value = "32767";
            }
            else if (upperType == "0xC4")
            {
                if (isMin)
                    value = "-2147483648";
                else
                    value = "2147483647";
            }
            else if (upperType == "0xC5")
            {
                if (isMin)
                    value = "-9223372036854775808";
                else
                    value = "9223372036854775807";
            }
            else if (upperType == "0xC6")
            {
                if (isMin)
                    value = "0";
                else
                    value = "255";
            }
            else if (upperType == "0xC7")
            {
                if (isMin)
                    value = "0";
                else
                    value = "65535";
            }
            else if (upperType == "0xC8")
            {
                if (isMin)
                    value = "0";
                else
                    value = "4294967295";
            }
            else if (upperType == "0xC9")
            {
                if (isMin)
                    value = "0";
                else
                    value = "18446744073709551615";
            }
            else if (upperType == "0xCA")
            {
                if (isMin)
                    value = "-16777216";
                else
                    value = "16777216";
            }
            else if (upperType == "0xCB")
            {
                if (isMin)
                    value = "-9007199254740992";
                else
                    value = "9007199254740992";
            }
            else if (upperType == "0xCC")
            {
                // This code gives "0" for both limits, so min and max come out equal.
                if (isMin)
                    value = "0";
                else
                    value = "0";
            }
            else if (upperType == "0xCD")
            {
                if (isMin)
                    value = "0";
                else
                    value = "65535";
            }
            else if (upperType == "0xCE")
            {
                if (isMin)
                    value = "0";
                else
                    value = "86399999";
            }
            else if (upperType == "0xCF")
            {
                if (isMin)
                    value = "0";
                else
                    value = "65535";
            }
            else if (upperType == "0xD0")
            {
                // Some codes give empty strings. A caller that later parses such a limit as a
                // number would throw on "".
                if (isMin)
                    value = "";
                else
                    value = "";
            }
            else if (upperType == "0xD1")
            {
                if (isMin)
                    value = "0";
                else
                    value = "255";
            }
            else if (upperType == "0xD2")
            {
                if (isMin)
                    value = "0";
                else
                    value = "65535";
            }
            else if (upperType == "0xD3")
            {
                if (isMin)
                    value = "0";
                else
                    value = "4294967295";
            }
            else if (upperType == "0xD4")
            {
                if (isMin)
                    value = "0";
                else
                    value = "18446744073709551615";
            }
            else if (upperType == "0xD5")
            {
                if (isMin)
                    value = "";
                else
                    value = "";
            }
            else if (upperType == "0xD6")
            {
                if (isMin)
                    value = "-2147483648";
                else
                    value = "2147483647";
            }
            else if (upperType == "0xD7")
            {
                if (isMin)
                    value = "-9223372036854775808";
                else
                    value = "9223372036854775807";
            }
            else if (upperType == "0xD8")
            {
                if (isMin)
                    value = "-32768";
                else
                    value = "32767";
            }
            else if (upperType == "0xD9")
            {
                if (isMin)
                    value = "";
                else
                    value = "";
            }
            else if (upperType == "0xDA")
            {
                if (isMin)
                    value = "";
                else
                    value = "";
            }
            else if (upperType == "0xDB")
            {
                if (isMin)
                    value = "-2147483648";
                else
                    value = "2147483647";
            }
            else if (upperType == "0xDC")
            {
                if (isMin)
                    value = "";
                else
                    value = "";
            }
            else if (upperType == "0xDD")
            {
                if (isMin)
                    value = "0";
                else
                    value = "65535";
            }
            else if (upperType == "0xDE")
            {
                if (isMin)
                    value = "";
                else
                    value = "";
            }

        }

        /// <summary>
        /// Always returns true. The key is copied from another node on the same line that targets
        /// slaveIP, and otherwise it is 1.
        /// </summary>
        public bool GetElectronicKey(string slaveIP, EIPBuilder.NetworkNode.BaseOperator eipOp,
EIPBuilder.NetworkNode.ConnectionInfo connInfo, ref ushort key)
        {
            // Only connections on the same line as connInfo are compared, so nodes on other lines
            // with the same IP are never considered.
            System.Collections.Generic.List<EIPBuilder.NetworkNode.ConnectionInfo> connectionList = eipOp.GetAllConnectionFromLine(connInfo.LineId);
            bool bExist = false;
            key = 0;
            foreach (EIPBuilder.NetworkNode.ConnectionInfo alreadyInfo in connectionList)
            {
                string destIP = EIPBuilder.Utility.DataHandling.IpUintToStr(alreadyInfo.PortIPAddr);
                // The other connection's IP is compared as dotted text, and the node being edited
                // is excluded so that it cannot copy its own key.
                if (destIP == slaveIP && alreadyInfo.NodeId != connInfo.NodeId)
                {
                    bExist = true;
                    EIPBuilder.NetworkNode.NodeInfo slaveInfo = eipOp.GetNode(alreadyInfo.NodeId);

                    // The key is copied from another node on the same line that uses the same
                    // destination IP. When there is no such node, the key is 1.
                    key = ((NodeEIP)slaveInfo.NodeBase).electronicKey;
                    break;
                }
            }
            if (!bExist)
            {
                key = 1;
            }
            return true;

        }

        public int CreateRTUIndex(string RTUEDSPath)
        {
            EIPBuilder.Utility.ProjectInfo.GetOperator();
            int tmpInt = 0;
            // When the file is missing, 0 is returned. Otherwise each identity field that cannot
            // be read adds 0 instead of failing.
            if (System.IO.File.Exists(RTUEDSPath))
            {
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                ushort uvendor = 0;

                GetVendor(RTUEDSPath, ref uvendor);

                ushort udevType = 0;
                GetDevType(RTUEDSPath, ref udevType);

                ushort uprodCode = 0;
                GetCode(RTUEDSPath, ref uprodCode);

                // elecKey 1 makes GetMajor add 0x80. For example, vendor 1, type 12, code 5,
                // MajRev 3 (giving 0x83, which is 131) and minor 2 add up to 151.
                ushort elecKey = 1;
                ushort umajor = 0;
                GetMajor(RTUEDSPath, ref umajor, elecKey);

                ushort uminor = 0;
                GetMinor(RTUEDSPath, ref uminor);


                // The five identity fields are added together, not combined as separate fields, so
                // different devices can produce the same index.
                tmpInt = uvendor + udevType + uprodCode + umajor + uminor;

            }
            return tmpInt;
        }

        //使用情形 只有SLC產生corrinx的時候使用
        public bool isAdjustLength(bool iso2t, string edsPath, string connectionKey
            , ref int LengthMin, ref int LengthMax
, string ownerEDSPath)
        {
            // Both lengths are reset to 0 first, so every false return leaves them at 0.
            LengthMin = 0;
            LengthMax = 0;
            bool Adjust = true;
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
                edsParser.ReadStringList(edsPath, "Connection Manager", connectionKey, ref connectionFormat);

            string exitAddress;
            // iso2t chooses field 3 for the O->T direction and field 6 for the T->O direction, the
            // same size fields that GetO2T_Size and GetT2O_Size read.
            if (iso2t)
                exitAddress = connectionFormat[3];
            else
                exitAddress = connectionFormat[6];
            // Contains also matches "ProxyParam3", and the owner-path GetParamValue then reads it
            // from ownerEDSPath.
            if (exitAddress.Contains("Param"))
            {
                Adjust = true;
                int defaultVal;
                string minVal, maxVal, paraName;
                minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                GetParamValue(edsPath, exitAddress, ref minVal, ref maxVal, ref defaultVal, ref paraName, ownerEDSPath);
                // A limit beyond int range, such as "4294967295" from CreateMinMaxValue, makes
                // Convert.ToInt32 throw, and nothing here catches it.
                LengthMin = System.Convert.ToInt32(minVal);
                LengthMax = System.Convert.ToInt32(maxVal);
                return Adjust;
            }
            else if (String.IsNullOrWhiteSpace(exitAddress))
            {
                // Both blank and fixed sizes return false, with both lengths left at 0.
                return false;
            }
            else
            {
                Adjust = false;
                return Adjust;
            }
        }
        /// <summary>
        /// Single-file form. The Param is resolved in edsPath alone.
        /// </summary>
        public bool isAdjustLength(bool iso2t, string edsPath, string connectionKey
            , ref int LengthMin, ref int LengthMax)
        {
            LengthMin = 0;
            LengthMax = 0;
            bool Adjust = true;
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsPath, "Connection Manager", connectionKey, ref connectionFormat);

            string exitAddress;
            if (iso2t)
                exitAddress = connectionFormat[3];
            else
                exitAddress = connectionFormat[6];
            if (exitAddress.Contains("Param"))
            {
                Adjust = true;
                int defaultVal;
                string minVal, maxVal, paraName;
                minVal = "0"; maxVal = "0"; defaultVal = 0; paraName = "";
                // For example, a Param with minimum "1" and maximum "500" gives LengthMin 1 and
                // LengthMax 500, and the result is true.
                GetParamValue(edsPath, exitAddress, ref minVal, ref maxVal, ref defaultVal, ref paraName);
                LengthMin = System.Convert.ToInt32(minVal);
                LengthMax = System.Convert.ToInt32(maxVal);
                return Adjust;
            }
            else if (String.IsNullOrWhiteSpace(exitAddress))
            {
                return false;
            }
            else
            {
                Adjust = false;
                return Adjust;
            }
        }

        public bool isEnumParam(bool iso2t, string edsPath, string connectionKey
            , ref System.Collections.Generic.List<string> enumStringList)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsPath, "Connection Manager", connectionKey, ref connectionFormat);

            string exitAddress;
            if (iso2t)
                exitAddress = connectionFormat[3];
            else
                exitAddress = connectionFormat[6];
            // Contains also matches "ProxyParam3", and the Replace below turns that into
            // "ProxyEnum3".
            if (exitAddress.Contains("Param"))
            {
                System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
                // The enum key is the parameter key with "Param" replaced by "Enum". Only the even
                // positions, which hold the values, are returned.
                exitAddress = exitAddress.Replace("Param", "Enum");
                edsParser.ReadStringList(edsPath, "Params", exitAddress, ref SomeStirngs);
                if (SomeStirngs.Count == 0)
                    return false;
                // The caller's list is replaced only when an Enum entry exists. On false the old
                // list is left as it was.
                enumStringList = new System.Collections.Generic.List<string>();
                // For example, the fields "0", "Off", "1", "On" give ["0", "1"], the values
                // without their labels.
                for (int i = 0; i < SomeStirngs.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        enumStringList.Add(SomeStirngs[i]);
                    }

                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The connection entry may come from either file, but the Enum entry is always read from
        /// ownerEDSPath.
        /// </summary>
        public bool isEnumParam(bool iso2t, string edsPath, string connectionKey
            , ref System.Collections.Generic.List<string> enumStringList, string ownerEDSPath)
        {
            System.Collections.Generic.List<string> connectionFormat = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();

            if (connectionKey.Contains("ProxiedConnect"))
            {
                connectionKey = connectionKey.Replace("ProxiedConnect", "");
                connectionKey = "ProxyConnect" + connectionKey;
                edsParser.ReadStringList(ownerEDSPath, "Connection Manager", connectionKey, ref connectionFormat);
            }
            else
            {
                edsParser.ReadStringList(edsPath, "Connection Manager", connectionKey, ref connectionFormat);
            }

            string exitAddress;
            // Like the single-file overload, the proxied overload reads fields 3 and 6.
            if (iso2t)
                exitAddress = connectionFormat[3];
            else
                exitAddress = connectionFormat[6];
            if (exitAddress.Contains("Param"))
            {
                System.Collections.Generic.List<string> SomeStirngs = new System.Collections.Generic.List<string>();
                exitAddress = exitAddress.Replace("Param", "Enum");
                // Even when the connection entry came from edsPath, the Enum lookup uses
                // ownerEDSPath.
                edsParser.ReadStringList(ownerEDSPath, "Params", exitAddress, ref SomeStirngs);
                if (SomeStirngs.Count == 0)
                    return false;
                enumStringList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < SomeStirngs.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        enumStringList.Add(SomeStirngs[i]);
                    }

                }
                return true;
            }
            else
                return false;
        }
        //20130528 為了加入Type 在Discover 時顯示 增加函式。
        public string GetDeviceProName(string edsPath)
        {
            System.Collections.Generic.List<string> node = new System.Collections.Generic.List<string>();
            Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
            edsParser.ReadStringList(edsPath, "Device", "Catalog", ref node);
            return node[0];
        }
        /// <summary>
        /// 判斷連線是否為Tag類型。
        /// </summary>
        /// <param name="edsFilePath"></param>
        /// <param name="connectionKey"></param>
        /// <returns>True: Tag/ False:IO</returns>
        public bool IsTagConnect(string edsFilePath, string connectionKey)
        {
            try
            {
                System.Collections.Generic.List<string> someStrings = new System.Collections.Generic.List<string>();

                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                edsParser.ReadStringList(edsFilePath, "Connection Manager", connectionKey, ref someStrings);
                // The last field decides. An entry that cannot be read throws inside the try, and
                // the result is false.
                string strSymbol = someStrings[someStrings.Count - 1];

                // Only an exact final field of "SYMBOL_ANSI" counts as a tag connection. The
                // instance getters instead check whether the field contains it.
                if (strSymbol == "SYMBOL_ANSI")
                {
                    return true;
                }
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        //20130612 判斷是否含有Tag類型連線。
        public bool HasTagConn(string edsPath)
        {
            ConnectionEds conns = new ConnectionEds();
            System.Collections.Generic.List<string> connectionKeyList = new System.Collections.Generic.List<string>();
            bool isRTUConn = false;
            // The filtered list is checked, so connections with blank names or without
            // "Connection" in the key are never tested.
            conns.GetAllConnectionKey(edsPath, ref connectionKeyList, isRTUConn);
            foreach (string key in connectionKeyList)
            {
                // The first tag connection found ends the scan with true.
                if (conns.IsTagConnect(edsPath, key))
                    return true;
            }
            return false;
        }

        public void SaveRtuPropertiesInfo(string rtuEdsPath)
        {
            // Nothing is written unless the project was opened from the hardware configuration.
            if (!EIPBuilder.Utility.ProjectInfo.IsOpenFromHw)
                return;
            string moduleListPath = "";
            bool hasPath = EIPBuilder.Utility.ProjectInfo.GetISPSoftPath(ref moduleListPath);
            if (!hasPath)
                return;
            // The text is appended directly, so the path returned above must already end with a
            // separator.
            moduleListPath += "Hardware_Configuration\\Language\\ModuleList_ENG.txt";
            System.Collections.Generic.List<string> moduleTypes = new System.Collections.Generic.List<string>();
            moduleTypes.Add("Analog I/O Module");
            moduleTypes.Add("Temperature Module");
            // Module names are listed by type in the module list file. DeviceMapping.ini beside
            // the executable maps each name to a device name.
            Delta.IO.Ini moduleListIni = new Delta.IO.Ini(moduleListPath);
            Delta.IO.Ini mappingIni = new Delta.IO.Ini(EIPBuilder.Utility.ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini");
            // XmlWriter.Create replaces any existing RtuProperties.xml in the project folder, and
            // disposing the writer closes the file.
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(EIPBuilder.Utility.ProjectInfo.ProjectPath + "\\RtuProperties.xml"))
            {
                writer.WriteStartElement("Modules");
                Obledex.PLC.DescriptionFile.Parser.EdsParser edsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser.GetInstance();
                string rtuName;
                edsParser.ReadString(rtuEdsPath, "Device", "ProdName", "", out rtuName);
                // The RTU is written first, with isRtu true, so its connection keys are taken from
                // its own file.
                PropertiesInfoToXml(rtuName, rtuEdsPath, rtuEdsPath, writer, true);
                foreach (string moduleType in moduleTypes)
                {
                    // The ModName entries are numbered from 0 up to Count - 1. Only the part
                    // before the first comma is used as the module name.
                    int moduleCount = int.Parse(moduleListIni.ReadString(moduleType, "Count", "0", 500));
                    for (int i = 0; i < moduleCount; i++)
                    {
                        string moduleName = moduleListIni.ReadString(moduleType, "ModName" + i, "", 500);
                        string[] moduleNameParts = moduleName.Split(',');
                        moduleName = moduleNameParts[0];
                        // Only modules listed under NAMETODELTA produce output. An empty mapping
                        // skips the module.
                        string deviceName = mappingIni.ReadString("NAMETODELTA", moduleName, "", 500);
                        if (!string.IsNullOrEmpty(deviceName))
                        {
                            // A device with no description file, which gives an empty path, is
                            // skipped rather than written.
                            string moduleEdsPath = EIPBuilder.EIP.MainForm.GetEDSFileName(deviceName);
                            if (!string.IsNullOrEmpty(moduleEdsPath))
                                PropertiesInfoToXml(moduleName, moduleEdsPath, rtuEdsPath, writer, false);
                        }
                    }
                }
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// Writes one Module element holding one Connection element per named key, each with RPI,
        /// MultiCast, TimeOut and TriggerMode children.
        /// </summary>
        private void PropertiesInfoToXml(string moduleName, string moduleEdsPath, string rtuEdsPath, System.Xml.XmlWriter writer, bool isRtu)
        {
            System.Collections.Generic.List<string> connectionKeyList = new System.Collections.Generic.List<string>();
            if (!isRtu)
            {
                // The module keys are read unfiltered from the module file. Filtering happens on
                // the next line.
                GetAllConnectionKey(moduleEdsPath, ref connectionKeyList, true);
                // For modules, any key that contains "Connection" is dropped. For the RTU, Prox
                // keys are dropped only if a Connection key exists.
                connectionKeyList.RemoveAll(x => x.Contains("Connection"));
            }
            else
            {
                GetAllConnectionKey(rtuEdsPath, ref connectionKeyList, true);
                // For example, an RTU with the keys "Connection1" and "ProxyConnect1" keeps only
                // "Connection1", while an RTU with only Prox keys keeps them all.
                if (connectionKeyList.Exists(x => x.Contains("Connection")))
                    connectionKeyList.RemoveAll(x => x.Contains("Prox"));
            }
            // The Module and Connections elements open only when there are keys, and the matching
            // close at the end is guarded by the same test.
            if (connectionKeyList.Count != 0)
            {
                writer.WriteStartElement("Module");
                writer.WriteAttributeString("Name", moduleName);
                writer.WriteStartElement("Connections");
                // The default is the first key even if its name is blank and the loop below then
                // skips it.
                writer.WriteAttributeString("Default", connectionKeyList[0]);
            }
            foreach (string key in connectionKeyList)
            {
                string connectionName;
                if (!isRtu)
                    connectionName = GetConnectionName(moduleEdsPath, key);
                else
                    connectionName = GetConnectionName(rtuEdsPath, key);
                // Keys with blank names produce no Connection element, though they still count
                // toward opening the Module element.
                if (string.IsNullOrWhiteSpace(connectionName))
                    continue;

                writer.WriteStartElement("Connection");
                writer.WriteAttributeString("Key", key);
                writer.WriteAttributeString("Name", connectionName);

                uint defRpi = 0;
                string minRpi = "";
                string maxRpi = "";
                // Modules use the owner-path GetRPI with rtuEdsPath as the owner, so
                // ProxiedConnect keys read the RTU's entries.
                if (!isRtu)
                    GetRPI(moduleEdsPath, key, ref defRpi, ref minRpi, ref maxRpi, rtuEdsPath);
                else
                    GetRPI(rtuEdsPath, key, ref defRpi, ref minRpi, ref maxRpi);
                writer.WriteStartElement("RPI");
                // Integer division by 1000. For example, the RPI default 20000 is written as "20",
                // and the limits 1000 and 10000000 as "1" and "10000".
                writer.WriteAttributeString("Default", (defRpi / 1000).ToString());
                // The RPI minimum and maximum strings must parse as int, or int.Parse throws. All
                // three values are written in milliseconds, so 20000 is written as 20.
                writer.WriteAttributeString("Max", (int.Parse(maxRpi) / 1000).ToString());
                writer.WriteAttributeString("Min", (int.Parse(minRpi) / 1000).ToString());
                writer.WriteEndElement();

                string multicastOptions = "";
                uint multicast = 0;
                if (!isRtu)
                    multicast = GetSupportMulticast(moduleEdsPath, key, rtuEdsPath);
                else
                    multicast = GetSupportMulticast(rtuEdsPath, key);
                string multicastDefault = "";
                // The value is 0 to 3 because only bits 21 and 22 are read. A value of 0 shows a
                // message and still writes empty attributes.
                switch (multicast)
                {
                    case 1:
                        multicastOptions = "MULTICAST";
                        multicastDefault = "MULTICAST";
                        break;
                    case 2:
                        multicastOptions = "POINT_TO_POINT";
                        multicastDefault = "POINT_TO_POINT";
                        break;
                    case 3:
                        multicastOptions = "POINT_TO_POINT,";
                        multicastOptions += "MULTICAST";
                        multicastDefault = "POINT_TO_POINT";
                        break;
                    default:
                        DevExpress.XtraEditors.XtraMessageBox.Show("BUG 沒有支援任何multicast方式");
                        break;
                }
                writer.WriteStartElement("MultiCast");
                writer.WriteAttributeString("Default", multicastDefault);
                writer.WriteAttributeString("Options", multicastOptions);
                writer.WriteEndElement();

                string timeOutOptions = "";
                // The timeout options run from RPI x 4 to RPI x 512, and the trailing comma is cut
                // off afterward.
                for (int i = 2; i <= 9; i++)
                {
                    // Math.Pow returns a double, and 4.0 prints as "4", so the options read "RPI x
                    // 4,RPI x 8" and so on up to "RPI x 512".
                    timeOutOptions = timeOutOptions + "RPI x " + System.Math.Pow(2, i) + ",";
                }
                timeOutOptions = timeOutOptions.Substring(0, timeOutOptions.Length - 1);
                writer.WriteStartElement("TimeOut");
                writer.WriteAttributeString("Default", "RPI x 4");
                writer.WriteAttributeString("Options", timeOutOptions);
                writer.WriteEndElement();

                string triggerOptions = "";
                uint triggerMode = 0;
                if (!isRtu)
                    triggerMode = GetSupportTriggerMode(moduleEdsPath, key, rtuEdsPath);
                else
                    triggerMode = GetSupportTriggerMode(rtuEdsPath, key);
                string triggerBits = System.Convert.ToString(triggerMode, 2);
                if (triggerBits.Length > 3)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("BUG 取得支援的trigger mode發生錯誤");
                    // This early return leaves the Connection, Connections and Module elements
                    // open.
                    return;
                }
                // For example, a mask of 5 becomes "101", which offers cyclic and application
                // triggers but not change of state.
                triggerBits = triggerBits.PadLeft(3, '0');
                if (triggerBits.Substring(2, 1) == "1")
                    triggerOptions += "TRIGGER_CYCLIC,";
                if (triggerBits.Substring(1, 1) == "1")
                    triggerOptions += "TRIGGER_CHANGE,";
                if (triggerBits.Substring(0, 1) == "1")
                    triggerOptions += "TRIGGER_APPLICATION,";
                // A trigger mask of 0 leaves the options empty, and this Substring call then
                // throws.
                triggerOptions = triggerOptions.Substring(0, triggerOptions.Length - 1);
                writer.WriteStartElement("TriggerMode");
                writer.WriteAttributeString("Default", "TRIGGER_CYCLIC");
                writer.WriteAttributeString("Options", triggerOptions);
                writer.WriteEndElement();

                // This closes the Connection element opened at the top of the loop.
                writer.WriteEndElement();
            }
            // Both closes are skipped when the Module and Connections elements were never opened.
            if (connectionKeyList.Count != 0)
            {
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Builds a description-file name from five identity fields taken through fp.ReverseBytes.
        /// It reports a general device when that file is missing or when EIPCommon.IsGeneralDevice
        /// says so.
        /// </summary>
        public bool IsGeneralDevice(EIPBuilder.EIP.DataExFileProcess fp, DataExFwPacket packItem)
        {
            bool isGeneral = true;
            string vendorStr, devTypeStr, codeStr, majorStr, minorStr, edsFileName, edsFilePath;
            ushort vendor = fp.ReverseBytes(packItem.vendor);
            vendorStr = vendor.ToString("X4");
            ushort devType = fp.ReverseBytes(packItem.devtype);
            devTypeStr = devType.ToString("X4");
            ushort code = fp.ReverseBytes(packItem.code);
            codeStr = code.ToString("X4");
            // Bit 7 of the major revision is masked off before the file name is built. Each of the
            // five fields is written as four hex digits.
            ushort major = (ushort)(0x7F & fp.ReverseBytes(packItem.major));
            majorStr = major.ToString("X4");
            ushort minor = fp.ReverseBytes(packItem.minor);
            minorStr = minor.ToString("X4");
            // For example, vendor 1, type 12, code 5, major 0x83 (masked to 3) and minor 2 give
            // "0001000C000500030002".
            edsFileName = vendorStr + devTypeStr + codeStr + majorStr + minorStr;
            edsFilePath = EIPBuilder.Utility.ProjectInfo.GetEdsPath() + edsFileName + ".eds";
            // A device with no matching file always counts as general, so IsGeneralDevice in
            // EIPCommon is consulted only for existing files.
            if (!System.IO.File.Exists(edsFilePath) || EIPBuilder.EIP.EIPCommon.IsGeneralDevice(edsFilePath))
                isGeneral = true;
            else
                isGeneral = false;
            return isGeneral;
        }

        /// <summary>
        /// Fills bytes 0 to 15 of config, so the buffer needs at least 16 bytes. Byte 1 and byte 9
        /// are always 0.
        /// </summary>
        public bool GetConfigData(ref byte[] config, string ReadAddress, string WriteAddress
            , ushort t2o_size, ushort o2t_size, string edsName, string connKey, bool NoUseTag)
        {
            config[1] = 0;
            // The pattern allows letters only, so it decides whether the first two characters of
            // an address form a two-letter device type.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[A-Za-z]+$");
            int ReadSub = 2;
            int WriteSub = 2;

            string readTypeName = "";
            string writeTypeName = "";
            // An address containing "Input" uses type "0" unless the two-character test below
            // replaces it.
            if (ReadAddress.Contains("Input"))
            {
                readTypeName = "0";
            }
            else
                readTypeName = ReadAddress.Substring(0, 2);
            if (WriteAddress.Contains("Output"))
            {
                writeTypeName = "0";
            }
            else
                writeTypeName = WriteAddress.Substring(0, 2);

            // When the second character is not a letter, the type is a single letter and the
            // address digits start at index 1.
            if (!regex.IsMatch(ReadAddress.Substring(0, 2)))
            {
                // For example, "D100" fails the test on "D1", so the type is "D" and the digits
                // are "100". "DM20" passes, so the type is "DM" and the digits are "20".
                readTypeName = ReadAddress.Substring(0, 1);
                ReadSub = 1;
            }


            if (!regex.IsMatch(WriteAddress.Substring(0, 2)))
            {
                writeTypeName = WriteAddress.Substring(0, 1);
                WriteSub = 1;
            }

            ushort value1 = 0;
            ushort value2 = 0;
            // The types are upper-cased before the lookup, which compares labels exactly.
            if (!GetConfigData_SlaveDevTypeToValue(edsName, connKey, readTypeName.ToUpper()
                , writeTypeName.ToUpper(), ref value1, ref value2))
                return false;
            // Byte 0 holds the input device-type value and byte 8 the output one. The quantities
            // and addresses follow in little-endian order.
            config[0] = (byte)value1;
            config[8] = (byte)value2;
            // For example, a quantity of 300 is written as 0x2C then 0x01.
            ushort quantityT = GetConfigQuan(edsName, connKey, true);
            byte[] sizeIntAryT = System.BitConverter.GetBytes(quantityT);
            config[2] = sizeIntAryT[0];
            config[3] = sizeIntAryT[1];

            // The digits after the type must be decimal and fit in a uint, or ToUInt32 throws.
            string inAddressStr = ReadAddress.Substring(ReadSub, ReadAddress.Length - ReadSub);
            // When NoUseTag is false, the input address bytes are zeroed.
            if (NoUseTag)
            {
                // For example, address 100 gives the bytes 0x64, 0, 0, 0.
                byte[] inAddressAry = System.BitConverter.GetBytes(System.Convert.ToUInt32(inAddressStr, 10));
                config[4] = inAddressAry[0];
                config[5] = inAddressAry[1];
                config[6] = inAddressAry[2];
                config[7] = inAddressAry[3];
                config[9] = 0;
            }
            else
            {
                config[4] = 0;
                config[5] = 0;
                config[6] = 0;
                config[7] = 0;
                config[9] = 0;
            }

            // Uses the same 16-bit quantity layout as the input side, this time from the
            // assembly's O->T member.
            ushort quantityO = GetConfigQuan(edsName, connKey, false);
            byte[] sizeIntAryO = System.BitConverter.GetBytes(quantityO);
            config[10] = sizeIntAryO[0];
            config[11] = sizeIntAryO[1];
            string outAddressStr = WriteAddress.Substring(WriteSub, WriteAddress.Length - WriteSub);
            // The output address is always written, whatever NoUseTag is, so WriteAddress must
            // always carry decimal digits after its type.
            byte[] outAddressAry = System.BitConverter.GetBytes(System.Convert.ToUInt32(outAddressStr, 10));
            config[12] = outAddressAry[0];
            config[13] = outAddressAry[1];
            config[14] = outAddressAry[2];
            config[15] = outAddressAry[3];
            return true;
        }
    }
}
