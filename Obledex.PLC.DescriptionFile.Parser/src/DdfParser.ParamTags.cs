/*
 * Reads parameter and product definitions out of XML description-file elements into in-memory
 * structures. GetDdfParameter_Param builds one ParameterInfo for each "Param-N" child, with empty
 * bit, combo and check slots. The CheckPar, BitComboPar, ComboPar and BitPar setters then walk
 * their own "Param-N" children and fill those slots on the entries whose Id matches, so they only
 * have an effect once that list exists. GetDdfProduct picks one firmware-version child of the
 * product element, checks it against GetVersionList, and hands its sub-elements to section readers
 * that fill a shared ProductInformation. Failures are mostly reported by returning false, and work
 * done before a failure is not undone.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.Define;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
namespace Obledex.PLC.DescriptionFile.Parser
{
    internal sealed partial class DdfParser
    {
        #region private bool GetDdfParameter_Param(XElement paramTag, out List<ParameterInfo> parameterInfoList)
        /// <summary>
        /// Turns each child of paramTag into a ParameterInfo and keeps every attribute as its raw
        /// string, with no numeric, range or type checking. The child's element name supplies the
        /// Id. Eight attributes are required (Name, Type, Size, Field, Max, Min, Address,
        /// FieldAttr), and the rest default to empty strings. The first child that fails a check
        /// ends the method with false, and parameterInfoList then holds only the children parsed
        /// before it.
        /// </summary>
        private bool GetDdfParameter_Param(XElement paramTag, out List<ParameterInfo> parameterInfoList)
        {
            // Created before any check so the out list is non-null on every return path, including
            // a null paramTag.
            parameterInfoList = new List<ParameterInfo>();
            if (paramTag == null)
            {
                return false;
            }
            string ddfVersion = string.Empty;
            // Whatever attribute comes first in document order is taken, whatever its name. The
            // tag only needs at least one attribute; with none, parsing stops with an empty list
            // and false.
            XAttribute ddfVersionAttribute = paramTag.FirstAttribute;
            if (ddfVersionAttribute == null)
            {
                return false;
            }
            ddfVersion = ddfVersionAttribute.Value;
            string ddfParameterType = string.Empty;
            // ParamType is optional; when it is absent, ddfParameterType stays empty.
            ddfVersionAttribute = paramTag.Attribute("ParamType");
            if (ddfVersionAttribute != null)
            {
                ddfParameterType = ddfVersionAttribute.Value;
            }
            IEnumerable<XElement> paramTagList = paramTag.Elements();
            if (paramTagList == null)
            {
                return true;
            }
            // Children are handled in document order, so the list order follows the XML, and two
            // children with the same id produce two entries.
            foreach (XElement paramTagItem in paramTagList)
            {
                string name = string.Empty;
                string nameCHT = string.Empty;
                string nameCHS = string.Empty;
                string type = string.Empty;
                string size = string.Empty;
                string field = string.Empty;
                string max = string.Empty;
                string min = string.Empty;
                string defaultv = string.Empty;
                string hlpLink = string.Empty;
                string address = string.Empty;
                string unitName = string.Empty;
                string unitNameCHT = string.Empty;
                string unitNameCHS = string.Empty;
                string paramAttr = string.Empty;
                string cmdAttr = string.Empty;
                string fieldAttr = string.Empty;
                long paramId = 0;
                // The id comes from the element name: "Param-12" becomes "12" and parses to 12. A
                // name with no numeric remainder, such as "Param-A", fails TryParse and ends the
                // whole method with false.
                string sValue = paramTagItem.Name.ToString().Replace("Param-", string.Empty);
                if (long.TryParse(sValue, out paramId) == false)
                {
                    return false;
                }
                ddfVersionAttribute = paramTagItem.Attribute("Name");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                name = ddfVersionAttribute.Value;
                // Each localized name falls back to the English Name when its attribute is missing
                // or only whitespace, so NameCHT and NameCHS are empty only when Name is.
                ddfVersionAttribute = paramTagItem.Attribute("Name_CHT");
                if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                {
                    nameCHT = name;
                }
                else
                {
                    nameCHT = ddfVersionAttribute.Value;
                }
                ddfVersionAttribute = paramTagItem.Attribute("Name_CHS");
                if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                {
                    nameCHS = name;
                }
                else
                {
                    nameCHS = ddfVersionAttribute.Value;
                }
                ddfVersionAttribute = paramTagItem.Attribute("Type");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                type = ddfVersionAttribute.Value;
                ddfVersionAttribute = paramTagItem.Attribute("Size");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                size = ddfVersionAttribute.Value;
                ddfVersionAttribute = paramTagItem.Attribute("Field");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                field = ddfVersionAttribute.Value;
                ddfVersionAttribute = paramTagItem.Attribute("Max");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                max = ddfVersionAttribute.Value;
                ddfVersionAttribute = paramTagItem.Attribute("Min");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                min = ddfVersionAttribute.Value;
                // Default and HlpLink are optional and stay empty when absent, unlike the required
                // attributes around them.
                ddfVersionAttribute = paramTagItem.Attribute("Default");
                if (ddfVersionAttribute != null)
                {
                    defaultv = ddfVersionAttribute.Value;
                }
                ddfVersionAttribute = paramTagItem.Attribute("HlpLink");
                if (ddfVersionAttribute != null)
                {
                    hlpLink = ddfVersionAttribute.Value;
                }
                ddfVersionAttribute = paramTagItem.Attribute("Address");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                address = ddfVersionAttribute.Value;
                // The localized unit names are read only inside this block. Without a UnitName
                // attribute, all three unit names stay empty even if UnitName_CHT or UnitName_CHS
                // is present.
                ddfVersionAttribute = paramTagItem.Attribute("UnitName");
                if (ddfVersionAttribute != null)
                {
                    unitName = ddfVersionAttribute.Value;
                    ddfVersionAttribute = paramTagItem.Attribute("UnitName_CHT");
                    if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                    {
                        unitNameCHT = unitName;
                    }
                    else
                    {
                        unitNameCHT = ddfVersionAttribute.Value;
                    }
                    ddfVersionAttribute = paramTagItem.Attribute("UnitName_CHS");
                    if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                    {
                        unitNameCHS = unitName;
                    }
                    else
                    {
                        unitNameCHS = ddfVersionAttribute.Value;
                    }
                }
                ddfVersionAttribute = paramTagItem.Attribute("ParamAttr");
                if (ddfVersionAttribute != null)
                {
                    paramAttr = ddfVersionAttribute.Value;
                }
                ddfVersionAttribute = paramTagItem.Attribute("CmdAttr");
                if (ddfVersionAttribute != null)
                {
                    cmdAttr = ddfVersionAttribute.Value;
                }
                // FieldAttr is required, so a child missing only this last attribute still fails
                // after all the others were read.
                ddfVersionAttribute = paramTagItem.Attribute("FieldAttr");
                if (ddfVersionAttribute == null)
                {
                    return false;
                }
                fieldAttr = ddfVersionAttribute.Value;
                // Id is a ushort and paramId a long, so in an unchecked context the cast keeps the
                // low 16 bits: "Param-65537" gives Id 1. The setters below cast the same way when
                // they look entries up, so they match the same value. The bit, combo and check
                // slots start empty (CheckPar null, RangeMax empty) for the SetDdfParameter_*
                // methods to fill, and BitComboPar already carries the parameter id.
                ParameterInfo parameterInfo = new ParameterInfo()
                {
                    Id = (ushort)paramId,
                    NameENG = name,
                    NameCHT = nameCHT,
                    NameCHS = nameCHS,
                    Type = type,
                    Size = size,
                    Field = field,
                    Max = max,
                    Min = min,
                    Default = defaultv,
                    HlpLink = hlpLink,
                    Address = address,
                    UnitNameENG = unitName,
                    UnitNameCHT = unitNameCHT,
                    UnitNameCHS = unitNameCHS,
                    ParamAttr = paramAttr,
                    CmdAttr = cmdAttr,
                    FieldAttr = fieldAttr,
                    BitParList = new List<IBitPar>(),
                    ComboParList = new List<IComboPar>(),
                    BitComboPar = new BitComboPar()
                    {
                        ParamId = (ushort)paramId,
                    },
                    CheckPar = null,
                    RangeMax = string.Empty,
                };
                parameterInfoList.Add(parameterInfo);
            }
            // Also reached when paramTag has no children, which gives true with an empty list.
            return true;
        }
        #endregion

        #region private bool SetDdfParameter_CheckPar(XElement checkParTag, ref List<ParameterInfo> resultList)
        /// <summary>
        /// SetDdfParameter_CheckPar
        /// </summary>
        private bool SetDdfParameter_CheckPar(XElement checkParTag, ref List<ParameterInfo> resultList)
        {
            // Attaches a CheckPar holding English, traditional and simplified names to parameters
            // already in resultList. Only the objects inside the list are changed; the list itself
            // is never replaced. checkParTag must not be null, because Elements() is called on it
            // directly.
            IEnumerable<XElement> checkParTagList = checkParTag.Elements();
            if (checkParTagList == null)
            {
                return true;
            }
            foreach (XElement checkParTagItem in checkParTagList)
            {
                string name = string.Empty;
                string nameCHT = string.Empty;
                string nameCHS = string.Empty;
                long paramId = 0;
                // Uses the same name-to-id parsing as the base list. A non-numeric name returns
                // false and leaves the parameters already updated earlier in this loop as they
                // are.
                string sValue = checkParTagItem.Name.ToString().Replace("Param-", string.Empty);
                if (long.TryParse(sValue, out paramId) == false)
                {
                    return false;
                }
                // Matches on the truncated ushort id. With duplicate Ids in the base list,
                // FirstOrDefault takes the first one. A "Param-N" with no matching parameter is
                // skipped without error.
                ParameterInfo parameter = resultList.FirstOrDefault(x => x.Id == (ushort)paramId);
                if (parameter != null)
                {
                    // Unlike the base parameter, Name is optional here. Without it, all three
                    // names are empty, because CHT and CHS fall back to the empty English name.
                    XAttribute ddfVersionAttribute = checkParTagItem.Attribute("Name");
                    if (ddfVersionAttribute != null)
                    {
                        name = ddfVersionAttribute.Value;
                    }
                    ddfVersionAttribute = checkParTagItem.Attribute("Name_CHT");
                    if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                    {
                        nameCHT = name;
                    }
                    else
                    {
                        nameCHT = ddfVersionAttribute.Value;
                    }
                    ddfVersionAttribute = checkParTagItem.Attribute("Name_CHS");
                    if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                    {
                        nameCHS = name;
                    }
                    else
                    {
                        nameCHS = ddfVersionAttribute.Value;
                    }
                    ICheckPar checkPar = new CheckPar()
                    {
                        NameENG = name,
                        NameCHT = nameCHT,
                        NameCHS = nameCHS,
                    };
                    // Overwrites any CheckPar set before, so when two children carry the same id,
                    // the later one wins.
                    parameter.CheckPar = checkPar;
                }
            }
            return true;
        }
        #endregion

        #region private bool SetDdfParameter_BitComboPar(XElement comboParTag, ref List<ParameterInfo> resultList)
        /// <summary>
        /// SetDdfParameter_BitComboPar
        /// </summary>
        private bool SetDdfParameter_BitComboPar(XElement comboParTag, ref List<ParameterInfo> resultList)
        {
            // For each matching parameter, builds a BitComboPar from the nested structure Param-N
            // > ComboSet-N > Item-N, where each id is taken from an element name, and assigns it
            // to the parameter. A parse failure at any depth returns false at once. Parameters
            // handled earlier in the loop keep their new value, and the current one keeps its old
            // value.
            IEnumerable<XElement> comboParTagList = comboParTag.Elements();
            if (comboParTagList == null)
            {
                return true;
            }
            foreach (XElement comboParTagItem in comboParTagList)
            {
                long paramId = 0;
                string sValue = comboParTagItem.Name.ToString().Replace("Param-", string.Empty);
                if (long.TryParse(sValue, out paramId) == false)
                {
                    return false;
                }

                // Uses the same truncated-id lookup as the other setters; ids with no parameter
                // are skipped.
                ParameterInfo parameter = resultList.FirstOrDefault(x => x.Id == (ushort)paramId);
                if (parameter != null)
                {
                    // A fresh object is built for every matching child, so the BitComboPar created
                    // by GetDdfParameter_Param, or one set by an earlier child with the same id,
                    // is replaced rather than extended.
                    BitComboPar bitComboPar = new BitComboPar()
                    {
                        ParamId = (ushort)paramId
                    };
                    List<ComboSet> listComboSet = new List<ComboSet>();
                    foreach (XElement setTag in comboParTagItem.Elements())
                    {
                        if (setTag.Name == null)
                        {
                            return false;
                        }
                        long setId = 0;
                        // "ComboSet-3" gives set id 3. Any child whose name does not reduce to a
                        // number makes the whole method return false.
                        string sComboSetId = setTag.Name.ToString().Replace("ComboSet-", string.Empty);
                        if (long.TryParse(sComboSetId, out setId) == false)
                        {
                            return false;
                        }
                        ComboSet comboSet = new ComboSet()
                        {
                            ComboSetId = (ushort)setId,
                        };
                        foreach (XElement itemTag in setTag.Elements())
                        {
                            string itemNameENG = string.Empty;
                            string itemNameCHT = string.Empty;
                            string itemNameCHS = string.Empty;
                            string itemIndex = string.Empty;
                            string itemGrpNo = string.Empty;
                            if (itemTag.Name == null)
                            {
                                return false;
                            }
                            long itemId = 0;
                            // "Item-7" gives ItemId 7, cast to ushort like the other ids.
                            string sItemId = itemTag.Name.ToString().Replace("Item-", string.Empty);
                            if (long.TryParse(sItemId, out itemId) == false)
                            {
                                return false;
                            }
                            // Name, Index and ItemGrpNo are all optional. Index and ItemGrpNo stay
                            // raw strings, and missing or blank localized names fall back to Name.
                            XAttribute ddfVersionAttribute = itemTag.Attribute("Name");
                            if (ddfVersionAttribute != null)
                            {
                                itemNameENG = ddfVersionAttribute.Value;
                            }
                            ddfVersionAttribute = itemTag.Attribute("Name_CHT");
                            if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                            {
                                itemNameCHT = itemNameENG;
                            }
                            else
                            {
                                itemNameCHT = ddfVersionAttribute.Value;
                            }
                            ddfVersionAttribute = itemTag.Attribute("Name_CHS");
                            if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                            {
                                itemNameCHS = itemNameENG;
                            }
                            else
                            {
                                itemNameCHS = ddfVersionAttribute.Value;
                            }
                            ddfVersionAttribute = itemTag.Attribute("Index");
                            if (ddfVersionAttribute != null)
                            {
                                itemIndex = ddfVersionAttribute.Value;
                            }
                            ddfVersionAttribute = itemTag.Attribute("ItemGrpNo");
                            if (ddfVersionAttribute != null)
                            {
                                itemGrpNo = ddfVersionAttribute.Value;
                            }
                            Item item = new Item()
                            {
                                ItemId = (ushort)itemId,
                                NameENG = itemNameENG,
                                NameCHT = itemNameCHT,
                                NameCHS = itemNameCHS,
                                Index = itemIndex,
                                ItemGrpNo = itemGrpNo,
                            };
                            // Items keep their document order within their set.
                            comboSet.Items.Add(item);
                        }
                        listComboSet.Add(comboSet);
                    }
                    // Starts from whatever ComboSets the new BitComboPar holds when it is
                    // constructed. Any set there whose id also appears in the XML is dropped, and
                    // the parsed sets are appended after the ones that remain. Parsed sets are not
                    // removed against each other, so two ComboSet-1 children both end up in the
                    // list.
                    List<IComboSet> newCombSetList = bitComboPar.ComboSets.ToList();
                    foreach (ComboSet item in listComboSet)
                    {
                        newCombSetList.RemoveAll(x => x.ComboSetId == item.ComboSetId);
                    }
                    newCombSetList.AddRange(listComboSet);
                    bitComboPar.ComboSets = newCombSetList;
                    parameter.BitComboPar = bitComboPar;
                }
            }
            return true;
        }
        #endregion

        #region private bool SetDdfParameter_ComboPar(XElement comboParTag, ref List<ParameterInfo> resultList)
        /// <summary>
        /// SetDdfParameter_ComboPar
        /// </summary>
        private bool SetDdfParameter_ComboPar(XElement comboParTag, ref List<ParameterInfo> resultList)
        {
            // Merges the flat Item-N children of each Param-N into that parameter's ComboParList,
            // keyed by item id. Unlike BitComboPar, the existing list is kept and merged, so
            // entries from an earlier call survive unless the same id arrives again.
            IEnumerable<XElement> comboParTagList = comboParTag.Elements();
            if (comboParTagList == null)
            {
                return true;
            }
            foreach (XElement comboParTagItem in comboParTagList)
            {
                long paramId = 0;
                string sValue = comboParTagItem.Name.ToString().Replace("Param-", string.Empty);
                if (long.TryParse(sValue, out paramId) == false)
                {
                    return false;
                }

                // Uses the same truncated-id lookup; a Param-N without a matching parameter
                // contributes nothing.
                ParameterInfo parameter = resultList.FirstOrDefault(x => x.Id == (ushort)paramId);
                if (parameter != null)
                {
                    List<IComboPar> listComboPar = new List<IComboPar>();
                    foreach (XElement itemTag in comboParTagItem.Elements())
                    {
                        string itemNameENG = string.Empty;
                        string itemNameCHT = string.Empty;
                        string itemNameCHS = string.Empty;
                        string itemIndex = string.Empty;
                        string itemGrpNo = string.Empty;
                        if (itemTag.Name == null)
                        {
                            return false;
                        }
                        long itemId = 0;
                        // "Item-4" gives combo id 4. A non-numeric name ends the method with false
                        // before this parameter's list is touched.
                        string sItemId = itemTag.Name.ToString().Replace("Item-", string.Empty);
                        if (long.TryParse(sItemId, out itemId) == false)
                        {
                            return false;
                        }
                        // The names are optional, and blank localized names fall back to the
                        // English one; Index and ItemGrpNo stay empty when absent.
                        XAttribute ddfVersionAttribute = itemTag.Attribute("Name");
                        if (ddfVersionAttribute != null)
                        {
                            itemNameENG = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = itemTag.Attribute("Name_CHT");
                        if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                        {
                            itemNameCHT = itemNameENG;
                        }
                        else
                        {
                            itemNameCHT = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = itemTag.Attribute("Name_CHS");
                        if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                        {
                            itemNameCHS = itemNameENG;
                        }
                        else
                        {
                            itemNameCHS = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = itemTag.Attribute("Index");
                        if (ddfVersionAttribute != null)
                        {
                            itemIndex = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = itemTag.Attribute("ItemGrpNo");
                        if (ddfVersionAttribute != null)
                        {
                            itemGrpNo = ddfVersionAttribute.Value;
                        }
                        ComboPar comboPar = new ComboPar()
                        {
                            Id = (ushort)itemId,
                            NameENG = itemNameENG,
                            NameCHT = itemNameCHT,
                            NameCHS = itemNameCHS,
                            Index = itemIndex,
                            ItemGrpNo = itemGrpNo,
                        };
                        listComboPar.Add(comboPar);
                    }
                    // This is the parameter's own list object, so RemoveAll changes it in place
                    // before the sorted copy replaces it. Example: existing ids {1, 3} and parsed
                    // ids {3, 2}. Removing 3 leaves {1}; adding 2 and 3 and sorting gives {1, 2,
                    // 3}.
                    List<IComboPar> listComboParitem = parameter.ComboParList;
                    foreach (IComboPar item in listComboPar.OrderBy(x => x.Id).ToList())
                    {
                        listComboParitem.RemoveAll(x => x.Id == item.Id);
                    }
                    listComboParitem.AddRange(listComboPar.OrderBy(x => x.Id).ToList());
                    // The final order is always ascending by Id. OrderBy is stable, so duplicate
                    // Item-N ids from the XML stay in document order next to each other.
                    parameter.ComboParList = listComboParitem.OrderBy(x => x.Id).ToList();
                }
            }
            return true;
        }
        #endregion

        #region private bool SetDdfParameter_BitPar(XElement bitParTag, ref List<ParameterInfo> resultList)
        /// <summary>
        /// SetDdfParameter_BitPar
        /// </summary>
        private bool SetDdfParameter_BitPar(XElement bitParTag, ref List<ParameterInfo> resultList)
        {
            // For each matching parameter, reads Set-N children into BitPar entries and merges
            // them into BitParList by id. Every attribute of a set is optional here, unlike the
            // base parameter.
            IEnumerable<XElement> bitParTagList = bitParTag.Elements();
            if (bitParTagList == null)
            {
                return true;
            }
            foreach (XElement bitParTagItem in bitParTagList)
            {
                string v = string.Empty;
                long paramId = 0;
                // Uses the same "Param-N" id parsing and truncated-id lookup as the other setters.
                string sValue = bitParTagItem.Name.ToString().Replace("Param-", string.Empty);
                if (long.TryParse(sValue, out paramId) == false)
                {
                    return false;
                }

                ParameterInfo parameter = resultList.FirstOrDefault(x => x.Id == (ushort)paramId);
                if (parameter != null)
                {
                    List<IBitPar> listBitPar = new List<IBitPar>();
                    foreach (XElement setTag in bitParTagItem.Elements())
                    {
                        string name = string.Empty;
                        string labelName = string.Empty;
                        string nameCHT = string.Empty;
                        string nameCHS = string.Empty;
                        string labelNameCHT = string.Empty;
                        string labelNameCHS = string.Empty;
                        string size = string.Empty;
                        string field = string.Empty;
                        string max = string.Empty;
                        string min = string.Empty;
                        string defaultv = string.Empty;
                        string bitAttr = string.Empty;
                        string fieldAttr = string.Empty;
                        if (setTag.Name == null)
                        {
                            return false;
                        }
                        long setId = 0;
                        // "Set-5" gives a BitPar Id of 5. A name that does not reduce to a number
                        // returns false, leaving this parameter's BitParList unchanged.
                        string sComboSetId = setTag.Name.ToString().Replace("Set-", string.Empty);
                        if (long.TryParse(sComboSetId, out setId) == false)
                        {
                            return false;
                        }

                        // Name and LabelName each feed their own localized fallbacks: a missing or
                        // whitespace CHT or CHS value takes the English one.
                        XAttribute ddfVersionAttribute = setTag.Attribute("Name");
                        if (ddfVersionAttribute != null)
                        {
                            name = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("Name_CHT");
                        if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                        {
                            nameCHT = name;
                        }
                        else
                        {
                            nameCHT = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("Name_CHS");
                        if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                        {
                            nameCHS = name;
                        }
                        else
                        {
                            nameCHS = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("LabelName");
                        if (ddfVersionAttribute != null)
                        {
                            labelName = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("LabelName_CHT");
                        if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                        {
                            labelNameCHT = labelName;
                        }
                        else
                        {
                            labelNameCHT = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("LabelName_CHS");
                        if (ddfVersionAttribute == null || string.IsNullOrWhiteSpace(ddfVersionAttribute.Value))
                        {
                            labelNameCHS = labelName;
                        }
                        else
                        {
                            labelNameCHS = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("Size");
                        if (ddfVersionAttribute != null)
                        {
                            size = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("Field");
                        if (ddfVersionAttribute != null)
                        {
                            field = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("Max");
                        if (ddfVersionAttribute != null)
                        {
                            max = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("Min");
                        if (ddfVersionAttribute != null)
                        {
                            min = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("Default");
                        if (ddfVersionAttribute != null)
                        {
                            defaultv = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("BitAttr");
                        if (ddfVersionAttribute != null)
                        {
                            bitAttr = ddfVersionAttribute.Value;
                        }
                        ddfVersionAttribute = setTag.Attribute("FieldAttr");
                        if (ddfVersionAttribute != null)
                        {
                            fieldAttr = ddfVersionAttribute.Value;
                        }
                        // Size and Field are the only values converted. Empty or whitespace gives
                        // 0; otherwise ushort.Parse runs, so a value such as "abc" or "70000"
                        // throws FormatException or OverflowException instead of returning false.
                        // Max, Min, Default and the attribute strings stay raw.
                        IBitPar bitPar = new BitPar()
                        {
                            Id = (ushort)setId,
                            NameENG = name,
                            NameCHT = nameCHT,
                            NameCHS = nameCHS,
                            LabelNameENG = labelName,
                            LabelNameCHT = labelNameCHT,
                            LabelNameCHS = labelNameCHS,
                            Size = string.IsNullOrWhiteSpace(size) ? (ushort)0 : ushort.Parse(size),
                            Field = string.IsNullOrWhiteSpace(field) ? (ushort)0 : ushort.Parse(field),
                            Max = max,
                            Min = min,
                            Default = defaultv,
                            BitAttr = bitAttr,
                            FieldAttr = fieldAttr
                        };
                        listBitPar.Add(bitPar);
                    }
                    // ToList copies the current entries, so the parameter's list is not changed
                    // until the assignment below. Example: existing ids {0, 1, 2} and parsed ids
                    // {1, 4}. Removing 1 leaves {0, 2}, and appending gives {0, 2, 1, 4}. Unlike
                    // ComboParList, the result is not sorted.
                    List<IBitPar> listBitParitem = parameter.BitParList.ToList();
                    foreach (IBitPar item in listBitPar)
                    {
                        listBitParitem.RemoveAll(x => x.Id == item.Id);
                    }
                    listBitParitem.AddRange(listBitPar);
                    parameter.BitParList = listBitParitem;
                }
            }
            return true;
        }
        #endregion

        #region private bool GetDdfProduct(XElement productTag, string ddfVersion, out Product product, out string errorMessage, bool cpuFirst = true)
        /// <summary>
        /// GetDdfProduct
        /// </summary>
        private bool GetDdfProduct(XElement productTag, string ddfVersion, out Product product, out string errorMessage, bool cpuFirst = true)
        {
            // Both out values are set first so they are defined on every return. On failure,
            // product is a new Product whose ProductInformation this method never assigned.
            errorMessage = string.Empty;
            product = new Product();
            // An empty version list fails at once, with errorMessage still empty and nothing
            // logged, unlike most later failures.
            IEnumerable<string> versionList = GetVersionList();
            if (!versionList.Any())
            {
                return false;
            }
            // productTag must not be null. An element with no children fails with a logged
            // message.
            IEnumerable<XElement> productTagList = productTag.Elements();
            if (!productTagList.Any())
            {
                errorMessage = "Ddf product version Can't be 0";
                Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                return false;
            }

            // An OrigVersion child is required because its FWVer is the fallback version. Without
            // it, the method returns false with no message.
            XElement origVersion = productTagList.FirstOrDefault(x => x.Name.ToString() == "OrigVersion");
            if (origVersion == null)
            {
                return false;
            }
            string newEstVersion = origVersion.Attribute("FWVer").Value;
            // Looks for the first child whose FWVer equals the requested version. Children are
            // read in order up to a match, and each one read is expected to carry an FWVer
            // attribute.
            XElement productVersion = productTagList.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);
            List<XElement> productVersionElements = new List<XElement>();
            if (productVersion != null)
            {
                productVersionElements  = productVersion.Elements().ToList();
            }
            // Falls back to the OrigVersion FWVer when the requested version is that one, has no
            // child, or has a child with no sub-elements. Example: OrigVersion has FWVer "1.0" and
            // "2.0" is requested. If no child has FWVer "2.0", or that child is empty, ddfVersion
            // becomes "1.0".
            if (ddfVersion == newEstVersion || productVersion == null || !productVersionElements.Any())
            {
                ddfVersion = newEstVersion;
            }

            // Searched again because the version may have changed. With the fallback, this is the
            // first child whose FWVer equals OrigVersion's, which is OrigVersion itself unless an
            // earlier child carries the same FWVer.
            productVersion = productTagList.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);
            if (productVersion == null)
            {
                errorMessage = "Ddf product version Tag not found";
                Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                return false;
            }
            // The chosen FWVer must also appear in GetVersionList. The comparison is an exact,
            // case-sensitive string match.
            if (versionList.FirstOrDefault(x => x == productVersion.Attribute("FWVer").Value) == null)
            {
                errorMessage = "Ddf product version not found";
                Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                return false;
            }
            // The chosen version must have sub-elements; the fallback above does not check this
            // for the OrigVersion content it switches to.
            if (!productVersion.Elements().Any())
            {
                errorMessage = "Ddf product Elements Tag not found";
                Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                return false;
            }
            // ProdIdent, ProdDescr and ProdAppear must all be present. DataExch is not part of
            // this check.
            if (productVersion.Element("ProdIdent") == null
                || productVersion.Element("ProdDescr") == null
                || productVersion.Element("ProdAppear") == null)
            {
                errorMessage = "Ddf product ProdIdent ProdDescr ProdAppear Tag not found";
                Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                return false;
            }
            // ProdIdent is read first because it creates productInformation; every later reader
            // receives it by ref and adds to it, so this call must stay ahead of them.
            if (!GetDdfProduct_ProdIdent(productVersion.Element("ProdIdent"), out ProductInformation productInformation, out string prodIdentErrorMessage))
            {
                errorMessage = prodIdentErrorMessage;
                Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                return false;
            }
            // DataExch is passed even when the element is absent, in which case Element returns
            // null.
            if (!GetDdfProduct_DataExch(productVersion.Element("DataExch"), ref productInformation, out string dataExchErrorMessage))
            {
                errorMessage = dataExchErrorMessage;
                Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                return false;
            }
            // The other sections are dispatched by name in document order, so a section that
            // appears twice is read twice. ProdIdent, DataExch and unknown names fall to default
            // and are skipped here. ProdDescr, ProdAppear and InstallLimit can fail the whole
            // call; ModuleIO, PurchList, SoftLink and HWDescr are called without a success check.
            foreach (XElement elementItem in productVersion.Elements())
            {
                string elementItemName = elementItem.Name.ToString();
                switch (elementItemName)
                {
                    case "ProdDescr":
                        // cpuFirst reaches only the ProdDescr reader.
                        if (!GetDdfProduct_ProdDescr(elementItem, ref productInformation, out string pDdfProductMessage, cpuFirst))
                        {
                            errorMessage = pDdfProductMessage;
                            Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                            return false;
                        }
                        break;
                    case "ProdAppear":
                        if (!GetDdfProduct_ProdAppear(elementItem, ref productInformation, out string prodAppearErrorMessage))
                        {
                            errorMessage = prodAppearErrorMessage;
                            Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                            return false;
                        }
                        break;
                    case "ModuleIO":
                        GetDdfProduct_ModuleIO(elementItem, ref productInformation);
                        break;
                    case "InstallLimit":
                        if (!GetDdfProduct_InstallLimit(elementItem, ref productInformation, out string installLimitErrorMessage))
                        {
                            errorMessage = installLimitErrorMessage;
                            Common.Logger.Log.Write(Common.Logger.Level.Error, errorMessage);
                            return false;
                        }
                        break;
                    case "PurchList":
                        GetDdfProduct_PurchList(elementItem, ref productInformation);
                        break;
                    case "SoftLink":
                        GetDdfProduct_SoftLink(elementItem, ref productInformation);
                        break;
                    case "HWDescr":
                        GetDdfProduct_HWDescr(elementItem, ref productInformation);
                        break;
                    default:
                        break;
                }
            }
            // Assigned only after every checked reader has succeeded, so a failed call never
            // exposes partly filled information through product.
            product.ProductInformation = productInformation;   
            return true;
        }
        #endregion
    }
}
