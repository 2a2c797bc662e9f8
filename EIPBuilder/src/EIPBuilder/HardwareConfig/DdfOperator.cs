/*
 * Reads one entry of a description file into a DdfDataStructures model, and saves or reloads that
 * model as XML. The constructor does the whole import. It turns the hex file name into a numeric
 * key and asks DDFParser for the newest version of that entry as an English parse tree. It then
 * walks the tree's version attributes and its Group, Param, BitPar, CheckPar, ComboPar, AssocPar
 * and BitComboPar sections, adding one model item per child element. Item numbers come from
 * element names, and absent attributes become empty strings. GetDdf hands out the live model, Save
 * serializes it, and Load replaces it.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Delta.IO;
using XmlSerializer = System.Xml.Serialization.XmlSerializer;

namespace EIPBuilder.HardwareConfig
{
    /// <summary>
    /// Builds the parameter model from a description file through DDFParser, and saves or reloads
    /// it as XML.
    /// </summary>
    public class DdfOperator
    {
        /// <summary>
        /// This is the model that every import step fills and that Save writes. Field initializers
        /// run before the constructor body, so each section below adds to the lists this object
        /// already has rather than creating new ones.
        /// </summary>
        DdfDataStructures ddfDs = new DdfDataStructures();
        /// <summary>
        /// Only the constructor's two calls use this parser; nothing else in this class touches it
        /// after construction.
        /// </summary>
        DDFParser ddfParser;
        /// <summary>
        /// Raw parse tree filled by ApiForAll. It stays public after construction, so callers can
        /// reach elements and attributes that the model does not copy.
        /// </summary>
        public DDF_Elements result;
        public string strResult = "";

        /// <summary>
        /// Returns the model object itself, so edits made by the caller are what Save writes. After
        /// Load the field points to a new object, and references taken earlier no longer follow it.
        /// </summary>
        public DdfDataStructures GetDdf()
        {
            return ddfDs;
        }

        public void Save(string FullPath)
        {
            // The file is opened with Create, so an existing file is overwritten; the stream is
            // not closed if Serialize throws.
            XmlSerializer xs = new XmlSerializer(ddfDs.GetType());
            // The serializer above is built from ddfDs.GetType(), so a null model, as left by a
            // Load whose root did not match, throws NullReferenceException there before this file
            // is created.
            System.IO.Stream s = System.IO.File.Open(FullPath, System.IO.FileMode.Create);
            xs.Serialize(s, ddfDs);
            s.Close();
        }

        public void Load(string FullPath)
        {
            // Replaces the whole model; when the root is not a DdfDataStructures, the "as" cast
            // leaves ddfDs null.
            XmlSerializer xs = new XmlSerializer(ddfDs.GetType());
            // FileMode.Open requires the file to exist. A missing path throws before ddfDs is
            // assigned, so the previous model stays in place.
            System.IO.Stream s = System.IO.File.Open(FullPath, System.IO.FileMode.Open);
            ddfDs = xs.Deserialize(s) as DdfDataStructures;
            s.Close();
        }
        /// <summary>
        /// The entire import runs during construction, so a failure at any step throws out of the
        /// constructor and no instance is returned.
        /// </summary>
        public DdfOperator(string strDdfPath,string fileName)
        {
            // strDdfPath only configures the parser; fileName becomes the numeric key that is
            // passed to both parser calls below.
            ddfParser = new DDFParser(strDdfPath);
            result = new DDF_Elements();
            // fileName must be hex digits only, as "0x" is added in front; any other text throws
            // FormatException.
            ulong ddfHexValue = Convert.ToUInt64("0x"+fileName, 16);
            // With fileName "1A2B" the key above is 0x1A2B, which is 6699. More than sixteen hex
            // digits overflow UInt64 and throw OverflowException. ver starts empty and is filled
            // by reference.
            string ver = String.Empty;
            // Finds the newest version for this file, and the read below asks for that version in
            // English.
            ddfParser.GetNewestVersion(ddfHexValue, ref ver);
            // result is filled by reference. Its own Attributes hold the version values read next,
            // and its ChildElements hold the sections, each found below by ElementName.
            ddfParser.ApiForAll(ddfHexValue, "Parameter->Version", ver, "ENG", ref result);

            #region Version - Parameter 
            // Each attribute is copied only if present, so a missing one keeps its empty default.
            if (result.Attributes.ContainsKey("FWVer"))
            {
                // Version values are stored untrimmed and only in the English slot.
                ddfDs.m_Parameter.FWVer.Value_ENG = result.Attributes["FWVer"];
            }
            if (result.Attributes.ContainsKey("MinCompFWVer"))
            {
                ddfDs.m_Parameter.MinCompFWVer.Value_ENG = result.Attributes["MinCompFWVer"];
            }

            #endregion

            #region Group
            // Find returns null if the section is missing, and the section is then skipped;
            // each section below does the same.
            DDF_Elements group = result.ChildElements.Find(x => x.ElementName == "Group");
            // A section whose child list is null is handled the same way as a missing section.
            if (group != null && group.ChildElements != null)
            {

                for (int x = 0; x < group.ChildElements.Count; x++)
                {
                    // Items are added in parse order, while index comes from the element name, so
                    // list position and index need not agree.
                    Group newItem = new Group();
                    DDF_Elements ele = group.ChildElements[x];
                    // Number taken from the element name, as "Group-3" gives 3; a name that does
                    // not fit the pattern throws.
                    newItem.index = Convert.ToInt16(ele.ElementName.Replace("Group-", ""));
                    // Name fills the ENG, CHT and CHS slots from Name, Name_CHT and Name_CHS; the
                    // other group fields fill only Value_ENG. Every value is trimmed, and a
                    // missing attribute becomes an empty string.
                    newItem.Name.Value_ENG = ele.Attributes.ContainsKey("Name") ? ele.Attributes["Name"].Trim() : "";
                    newItem.Name.Value_CHT = ele.Attributes.ContainsKey("Name_CHT") ? ele.Attributes["Name_CHT"].Trim() : "";
                    newItem.Name.Value_CHS = ele.Attributes.ContainsKey("Name_CHS") ? ele.Attributes["Name_CHS"].Trim() : "";
                    newItem.GroupAttr.Value_ENG = ele.Attributes.ContainsKey("GroupAttr") ? ele.Attributes["GroupAttr"].Trim() : "";
                    newItem.ParamNo.Value_ENG = ele.Attributes.ContainsKey("ParamNo") ? ele.Attributes["ParamNo"].Trim() : "";
                    newItem.AdvParamNo.Value_ENG = ele.Attributes.ContainsKey("AdvParamNo") ? ele.Attributes["AdvParamNo"].Trim() : "";
                    newItem.HidParamNo.Value_ENG = ele.Attributes.ContainsKey("HidParamNo") ? ele.Attributes["HidParamNo"].Trim() : "";
                    ddfDs.m_Parameter.m_Group.Add(newItem);
                    
                }
            }
            #endregion

            #region Param
            DDF_Elements paramList = result.ChildElements.Find(x => x.ElementName == "Param");
            if (paramList != null && paramList.ChildElements != null)
            {
                // Endian and ParamType are attributes of the Param section, not of each parameter.
                ddfDs.m_Parameter.m_Param.Endian.Value_ENG = paramList.Attributes.ContainsKey("Endian") ? paramList.Attributes["Endian"].Trim() : "";
                ddfDs.m_Parameter.m_Param.ParamType.Value_ENG = paramList.Attributes.ContainsKey("ParamType") ? paramList.Attributes["ParamType"].Trim() : "";
                for (int x = 0; x < paramList.ChildElements.Count; x++)
                {
                    ParamItem newItem = new ParamItem();
                    DDF_Elements ele = paramList.ChildElements[x];
                    // Convert.ToInt16 accepts only -32768 to 32767, so a name such as
                    // "Param-40000" throws OverflowException. A repeated number is stored again
                    // without any check.
                    newItem.index = Convert.ToInt16(ele.ElementName.Replace("Param-", ""));
                    // Same pattern as Group: names go into three language slots, all other fields
                    // go into the English slot only, and each value is trimmed.
                    newItem.Name.Value_ENG = ele.Attributes.ContainsKey("Name") ? ele.Attributes["Name"].Trim() : "";
                    newItem.Name.Value_CHT = ele.Attributes.ContainsKey("Name_CHT") ? ele.Attributes["Name_CHT"].Trim() : "";
                    newItem.Name.Value_CHS = ele.Attributes.ContainsKey("Name_CHS") ? ele.Attributes["Name_CHS"].Trim() : "";
                    newItem.Type.Value_ENG = ele.Attributes.ContainsKey("Type") ? ele.Attributes["Type"].Trim() : "";
                    newItem.Size.Value_ENG = ele.Attributes.ContainsKey("Size") ? ele.Attributes["Size"].Trim() : "";
                    newItem.Field.Value_ENG = ele.Attributes.ContainsKey("Field") ? ele.Attributes["Field"].Trim() : "";
                    newItem.Max.Value_ENG = ele.Attributes.ContainsKey("Max") ? ele.Attributes["Max"].Trim() : "";
                    newItem.Min.Value_ENG = ele.Attributes.ContainsKey("Min") ? ele.Attributes["Min"].Trim() : "";
                    newItem.Default.Value_ENG = ele.Attributes.ContainsKey("Default") ? ele.Attributes["Default"].Trim() : "";
                    newItem.HlpLink.Value_ENG = ele.Attributes.ContainsKey("HlpLink") ? ele.Attributes["HlpLink"].Trim() : "";
                    newItem.Address.Value_ENG = ele.Attributes.ContainsKey("Address") ? ele.Attributes["Address"].Trim() : "";
                    newItem.UnitName.Value_ENG = ele.Attributes.ContainsKey("UnitName") ? ele.Attributes["UnitName"].Trim() : "";
                    newItem.ParamAttr.Value_ENG = ele.Attributes.ContainsKey("ParamAttr") ? ele.Attributes["ParamAttr"].Trim() : "";
                    newItem.CmdAttr.Value_ENG = ele.Attributes.ContainsKey("CmdAttr") ? ele.Attributes["CmdAttr"].Trim() : "";
                    newItem.FieldAttr.Value_ENG = ele.Attributes.ContainsKey("FieldAttr") ? ele.Attributes["FieldAttr"].Trim() : "";
                    ddfDs.m_Parameter.m_Param.ParamList.Add(newItem);
                    
                }
            }

            #endregion

            #region BitPar
            DDF_Elements bitParList = result.ChildElements.Find(x => x.ElementName == "BitPar");
            if (bitParList != null && bitParList.ChildElements != null)
            {
                for (int x = 0; x < bitParList.ChildElements.Count; x++)
                {
                    // Entries are keyed by the number in their element name, such as "Param-12",
                    // not by their position in the list.
                    int paramIndex = Convert.ToInt16(bitParList.ChildElements[x].ElementName.Replace("Param-", ""));
                    Param_BitPar newItem = new Param_BitPar();
                    newItem.index = paramIndex;
                    // The loop count comes from the current element, but each set is read from the
                    // element found by name below. For a padded name such as "Param-07",
                    // paramIndex is 7, the search for "Param-7" finds nothing, and the entry is
                    // added with an empty Set list.
                    for (int bpSet = 0; bpSet < bitParList.ChildElements[x].ChildElements.Count; bpSet++)
                    {
                        BitSetItem newItemData = new BitSetItem();
                        // Looks the parameter up again by name, so if two elements share a name
                        // their sets come from the first one only.
                        DDF_Elements paramItem = bitParList.ChildElements.Find(param => param.ElementName == "Param-" + paramIndex);
                        if (paramItem != null)
                        {
                            DDF_Elements setItem = paramItem.ChildElements[bpSet];
                            // The set index comes from the "Set-n" element name, not from bpSet. A
                            // child name without that prefix leaves non-numeric text and throws
                            // FormatException.
                            newItemData.index = Convert.ToInt16(setItem.ElementName.Replace("Set-", ""));
                            // Bit set attributes are copied as found and not trimmed, unlike group
                            // and parameter attributes.
                            newItemData.Name.Value_ENG = setItem.Attributes.ContainsKey("Name") ? setItem.Attributes["Name"] : "";
                            newItemData.Name.Value_CHT = setItem.Attributes.ContainsKey("Name_CHT") ? setItem.Attributes["Name_CHT"] : "";
                            newItemData.Name.Value_CHS = setItem.Attributes.ContainsKey("Name_CHS") ? setItem.Attributes["Name_CHS"] : "";
                            newItemData.LabelName.Value_ENG = setItem.Attributes.ContainsKey("LabelName") ? setItem.Attributes["LabelName"] : "";
                            newItemData.LabelName.Value_CHT = setItem.Attributes.ContainsKey("LabelName_CHT") ? setItem.Attributes["LabelName_CHT"] : "";
                            newItemData.LabelName.Value_CHS = setItem.Attributes.ContainsKey("LabelName_CHS") ? setItem.Attributes["LabelName_CHS"] : "";
                            newItemData.Size.Value_ENG = setItem.Attributes.ContainsKey("Size") ? setItem.Attributes["Size"] : "";
                            newItemData.Field.Value_ENG = setItem.Attributes.ContainsKey("Field") ? setItem.Attributes["Field"] : "";
                            newItemData.Max.Value_ENG = setItem.Attributes.ContainsKey("Max") ? setItem.Attributes["Max"] : "";
                            newItemData.Min.Value_ENG = setItem.Attributes.ContainsKey("Min") ? setItem.Attributes["Min"] : "";
                            newItemData.Default.Value_ENG = setItem.Attributes.ContainsKey("Default") ? setItem.Attributes["Default"] : "";
                            newItemData.BitAttr.Value_ENG = setItem.Attributes.ContainsKey("BitAttr") ? setItem.Attributes["BitAttr"] : "";
                            newItemData.FieldAttr.Value_ENG = setItem.Attributes.ContainsKey("FieldAttr") ? setItem.Attributes["FieldAttr"] : "";
                            newItem.Set.Add(newItemData);
                        }
                    }
                    // The parameter entry is added even when none of its sets were read.
                    ddfDs.m_Parameter.m_BitPar.Add(newItem);
                }
            }

            #endregion

            #region CheckPar
            DDF_Elements CheckPar = result.ChildElements.Find(x => x.ElementName == "CheckPar");
            if (CheckPar != null && CheckPar.ChildElements != null)
            {
                for (int x = 0; x < CheckPar.ChildElements.Count; x++)
                {
                    DDF_Elements ele = CheckPar.ChildElements[x];
                    // Check parameters have no child elements to walk; the value comes straight
                    // from the Param element's own attributes and is not trimmed.
                    int paramIndex = Convert.ToInt16(ele.ElementName.Replace("Param-", ""));
                    Param_CheckPar newItem = new Param_CheckPar();
                    newItem.index = paramIndex;
                    // Only the "Name-0" attribute is read from each check parameter.
                    newItem.CheckPar_Name0.Value_ENG = ele.Attributes.ContainsKey("Name-0")?ele.Attributes["Name-0"]:"";
                    ddfDs.m_Parameter.m_CheckPar.Add(newItem);

                }
            }
            #endregion

            #region ComboPar
            DDF_Elements ComboPar = result.ChildElements.Find(x => x.ElementName == "ComboPar");
            if (ComboPar != null && ComboPar.ChildElements != null)
            {
                for (int x = 0; x < ComboPar.ChildElements.Count; x++)
                {
                    int paramIndex = Convert.ToInt16(ComboPar.ChildElements[x].ElementName.Replace("Param-", ""));
                    Param_ComboPar newItem = new Param_ComboPar();
                    newItem.index = paramIndex;
                    for (int Items = 0; Items < ComboPar.ChildElements[x].ChildElements.Count;Items++ )
                    {
                        ComboItem newItemData = new ComboItem();
                        // The lookup by name takes the first match, and the item is then read by
                        // position within that match.
                        DDF_Elements paramItem = ComboPar.ChildElements.Find(param => param.ElementName == "Param-" + paramIndex);
                        if (paramItem != null)
                        {
                            // Items is a position, so this reads the nth child of the matched
                            // element. A padded name such as "Param-07" makes the match fail and
                            // leaves Item empty, the same way as in BitPar.
                            DDF_Elements itemItem = paramItem.ChildElements[Items];
                            // index comes from the "Item-n" element name, while the Index
                            // attribute below is stored separately as text. The two are never
                            // compared.
                            newItemData.index = Convert.ToInt16(itemItem.ElementName.Replace("Item-",""));
                            newItemData.Name.Value_ENG = itemItem.Attributes.ContainsKey("Name") ? itemItem.Attributes["Name"] : "";
                            newItemData.Name.Value_CHT = itemItem.Attributes.ContainsKey("Name_CHT") ? itemItem.Attributes["Name_CHT"] : "";
                            newItemData.Name.Value_CHS = itemItem.Attributes.ContainsKey("Name_CHS") ? itemItem.Attributes["Name_CHS"] : "";
                            newItemData.Index.Value_ENG = itemItem.Attributes.ContainsKey("Index") ? itemItem.Attributes["Index"] : "";
                            newItemData.ItemGrpNo.Value_ENG = itemItem.Attributes.ContainsKey("ItemGrpNo") ? itemItem.Attributes["ItemGrpNo"] : "";

                            newItem.Item.Add(newItemData);
                        }
                    }
                    ddfDs.m_Parameter.m_ComboPar.Add(newItem);
                }
            }

            #endregion

            #region AssocPar
            DDF_Elements AssocPar = result.ChildElements.Find(x => x.ElementName == "AssocPar");
            if (AssocPar != null && AssocPar.ChildElements != null)
            {
                for (int x = 0; x < AssocPar.ChildElements.Count; x++)
                {
                    AssocPar newItem = new AssocPar();
                    DDF_Elements ele = AssocPar.ChildElements[x];
                    // Associated settings are numbered from "Item-n" rather than "Param-n".
                    newItem.index = Convert.ToInt16(ele.ElementName.Replace("Item-", ""));
                    // Association fields are copied untrimmed and only into the English slot. None
                    // of the source or destination numbers is parsed here; they stay strings.
                    newItem.SrcParamNo.Value_ENG = ele.Attributes.ContainsKey("SrcParamNo") ? ele.Attributes["SrcParamNo"] : "";
                    newItem.SrcBitNo.Value_ENG = ele.Attributes.ContainsKey("SrcBitNo") ? ele.Attributes["SrcBitNo"] : "";
                    newItem.Condition.Value_ENG = ele.Attributes.ContainsKey("Condition") ? ele.Attributes["Condition"] : "";
                    newItem.SrcValue1.Value_ENG = ele.Attributes.ContainsKey("SrcValue1") ? ele.Attributes["SrcValue1"] : "";
                    newItem.SrcValue2.Value_ENG = ele.Attributes.ContainsKey("SrcValue2") ? ele.Attributes["SrcValue2"] : "";
                    newItem.DstGroupNo.Value_ENG = ele.Attributes.ContainsKey("DstGroupNo") ? ele.Attributes["DstGroupNo"] : "";
                    newItem.DstParamNo.Value_ENG = ele.Attributes.ContainsKey("DstParamNo") ? ele.Attributes["DstParamNo"] : "";
                    newItem.DstBitNo.Value_ENG = ele.Attributes.ContainsKey("DstBitNo") ? ele.Attributes["DstBitNo"] : "";
                    newItem.ComboGrpNo.Value_ENG = ele.Attributes.ContainsKey("ComboGrpNo") ? ele.Attributes["ComboGrpNo"] : "";
                    newItem.Control.Value_ENG = ele.Attributes.ContainsKey("Control") ? ele.Attributes["Control"] : "";
                    newItem.DstValue.Value_ENG = ele.Attributes.ContainsKey("DstValue") ? ele.Attributes["DstValue"] : "";
                    ddfDs.m_Parameter.m_AssocPar.Add(newItem);
                }
            }
            #endregion

            #region BitComboPar
            // A missing BitComboPar section is skipped here, in the same way as the other sections.
            DDF_Elements Bcp = result.ChildElements.Find(x => x.ElementName == "BitComboPar");
            {
                // The bare braces only limit the scope of bitComboSetIndex to this section.
                int bitComboSetIndex;
                if (Bcp != null && Bcp.ChildElements != null)
                {
                    // Three levels are walked: each Param-n element holds ComboSet-n elements, and
                    // each of those holds Item-n elements. Unlike ComboPar, the children are read
                    // directly by position without a second lookup by name.
                    for (int x = 0; x < Bcp.ChildElements.Count; x++)
                    {
                        DDF_Elements ele = Bcp.ChildElements[x];
                        int paramIndex = Convert.ToInt16(ele.ElementName.Replace("Param-", ""));
                        Param_BitComboPar newItem = new Param_BitComboPar();
                        newItem.index = paramIndex;
                        ComboSet ComboSetItem = null;
                        for (int aBitComboSetItem = 0; aBitComboSetItem < ele.ChildElements.Count; aBitComboSetItem++)
                        {
                            DDF_Elements InFo = ele.ChildElements[aBitComboSetItem];
                            // Each combo set is numbered from its "ComboSet-n" name; its items are
                            // read in document order.
                            bitComboSetIndex = Convert.ToInt16(InFo.ElementName.Replace("ComboSet-", ""));
                            // A fresh ComboSet is made for each child, so sets never share items.
                            // The variable declared before the loop ends up holding only the last
                            // set.
                            ComboSetItem = new ComboSet();
                            ComboSetItem.index = bitComboSetIndex;

                            for (int itemElement = 0; itemElement < InFo.ChildElements.Count; itemElement++)
                            {
                                // As in ComboPar, index comes from the "Item-n" name, and the
                                // Index attribute is kept as separate text.
                                int item = Convert.ToInt16(InFo.ChildElements[itemElement].ElementName.Replace("Item-", ""));
                                DDF_Elements addressInfo = InFo.ChildElements[itemElement];
                                BitComboSetItem ItemBcs = new BitComboSetItem();
                                ItemBcs.index = item;
                                ItemBcs.Name.Value_ENG = addressInfo.Attributes.ContainsKey("Name") ? addressInfo.Attributes["Name"] : "";
                                ItemBcs.Name.Value_CHT = addressInfo.Attributes.ContainsKey("Name_CHT") ? addressInfo.Attributes["Name_CHT"] : "";
                                ItemBcs.Name.Value_CHS = addressInfo.Attributes.ContainsKey("Name_CHS") ? addressInfo.Attributes["Name_CHS"] : "";
                                ItemBcs.Index.Value_ENG = addressInfo.Attributes.ContainsKey("Index") ? addressInfo.Attributes["Index"] : "";
                                ItemBcs.ItemGrpNo.Value_ENG = addressInfo.Attributes.ContainsKey("ItemGrpNo") ? addressInfo.Attributes["ItemGrpNo"] : "";

                                ComboSetItem.Item.Add(ItemBcs);
                            }
                            // A combo set is added even when it has no items, and a parameter with
                            // no combo sets is still added below.
                            newItem.ComboSet.Add(ComboSetItem);
                        }
                        ddfDs.m_Parameter.m_BitComboPar.Add(newItem);
                    }
                }
            }
            #endregion
        }
    }
}
