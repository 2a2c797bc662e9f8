/*
 * Builds a device's parameter description (parameter list, group tree and associations) from an
 * XML block of per-firmware-version tables, where the OrigVersion element holds the complete base
 * table and the other version elements hold overrides. GetDdfParameter parses the base table
 * directly. For any other requested version it first recurses on the base, then picks the matching
 * or nearest earlier non-empty table and overlays its Param, Group and AssocPar entries by Id.
 * Param entries are read before Group and AssocPar in both paths, because GetDdfParameter_Group
 * and GetDdfParameter_AssocPar check referenced parameter numbers through CheckParameterExist
 * against the list just built. The BitPar, CheckPar, ComboPar and BitComboPar sections go to
 * setter methods that take that same list by ref.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Structure;
using TEConcept.IOLink;

namespace Obledex.PLC.DescriptionFile.Parser
{
    sealed partial class DdfParser
    {
        /// <summary>
        /// Returns false with errorMessage set on a structural error, and true on success. It also
        /// returns true when the block has no version elements; errorMessage is then non-empty and
        /// the outputs are empty, so callers should check the message as well as the result.
        /// </summary>
        private bool GetDdfParameter
        (
            XElement parameterInformation,
            string ddfVersion,
            out Parameter parameter,
            out List<ParameterInfo> parameterInfoList,
            out string errorMessage
        )
        {
            errorMessage = string.Empty;
            // The out values are assigned before any check so every return path, including the
            // early ones, hands back non-null objects.
            parameter = new Parameter();
            parameterInfoList = new List<ParameterInfo>();

            // 列舉 ObledexParamXMLv0003.0126.xml 內所有版號
            IEnumerable<string> obledexParamVersionList = this.GetVersionList();

            // GetVersionList supplies the known version numbers; whichever table is finally parsed
            // must have its FWVer in this list, checked again in both branches below.
            if (!obledexParamVersionList.Any())
            {
                // 這狀況不應該發生
                errorMessage = "version is empty";
                return false;
            }

            // Each child is a version table; the lookups below read the FWVer attribute of every
            // child without a null check, so every child, OrigVersion included, must carry FWVer.
            IEnumerable<XElement> parameterVersionList = parameterInformation.Elements();

            if (!parameterVersionList.Any())
            {
                //這不一定是error
                errorMessage = "parameter Version is empty";
                return true;
            }

            // The OrigVersion element marks the base version: its FWVer names the complete table
            // that all other tables are applied on top of.
            XElement origVersionTag = parameterVersionList.FirstOrDefault(x => x.Name.ToString() == "OrigVersion");
            if (origVersionTag == null)
            {
                // 這狀況不應該發生
                return false;
            }

            // 這是事實版號
            string origParamVersion = origVersionTag.Attribute("FWVer").Value;

            // Looked up before the branch so the override path can tell whether the requested
            // version has its own table and whether that table has any content; the first child
            // with a matching FWVer wins, which can be the OrigVersion element itself.
            XElement trueParamVersionTag = parameterVersionList.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);
            List<XElement> trueOrigVersionGroupList = new List<XElement>();
            if (trueParamVersionTag != null)
            {
                trueOrigVersionGroupList = trueParamVersionTag.Elements().ToList();
            }

            // Example: with OrigVersion FWVer "0100", a ddfVersion of "0100" parses that table
            // alone, while "0103" first parses "0100" through the recursive call and then overlays
            // the chosen table.
            if (ddfVersion == origParamVersion)
            {
                #region /* if equal to origin param version */

                ddfVersion = origParamVersion; // 這裡是事實版號

                // 抓出與從設備端傳入版號相同的<VersionTag>
                XElement parameterVersion = parameterVersionList.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);

                if (parameterVersion == null)
                {
                    // 這狀況不應該發生
                    errorMessage = "parameter Version not found";
                    return false;
                }

                // The table's version must also be one of the known versions from GetVersionList,
                // otherwise parsing stops here.
                if (obledexParamVersionList.FirstOrDefault(x => x == parameterVersion.Attribute("FWVer").Value) == null)
                {
                    // 這狀況不應該發生
                    errorMessage = "version is null";
                    return false;
                }

                // A base table whose Group and Param are both empty yields success with the empty
                // Parameter created at the top. Element("Group") and Element("Param") are
                // dereferenced directly, so both elements must exist.
                if (!parameterVersion.Element("Group").Elements().Any() && !parameterVersion.Element("Param").Elements().Any())
                {
                    //版本表格內沒有內容
                    return true;
                }

                // Param goes first: the list it produces is what Group and AssocPar validate their
                // parameter numbers against and what the setter sections below modify.
                if (!this.GetDdfParameter_Param(parameterVersion.Element("Param"), out parameterInfoList))
                {
                    // 這狀況不應該發生
                    errorMessage = "can not get Param";
                    return false;
                }

                if (!this.GetDdfParameter_Group(parameterVersion.Element("Group"), parameterInfoList, out List<Group> groupList))
                {
                    // 這狀況不應該發生
                    errorMessage = "can not get Group";
                    return false;
                }

                // Stays empty when the table has no AssocPar element.
                List<AssocPar> assocParList = new List<AssocPar>();

                // Sections are handled in document order, and element names other than the five
                // cases are ignored. The first failing section stops parsing with its name in
                // errorMessage. If a table holds more than one AssocPar element, each call
                // replaces assocParList, so only the last one is kept.
                foreach (XElement tag in parameterVersion.Elements())
                {
                    switch (tag.Name.ToString())
                    {
                        case "AssocPar":
                            if (!this.GetDdfParameter_AssocPar(tag, parameterInfoList, out assocParList))
                            {
                                errorMessage = "can not get AssocPar";
                                return false;
                            }
                            break;
                        case "BitPar":
                            if (!this.SetDdfParameter_BitPar(tag, ref parameterInfoList))
                            {
                                errorMessage = "can not get BitPar";
                                return false;
                            }
                            break;
                        case "CheckPar":
                            if (!this.SetDdfParameter_CheckPar(tag, ref parameterInfoList))
                            {
                                errorMessage = "can not get CheckPar";
                                return false;
                            }
                            break;
                        case "ComboPar":
                            if (!this.SetDdfParameter_ComboPar(tag, ref parameterInfoList))
                            {
                                errorMessage = "can not get ComboPar";
                                return false;
                            }
                            break;
                        case "BitComboPar":
                            if (!this.SetDdfParameter_BitComboPar(tag, ref parameterInfoList))
                            {
                                errorMessage = "can not get BitComboPar";
                                return false;
                            }
                            break;
                    }
                }

                // 檢查各個參數的部份位元參數集合與ComboSet集合的參數ID是否吻合
                foreach (ParameterInfo item in parameterInfoList)
                {
                    // Cross-check after all sections are applied: a bit parameter whose Field is
                    // 21 must have its Id among the ComboSetId values in the owning parameter's
                    // BitComboPar.ComboSets. For example, a BitPar with Id 2 passes only if a
                    // ComboSet with ComboSetId 2 exists there.
                    foreach (IBitPar bitPar in item.BitParList)
                    {
                        if (bitPar.Field == 21 && !item.BitComboPar.ComboSets.Any(x => x.ComboSetId == bitPar.Id))
                        {
                            errorMessage = $"<BitComboPar><Param-{item.BitComboPar.ParamId}> can not get <ComboSetId-{bitPar.Id}>";
                            return false;
                        }
                    }
                }

                parameter.ParameterList = parameterInfoList;
                parameter.GroupList = groupList;
                parameter.AssocParList = assocParList;

                return true;

                #endregion
            }
            else
            {
                #region /* if not equal to origin param version */

                //使用原始版本表
                if (!this.GetDdfParameter(parameterInformation, origParamVersion, out parameter, out parameterInfoList, out errorMessage))
                {
                    // The recursive call runs with the base version, so it takes the equal branch
                    // above and fills parameter, parameterInfoList and errorMessage with the
                    // complete base tables that the rest of this branch overlays; its failure is
                    // passed straight up.
                    return false;
                }

                // Fallback when the requested version has no table, or has one with no child
                // elements: choose among the tables that have content instead.
                if (trueParamVersionTag == null || !trueOrigVersionGroupList.Any())
                {
                    // 沒有對應的版本表時, 改用有內容且不大於設備版號的最後一個版本表
                    List<string> filledVersionList = parameterVersionList.Where(x => x.Elements().Any()).Select(x => x.Attribute("FWVer").Value).ToList();
                    // Starts from the first filled table in document order and walks forward,
                    // keeping the last one that sorts below ddfVersion and stopping at the first
                    // one equal to or above it, so tables need to be in ascending version order.
                    // Example: filled "0100", "0102", "0105" with ddfVersion "0104" keeps "0102";
                    // with "0099" the loop breaks at once and "0100" stays selected.
                    string selectedVersion = filledVersionList.First();
                    foreach (string version in filledVersionList)
                    {
                        if (version == ddfVersion)
                        {
                            break;
                        }

                        // The comparison is by string, not by number, so versions order correctly
                        // only when they have the same width: "0100" sorts before "099".
                        if (string.Compare(version, ddfVersion) > 0)
                        {
                            break;
                        }

                        selectedVersion = version;
                    }

                    // From here ddfVersion names the table actually applied, which can be older
                    // than the version asked for.
                    ddfVersion = selectedVersion;
                }

                //替換已有定義
                XElement parameterVersion = parameterVersionList.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);


                if (parameterVersion == null)
                {
                    // 這狀況不應該發生
                    errorMessage = "parameter Version not found";
                    return false;
                }

                // Same check as in the base path: the chosen table's version must be a known
                // version.
                if (obledexParamVersionList.FirstOrDefault(x => x == parameterVersion.Attribute("FWVer").Value) == null)
                {
                    // 這狀況不應該發生
                    errorMessage = "version is null";
                    return false;
                }

                // Overlay parameters: each parameter in the chosen table replaces the base entry
                // with the same Id, or is added if new. If GetDdfParameter_Param returns false,
                // the base parameters stay unchanged and no error is reported.
                if (this.GetDdfParameter_Param(parameterVersion.Element("Param"), out List<ParameterInfo> paramList))
                {
                    // 替換掉原本的元素
                    foreach (var item in paramList)
                    {
                        // Replaced entries move to the end of the list, so the list is not kept in
                        // Id order. Example: base Ids 1, 2, 3 and table Ids 2, 5 give 1, 3, 2, 5.
                        parameterInfoList.RemoveAll(x => x.Id == item.Id);
                    }

                    // 加入新元素
                    parameterInfoList.AddRange(paramList);
                }

                // Groups are overlaid whole at top level: a group in the table replaces the base
                // group with the same Id, including all its sub-groups, and the result is sorted
                // by Id. ParamNo references are checked against the already merged parameter list.
                // When the table has no Group element, GetDdfParameter_Group returns false and the
                // base groups are kept as they are.
                if (this.GetDdfParameter_Group(parameterVersion.Element("Group"), parameterInfoList, out List<Group> groupList))
                {
                    // Copies the base groups into a new list so the removals and additions below
                    // do not act on the sequence held by parameter.
                    var parameter_GroupList = new List<IGroup>(parameter.GroupList);

                    // 拆除
                    foreach (var item in groupList)
                    {
                        parameter_GroupList.RemoveAll(x => x.Id == item.Id);
                    }

                    // 合併
                    foreach (var item in groupList)
                    {
                        parameter_GroupList.Add(item);
                    }

                    // 排序
                    parameter.GroupList = parameter_GroupList.OrderBy(x => x.Id);
                }

                List<AssocPar> assocParList = new List<AssocPar>();

                // Unlike the base path, the results of these handlers are not checked, so a
                // failing section in an override table is skipped and the loop moves on to the
                // next element. The setters run on the merged list, which now holds both base
                // entries and replaced ones.
                foreach (XElement tag in parameterVersion.Elements())
                {
                    switch (tag.Name.ToString())
                    {
                        case "AssocPar":
                            // When this call fails part way, assocParList still holds the items
                            // read before the failure, and those are merged below.
                            this.GetDdfParameter_AssocPar(tag, parameterInfoList, out assocParList);
                            break;
                        case "BitPar":
                            this.SetDdfParameter_BitPar(tag, ref parameterInfoList);
                            break;
                        case "CheckPar":
                            this.SetDdfParameter_CheckPar(tag, ref parameterInfoList);
                            break;
                        case "ComboPar":
                            this.SetDdfParameter_ComboPar(tag, ref parameterInfoList);
                            break;
                        case "BitComboPar":
                            this.SetDdfParameter_BitComboPar(tag, ref parameterInfoList);
                            break;
                    }
                }

                parameter.ParameterList = parameterInfoList;

                // Associations merge like parameters: table items replace base items with the same
                // Id, and new ones are added at the end.
                var newAssocParList = parameter.AssocParList.ToList();

                foreach (var item in assocParList)
                {
                    newAssocParList.RemoveAll(x => x.Id == item.Id);
                }

                newAssocParList.AddRange(assocParList);

                parameter.AssocParList = newAssocParList;

                #endregion

                return true;
            }
        }

        /// <summary>
        /// Reads each Item-N child into an AssocPar, with N as its Id. SrcParamNo, Condition,
        /// DstParamNo and Control are mandatory, and both parameter references must name parameters
        /// already in parameterInfoList. A missing mandatory attribute, an unknown parameter or a
        /// non-numeric item name returns false at once, leaving in assocParsList the items read so
        /// far.
        /// </summary>
        private bool GetDdfParameter_AssocPar
        (
            XElement assocParTag,
            List<ParameterInfo> parameterInfoList,
            out List<AssocPar> assocParsList
        )
        {
            assocParsList = new List<AssocPar>();

            //<AssocPar>
            //  <Item-0 SrcParamNo="3"
            //  SrcBitNo="0" 
            //  Condition="EqualTo"（執行至DstParamNo的條件，EqualTo, NotEqualTo, GreaterThan, LessThan, GreaterThanOrEqualTo, LessThanOrEqualTo, InRange, NotInRange, ValueListMatch, ValueListNotMatch）
            //  SrcValue1="5" 
            //  SrcValue2="55"
            //  DstGroupNo="1" 
            //  DstParamNo="2" 
            //  DstBitNo="0"
            //  ComboGrpNo="1" 
            //  Control="EnableAssignValue"（DstParamNo的狀態，Active, Inactive, ShowWarning, EnableAssignValue, DisableAssignValue, ParamReload）
            //  DstValue=""/>
            //  <Item-1 SrcParamNo="3" SrcBitNo="0" Condition="EqualTo" SrcValue1="6" SrcValue2="55" DstGroupNo="1" DstParamNo="2" DstBitNo="0" ComboGrpNo="1" Control="EnableAssignValue" DstValue=""/>
            //  <Item-2 SrcParamNo="3" SrcBitNo="0" Condition="EqualTo" SrcValue1="7" SrcValue2="55" DstGroupNo="1" DstParamNo="2" DstBitNo="0" ComboGrpNo="1" Control="EnableAssignValue" DstValue=""/>
            //</AssocPar>

            IEnumerable<XElement> tagList = assocParTag.Elements();
            if (tagList == null)
            {
                return true;
            }
            foreach (XElement tag in tagList)
            {
                string srcParamNo = string.Empty;
                string srcBitNo = string.Empty;
                string condition = string.Empty;
                string srcValue1 = string.Empty;
                string srcValue2 = string.Empty;
                string dstGroupNo = string.Empty;
                string dstParamNo = string.Empty;
                string dstBitNo = string.Empty;
                string comboGrpNo = string.Empty;
                string control = string.Empty;
                string dstValue = string.Empty;
                if (tag.Name == null)
                {
                    //標籤名稱無法辨識
                    return false;
                }

                //以下標籤名稱無法轉換為數字
                if (!long.TryParse(tag.Name.ToString().Replace("Item-", string.Empty), out long id))
                {
                    return false;
                }

                // Example: an element named "Item-12" gives id 12. The id is later cast to ushort
                // without a range check, so values above 65535 wrap around (65536 becomes 0).
                XAttribute attribute = tag.Attribute("SrcParamNo");
                if (attribute == null)
                {
                    Log.Write(Level.Warning, "Attribute \"SrcParamNo\" is mandatory in the DDF specification, but there is no information in the DDF file.");
                    return false;
                }

                // The attribute text is treated as a parameter-number list, and the check passes
                // only when every number in it is a known parameter Id.
                if (!this.CheckParameterExist(parameterInfoList, attribute.Value).Result)
                {
                    Log.Write(Level.Warning, "Wrong Parameter Id.");
                    return false;
                }

                srcParamNo = attribute.Value;

                // Optional attributes keep an empty string when absent; the initializer below
                // turns empty or blank values into null for the bit and combo numbers, and into 0
                // for the two source values and the group number.
                attribute = tag.Attribute("SrcBitNo");
                if (attribute != null)
                {
                    srcBitNo = attribute.Value;
                }

                attribute = tag.Attribute("Condition");
                if (attribute == null)
                {
                    Log.Write(Level.Warning, "Attribute \"Condition\" is mandatory in the DDF specification, but there is no information in the DDF file.");
                    return false;
                }

                condition = attribute.Value;

                attribute = tag.Attribute("SrcValue1");
                if (attribute != null)
                {
                    srcValue1 = attribute.Value;
                }

                attribute = tag.Attribute("SrcValue2");
                if (attribute != null)
                {
                    srcValue2 = attribute.Value;
                }

                attribute = tag.Attribute("DstGroupNo");
                if (attribute != null)
                {
                    dstGroupNo = attribute.Value;
                }

                attribute = tag.Attribute("DstParamNo");
                if (attribute == null)
                {
                    Log.Write(Level.Warning, "Attribute \"DstParamNo\" is mandatory in the DDF specification, but there is no information in the DDF file.");
                    return false;
                }

                if (!this.CheckParameterExist(parameterInfoList, attribute.Value).Result)
                {
                    Log.Write(Level.Warning, "Wrong Parameter Id.");
                    return false;
                }
                dstParamNo = attribute.Value;

                attribute = tag.Attribute("DstBitNo");
                if (attribute != null)
                {
                    dstBitNo = attribute.Value;
                }

                attribute = tag.Attribute("ComboGrpNo");
                if (attribute != null)
                {
                    comboGrpNo = attribute.Value;
                }

                attribute = tag.Attribute("Control");
                if (attribute == null)
                {
                    Log.Write(Level.Warning, "Attribute \"Control\" is mandatory in the DDF specification, but there is no information in the DDF file.");
                    return false;
                }
                control = attribute.Value;

                attribute = tag.Attribute("DstValue");
                if (attribute != null)
                {
                    dstValue = attribute.Value;
                }

                // Conversion here is strict: non-numeric or out-of-range text in a numeric
                // attribute makes ushort.Parse throw, and Condition or Control text that
                // Enum.Parse cannot match to the enum makes it throw, instead of the method
                // returning false.
                var assocPar = new AssocPar
                {
                    Id = (ushort)id,
                    SrcParamNo = srcParamNo,
                    SrcBitNo = string.IsNullOrWhiteSpace(srcBitNo) ? (ushort?)null : ushort.Parse(srcBitNo),
                    Condition = (Condition)Enum.Parse(typeof(Condition), condition),
                    SrcValue1 = string.IsNullOrWhiteSpace(srcValue1) ? (ushort)0 : ushort.Parse(srcValue1),
                    SrcValue2 = string.IsNullOrWhiteSpace(srcValue2) ? (ushort)0 : ushort.Parse(srcValue2),
                    DstGroupNo = string.IsNullOrWhiteSpace(dstGroupNo) ? (ushort)0 : ushort.Parse(dstGroupNo),
                    DstParamNo = dstParamNo,
                    DstBitNo = string.IsNullOrWhiteSpace(dstBitNo) ? (ushort?)null : ushort.Parse(dstBitNo),
                    ComboGrpNo = string.IsNullOrWhiteSpace(comboGrpNo) ? (ushort?)null : ushort.Parse(comboGrpNo),
                    Control = (Control)Enum.Parse(typeof(Control), control),
                    DstValue = dstValue
                };
                assocParsList.Add(assocPar);
            }

            return true;
        }

        /// <summary>
        /// Builds a three-level group tree: Group-N elements hold Sub1Group-N elements, which hold
        /// Sub2Group-N elements, and N becomes each node's Id, cast to ushort. Returns false when
        /// groupTag is null, when parameterInfoList is empty, or at the first node with a malformed
        /// name, a missing Name or ParamNo attribute, or a ParamNo naming an unknown parameter.
        /// resultList then holds only the top-level groups completed before the failure.
        /// </summary>
        private bool GetDdfParameter_Group
        (
            XElement groupTag,
            List<ParameterInfo> parameterInfoList,
            out List<Group> resultList
        )
        {
            resultList = new List<Group>();
            //<Group-1 Name="System" ParamNo="{15}">
            //  <Sub1Group-0 Name="" ParamNo="">
            //    <Sub2Group-0 Name="" ParamNo=""/>
            //  </Sub1Group-0>
            //  <Sub1Group-1 Name="" ParamNo="">
            //    <Sub2Group-0 Name="" ParamNo=""/>
            //  </Sub1Group-1>
            //</Group-1>

            //<Group-1 Name="System" GroupAttr="ND" ParamNo="{15}"/>
            //<Param-2 Name="Start Mode" ShowName="StartMode" Type="Dword" BitwiseField="U32" ReadOnly="false" DefVal="0" MinVal="0" MaxVal="10" DynamicLimit="false" Control="ComboList" ComboGrpNo="1" UnitENG="" UnitCHT="" UnitCHS="" DecPoints="" Decimal="false" Signed="false" Hex="false" EditNote="If this parameter is set to 3 in torque control mode, must set 1036-01↔#1036-01 = 12↔. And if set to 4, must set 1378-01↔#1378-01 = 1↔"/>
            //<Param-3 Name="immediate rotating" ShowName="strQuickMtn" Type="Bits" BitwiseField="B03" ReadOnly="false" DefVal="2" MinVal="0" MaxVal="4" DynamicLimit="false" Control="ComboList" ComboGrpNo="2" UnitENG="" UnitCHT="" UnitCHS="" DecPoints="" Decimal="false" Signed="false" Hex="false" EditNote="Enable/Disable immediate running by 1st Panel JOG key （note: Y parameter function group 3.）"/>
            //<Param-4 Name="Ant-interference" ShowName="strAntiInter" Type="Bits" BitwiseField="B13" ReadOnly="false" DefVal="0" MinVal="0" MaxVal="1" DynamicLimit="false" Control="ComboList" ComboGrpNo="1" UnitENG="" UnitCHT="" UnitCHS="" DecPoints="" Decimal="false" Signed="false" Hex="false" EditNote=""/>

            if (groupTag == null)
            {
                return false;
            }

            // Group ParamNo values are checked against this list, so an empty parameter list makes
            // the whole section fail.
            if (!parameterInfoList.Any())
            {
                return false;
            }

            IEnumerable<XElement> groupTagList = groupTag.Elements();
            if (groupTagList == null)
            {
                return true;
            }

            long id;
            // 這個vendor產品有幾個group
            foreach (XElement groupTagInfo_0 in groupTagList)
            {
                string name = string.Empty;
                string groupAttr = string.Empty;
                string paramNo = string.Empty;
                string nameCht = string.Empty;
                string nameChs = string.Empty;

                if (groupTagInfo_0.Name == null)
                {
                    //標籤名稱無法辨識
                    return false;
                }

                //以下標籤名稱無法轉換為數字
                if (!long.TryParse(groupTagInfo_0.Name.ToString().Replace("Group-", string.Empty), out id))
                {
                    return false;
                }

                // Every level reads the same attributes: Name is required, Name_CHT and Name_CHS
                // fall back to Name when absent or blank, GroupAttr defaults to empty, and ParamNo
                // must be present but may be blank.
                XAttribute attribute = groupTagInfo_0.Attribute("Name");
                if (attribute == null)
                {
                    return false;
                }

                name = attribute.Value;

                attribute = groupTagInfo_0.Attribute("Name_CHT");
                if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                {
                    nameCht = name;
                }
                else
                {
                    nameCht = attribute.Value;
                }

                attribute = groupTagInfo_0.Attribute("Name_CHS");
                if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                {
                    nameChs = name;
                }
                else
                {
                    nameChs = attribute.Value;
                }

                attribute = groupTagInfo_0.Attribute("GroupAttr");
                if (attribute != null)
                {
                    groupAttr = attribute.Value;
                }

                attribute = groupTagInfo_0.Attribute("ParamNo");
                if (attribute == null)
                {
                    return false;
                }

                paramNo = attribute.Value;
                // A blank ParamNo means the group names no parameters and skips the check; a
                // non-blank one must resolve entirely to known Ids.
                if (!string.IsNullOrWhiteSpace(paramNo) && !this.CheckParameterExist(parameterInfoList, paramNo).Result)
                {
                    return false;
                }

                // The group is added to resultList only after all its sub-groups have been read,
                // so a failure deeper in the tree leaves this group out.
                var group = new Group
                {
                    Id = (ushort)id,
                    NameENG = name,
                    NameCHT = nameCht,
                    NameCHS = nameChs,
                    GroupAttr = groupAttr,
                    ParamNo = paramNo
                };
                List<ISub1Group> tempSub1GroupList = new List<ISub1Group>();

                // 這個產品的group中分成那些sub group
                foreach (XElement groupTagInfo_1 in groupTagInfo_0.Elements())
                {
                    // Children at this level must be named Sub1Group-N; any other name fails the
                    // number parse below and fails the whole section.
                    string subName_1 = string.Empty;
                    string subGroupAttr_1 = string.Empty;
                    string subParamNo_1 = string.Empty;
                    string subNameCht_1 = string.Empty;
                    string subNameChs_1 = string.Empty;

                    if (groupTagInfo_1.Name == null)
                    {
                        //標籤名稱無法辨識
                        return false;
                    }

                    //以下標籤名稱無法轉換為數字
                    if (!long.TryParse(groupTagInfo_1.Name.ToString().Replace("Sub1Group-", string.Empty), out long subId_1))
                    {
                        return false;
                    }

                    attribute = groupTagInfo_1.Attribute("Name");
                    if (attribute == null)
                    {
                        return false;
                    }

                    subName_1 = attribute.Value;

                    attribute = groupTagInfo_1.Attribute("Name_CHT");
                    if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                    {
                        subNameCht_1 = subName_1;
                    }
                    else
                    {
                        subNameCht_1 = attribute.Value;
                    }

                    attribute = groupTagInfo_1.Attribute("Name_CHS");
                    if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                    {
                        subNameChs_1 = subName_1;
                    }
                    else
                    {
                        subNameChs_1 = attribute.Value;
                    }

                    attribute = groupTagInfo_1.Attribute("GroupAttr");
                    if (attribute != null)
                    {
                        subGroupAttr_1 = attribute.Value;
                    }

                    attribute = groupTagInfo_1.Attribute("ParamNo");
                    if (attribute == null)
                    {
                        return false;
                    }

                    subParamNo_1 = attribute.Value;
                    if (!string.IsNullOrWhiteSpace(subParamNo_1) && !this.CheckParameterExist(parameterInfoList, subParamNo_1).Result)
                    {
                        return false;
                    }

                    var sub1Group = new Sub1Group
                    {
                        Id = (ushort)subId_1,
                        NameENG = subName_1,
                        NameCHT = subNameCht_1,
                        NameCHS = subNameChs_1,
                        GroupAttr = subGroupAttr_1,
                        ParamNo = subParamNo_1
                    };
                    // Sub2 groups are leaves: their own child elements are never read.
                    List<ISub2Group> item_2 = new List<ISub2Group>();

                    // 這個產品的group中又分成那些sub group之下的sub group
                    foreach (XElement groupTagInfo_2 in groupTagInfo_1.Elements())
                    {
                        string subName_2 = string.Empty;
                        string subGroupAttr_2 = string.Empty;
                        string subParamNo_2 = string.Empty;
                        string subNameCht_2 = string.Empty;
                        string subNameChs_2 = string.Empty;

                        if (groupTagInfo_2.Name == null)
                        {
                            //標籤名稱無法辨識
                            return false;
                        }

                        //以下標籤名稱無法轉換為數字
                        if (!long.TryParse(groupTagInfo_2.Name.ToString().Replace("Sub2Group-", string.Empty), out long subId_2))
                        {
                            return false;
                        }

                        attribute = groupTagInfo_2.Attribute("Name");
                        if (attribute == null)
                        {
                            return false;
                        }

                        subName_2 = attribute.Value;

                        attribute = groupTagInfo_2.Attribute("Name_CHT");
                        if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                        {
                            subNameCht_2 = subName_2;
                        }
                        else
                        {
                            subNameCht_2 = attribute.Value;
                        }

                        attribute = groupTagInfo_2.Attribute("Name_CHS");
                        if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                        {
                            subNameChs_2 = subName_2;
                        }
                        else
                        {
                            subNameChs_2 = attribute.Value;
                        }

                        attribute = groupTagInfo_2.Attribute("GroupAttr");
                        if (attribute != null)
                        {
                            subGroupAttr_2 = attribute.Value;
                        }

                        attribute = groupTagInfo_2.Attribute("ParamNo");
                        if (attribute == null)
                        {
                            return false;
                        }

                        subParamNo_2 = attribute.Value;
                        if (!string.IsNullOrWhiteSpace(subParamNo_2) && !this.CheckParameterExist(parameterInfoList, subParamNo_2).Result)
                        {
                            return false;
                        }

                        var sub2Group = new Sub2Group
                        {
                            Id = (ushort)subId_2,
                            NameENG = subName_2,
                            NameCHT = subNameCht_2,
                            NameCHS = subNameChs_2,
                            GroupAttr = subGroupAttr_2,
                            ParamNo = subParamNo_2
                        };

                        item_2.Add(sub2Group);
                    }

                    sub1Group.Sub2GroupList = item_2;
                    tempSub1GroupList.Add(sub1Group);
                }

                group.Sub1GroupList = tempSub1GroupList;
                resultList.Add(group);
            }

            return true;
        }

        /// <summary>
        /// Splits parameterString into numbers with SplitParamNoToList and looks each one up by Id,
        /// stopping at the first number with no match. Result is then false and ReturnValue holds
        /// that number; otherwise Result is true. A string that splits into no numbers passes, and
        /// the callers in this file read only Result.
        /// </summary>
        private MyResult<uint> CheckParameterExist
        (
            IEnumerable<IParameterInfo> parameterInfoList,
            string parameterString
        )
        {
            foreach (var parameter in parameterString.SplitParamNoToList())
            {
                if (parameterInfoList.FirstOrDefault(x => x.Id == parameter) == null)
                {
                    return new MyResult<uint> { Result = false, ReturnValue = parameter };
                }
            }

            return new MyResult<uint> { Result = true };
        }
    }
}
