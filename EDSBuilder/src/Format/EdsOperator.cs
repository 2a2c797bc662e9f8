/*
 * Manages the section, key and value data in the shared EdsData store, and checks it against a
 * format read from an XML file. ParseFormat fills the format list. AddSection,
 * CombineValueListWithFormat and the format lookups then use that list to add required keys and
 * attach value names, required flags and comments. All lookups go by name and return the first
 * match, so when names repeat, later entries are not seen. ClearData empties only the section data
 * and leaves the parsed format in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;

namespace EDS_Builder.Format
{
    internal class EdsOperator
    {
        #region Declare

        readonly EdsData Data; 

        #endregion

        #region Constructor

        public EdsOperator()
        {
            Data = EdsData.Instance;
        }
        #endregion

        #region Public Method

        public SectionInfo AddSection(string sectionName)
        {
            // The section is added before its required keys because AddOrReplaceKey and
            // FindValueList find it by name in the shared list. If a section with this name
            // already exists, those lookups return the earlier one, so its keys are checked and
            // any new keys go there.
            SectionInfo SI = new SectionInfo(sectionName);
            Data.EdsInfo.Add(SI);

            //Section Add Required Value
            SectionFormatInfo sectionFormat = FindFormatSectionInfo(sectionName);
            if (sectionFormat != null)
            {
                foreach (var keyFormat in sectionFormat.KeyList.FindAll(x => x.Required))
                {
                    if (FindValueList(sectionFormat.Section, keyFormat.Key) == null)
                    {
                        KeyInfo KI = new KeyInfo(keyFormat.Key);//add new key;
                        // Makes one null string for each value in the format. For example, a key
                        // format with 3 values gives 3 ValueInfo entries with null text, each
                        // carrying its format name and comment.
                        List<string> NoFormatValueList = new List<string>(new string[keyFormat.ValueList.Count]);// add New Value;
                        List<ValueInfo> valuelist = CombineValueListWithFormat(NoFormatValueList, sectionFormat.Section, keyFormat.Key);//get valueList;

                        KI.ValueList = valuelist;
                        AddOrReplaceKey(sectionFormat.Section, KI);
                    }
                }
            }
            return SI;
        }
        /// <summary>
        /// Does nothing if no section has this name. Only the first key with the same name is
        /// removed, and the new key is added at the end, so a replaced key moves to the end of the
        /// list.
        /// </summary>
        public void AddOrReplaceKey(string sectionName, KeyInfo keyInfo)
        {
            SectionInfo SI;
            if ((SI = FindSection(sectionName)) != null)
            {
                KeyInfo KIKey = SI.KeyList.FirstOrDefault((x => x.Name == keyInfo.Name));
                if (KIKey != null)
                {
                    SI.KeyList.Remove(KIKey);
                }
                SI.KeyList.Add(keyInfo);
            }
        }

        /// <summary>
        /// The section must exist, because its key list is read without a null check. A missing key
        /// gives null.
        /// </summary>
        public KeyInfo FindKey(string sectionName, string keyName)
        {
            SectionInfo SI;
            SI = FindSection(sectionName);
            return SI.KeyList.FirstOrDefault(x => x.Name == keyName);
        }

        public void RemoveSection(string sectionName)
        {
            // Removes every section with this name, while RemoveKey only changes the first section
            // that matches.
            Data.EdsInfo.RemoveAll(x => x.Name == sectionName);
        }
        public void RemoveKey(string sectionName, string keyName)
        {
            SectionInfo SI;
            if ((SI = Data.EdsInfo.Find(x => x.Name == sectionName)) != null)
            {
                SI.KeyList.RemoveAll(x => x.Name == keyName);
            }
        }

        public SectionInfo FindSection(string sectionName)
        {
            return Data.EdsInfo.FirstOrDefault(x => x.Name == sectionName);
        }
        /// <summary>
        /// Returns the shared list itself, so changes made by the caller change the stored data.
        /// </summary>
        public List<SectionInfo> GetSectionInfoList()
        {
            return Data.EdsInfo;
        }

        /// <summary>
        /// A null list gives false.
        /// </summary>
        public bool HasOnlyOneValue(List<ValueInfo> valueList)
        {
            if ((valueList != null) && (valueList.Count == 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty list gives false. A value that is not in the list has IndexOf -1, which never
        /// equals Count - 1, so a non-empty list gives true for it.
        /// </summary>
        public bool IsNotLastValueInList(ValueInfo value, List<ValueInfo> valueList)
        {
            if ((valueList.Count > 0) && (valueList.IndexOf(value) != valueList.Count - 1))
            {
                return true;
            }
            return false;
        }

        public List<ValueInfo> FindValueList(string sectionName, string keyName)
        {
            SectionInfo SI;
            KeyInfo KI;
            SI = Data.EdsInfo.FirstOrDefault(x => x.Name == sectionName);
            if (SI != null)
            {
                KI = SI.KeyList.FirstOrDefault(x => x.Name == keyName);
                if (KI != null)
                {
                    return KI.ValueList;
                }
            }
            return null;
        }
        #endregion

        #region FormatMethod

        public SectionFormatInfo FindFormatSectionInfo(string section)
        {
            return Data.FormatList.FirstOrDefault(x => x.Section == section);
        }

        public KeyFormatInfo FindFormatKeyInfo(string section, string key)
        {
            SectionFormatInfo SFI;
            SFI = FindFormatSectionInfo(section);
            if (SFI == null)
            {
                return null;
            }
            // Matching is done by the format's IsKeyMatched rather than by comparing names, so one
            // key format can cover more than one key name.
            return SFI.KeyList.FirstOrDefault(x => x.IsKeyMatched(key));
        }

        public SectionFormatInfo FindFormatInfo(string section, string key)
        {
            // Returns the first section format with this name that has a matching key, so a key
            // not in the format gives null even when the section exists.
            return Data.FormatList.FirstOrDefault(x => ((x.Section == section) && (x.KeyList.FirstOrDefault(y => y.IsKeyMatched(key)) != null)));
        }

        public List<SectionFormatInfo> GetRequiredFormat()
        {
            return Data.FormatList.FindAll(x => x.Required == true);
        }

        public List<SectionFormatInfo> GetAllFormat()
        {
            return Data.FormatList;
        }

        public bool IsShowOnLeft(string section,string key)
        {
            KeyFormatInfo KFI = FindFormatKeyInfo(section,key);
            if (KFI == null)
            {
                return false;
            }
            return FindFormatKeyInfo(section, key).ShowOnLeftTree;
        }

        public bool HasFormat(string section,string key)
        {
            KeyFormatInfo KFI = FindFormatKeyInfo(section, key);
            if (KFI == null)
            {
                return false;
            }
            return true;
        }

        public void ParseFormat()
        {
            // The file is read from a Format folder under the application's startup folder.
            String path = Application.StartupPath + @"\Format\Format.xml";
            // The XML has three levels: section elements contain key elements, and key elements
            // contain value elements. Each element must carry every attribute read below, because
            // a missing attribute gives null and reading its Value then throws.
            XElement config = XElement.Load(path);
         
            foreach (XElement firstEle in config.Elements())
            {
                //Create SectionFormat
                string SctName = firstEle.Attribute("Name").Value;
                // Only the exact text "true" counts as true, so "True" or "1" count as false.
                bool SctRequired = (firstEle.Attribute("Required").Value == "true");
                SectionFormatInfo sectionFormat = new SectionFormatInfo() { Section = SctName, Required = SctRequired };
                // Items are appended without clearing, so parsing twice adds every format again,
                // and lookups only see the first copy.
                Data.FormatList.Add(sectionFormat);
                foreach (XElement secondEle in firstEle.Elements())
                {
                    //Create KeyFormat
                    string KeyName = secondEle.Attribute("Name").Value;
                    bool KeyRequired = (secondEle.Attribute("Required").Value == "true");
                    bool ShowOnLeftTree = (secondEle.Attribute("ShowOnLeftTree").Value == "true");
                    KeyFormatInfo keyFormat = new KeyFormatInfo() { Required = KeyRequired, Key = KeyName, ShowOnLeftTree = ShowOnLeftTree };
                    //Add To Section
                    sectionFormat.KeyList.Add(keyFormat);
                    foreach (XElement thirdEle in secondEle.Elements())
                    {
                        //Create VlaueFormatInfo and receive Value Attribute
                        string ValueName = thirdEle.Attribute("Name").Value;
                        string ValueType = thirdEle.Attribute("Type").Value;
                        bool ValueRequired = (thirdEle.Attribute("Required").Value == "true");
                        string ValueComment = thirdEle.Attribute("Comment").Value;
                        ValueFormatInfo valueInfo = new ValueFormatInfo() { Name = ValueName, Type = ValueType, Required = ValueRequired, Comment = ValueComment };
                        //Add To keyList
                        keyFormat.ValueList.Add(valueInfo);
                    }
                }
            }
        }
        #endregion

        #region Combine ValueLuikt With Format

        /// <summary>
        /// Pairs each value with the format value at the same position. For example, with 4 values
        /// and a key format of 2 values, entries 0 and 1 get the format's name, required flag and
        /// comment and are marked true. Entries 2 and 3 are plain and marked false. The result
        /// always has the same count as the input.
        /// </summary>
        public List<ValueInfo> CombineValueListWithFormat(List<string> valueList,string section, string key)
        {
            List<ValueInfo> valueInfoList = new List<ValueInfo>();
            KeyFormatInfo kfi = FindFormatKeyInfo(section, key);
            if (kfi != null)
            {
                for (int index = 0; index < valueList.Count; index++)
                {
                    if (kfi.ValueList.Count <= index)
                    {
                        ValueInfo valueInfo = new ValueInfo(valueList[index],false);
                        valueInfoList.Add(valueInfo);
                    }
                    else
                    {
                        ValueInfo valueInfo = new ValueInfo(valueList[index],true)
                        {
                            Name = kfi.ValueList[index].Name,
                            Type = kfi.ValueList[index].GetType(),
                            Reguired = kfi.ValueList[index].Required,
                            Comment = kfi.ValueList[index].Comment
                        };
                        valueInfoList.Add(valueInfo);
                    }
                }
            }
            else
            {
                // With no format for this section and key, every value is plain.
                for (int index = 0; index < valueList.Count; index++)
                {
                    ValueInfo valueInfo = new ValueInfo(valueList[index],false);
                    valueInfoList.Add(valueInfo);
                }
            }

            return valueInfoList;
        }
        #endregion

        #region ClearData

        public void ClearData()
        {
            // The format list is kept, so a new document can be built without reading the XML
            // again.
            Data.EdsInfo.Clear();
        }

        #endregion
    }
}
