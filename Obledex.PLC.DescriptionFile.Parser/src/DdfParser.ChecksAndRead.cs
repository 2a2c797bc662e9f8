/*
 * Validates and loads XML device description content for the parser. ReadFile removes an embedded
 * length marker from the protected file body and Base64-decodes it to UTF-8 text. GetXElement
 * parses that text into an XElement and maps each failure to an empty string or null. The Check...
 * methods then walk the tree under OrigVersion: CheckProductTag runs the product checks in a fixed
 * order, and CheckParameterTag validates parameters, bit and combo definitions, groups and
 * associations; each stops at the first problem and reports it as a message. Most product checks
 * read attributes through GetAttribute, which searches the parser's _xmlElement rather than the
 * element passed in, so that field must hold the loaded document first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Define;

namespace Obledex.PLC.DescriptionFile.Parser
{
    internal sealed partial class DdfParser
    {
        #region 私有屬性

        /// <summary>
        /// 快取已讀取的圖片，不重複讀取
        /// </summary>
        private static Dictionary<string, Image> _imageCache = new Dictionary<string, Image>();

        #endregion

        /// <summary>
        ///   檢查 ParameterTag 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <returns> 檢查有標籤與正確值則回傳 TRUE 否則回傳 FALSE</returns>
        private MyResult CheckParameterTag(XElement xmlElement)
        {
            // Passing null yields success, so an absent parameter element is not an error here.
            if (xmlElement == null)
            {
                return new MyResult() { Result = true };
            }

            #region ParameterList

            // Parameters are read from the Param child of OrigVersion, and this same parameter
            // list is reused later to resolve every ParamNo reference in Group and AssocPar.
            XElement parameterListTag = xmlElement.Element("OrigVersion").Element("Param");

            if (parameterListTag == null)
            {
                return new MyResult { Result = false, ErrorMessage = "Param \"OrigVersion\" has no value." };
            }

            IEnumerable<XElement> parameterList = parameterListTag.Elements();

            // Each parameter is validated in turn, and the first failing rule ends the whole check
            // with its message; later parameters and the Group and AssocPar sections are then not
            // examined.
            foreach (var parameter in parameterList)
            {
                // Field is mandatory because its value selects which extra cross-checks below
                // apply to this parameter.
                if (parameter.Attribute("Field") == null)
                {
                    return new MyResult() { Result = false, ErrorMessage = parameter.Name.ToString() + " \"Field\" has no value." };
                }

                #region Check BitPar Value and Default Value

                #region 檢驗 BitPar，若檢查異常則回傳 false

                // A Field value of 23 requires a BitPar entry whose local name equals this
                // parameter's, and the bit fields in that entry must add up to the parameter's
                // Default.
                if (parameter.Attribute("Field").Value.Equals("23"))  //如果是複數位元參數，需要檢查
                {
                    XElement bitParTag = xmlElement.Element("OrigVersion").Element("BitPar");
                    if (bitParTag == null)
                    {
                        return new MyResult() { Result = false, ErrorMessage = parameter.Name.ToString() + " \"BitPar\" has no value." };
                    }

                    // Matching is by local name only, so a BitPar child named Param-12 pairs with
                    // the parameter element named Param-12.
                    XElement bitPar = bitParTag.Elements().FirstOrDefault(x => x.Name.LocalName == parameter.Name.LocalName);
                    if (bitPar == null)
                    {
                        return new MyResult() { Result = false, ErrorMessage = parameter.Name.ToString() + " \"BitPar\" has no value." };

                    }

                    uint intDefault = 0;
                    // A missing Default becomes an empty string, which fails both parses below and
                    // so is reported as a wrong value.
                    string stringDefault = (string)parameter.Attribute("Default") ?? string.Empty;
                    // Text containing 0x is read as hexadecimal after that prefix is removed;
                    // anything else is read as a plain unsigned decimal, so Defaults of 0x1F and
                    // 31 both yield 31.
                    if (stringDefault.Contains("0x"))
                    {
                        stringDefault = stringDefault.Replace("0x", string.Empty);
                        if (!(UInt32.TryParse(stringDefault, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out intDefault)))
                        {
                            return new MyResult() { Result = false, ErrorMessage = bitPar.Name.ToString() + " \"Default\" has wrong value." };
                        }
                    }
                    else
                    {
                        if (!(UInt32.TryParse(stringDefault, out intDefault)))
                        {
                            return new MyResult() { Result = false, ErrorMessage = bitPar.Name.ToString() + " \"Default\" has wrong value." };
                        }
                    }



                    // The expected combined value is built from the BitPar children in document
                    // order, with the first child occupying the lowest bits.
                    uint calculatedBitParValue = 0;
                    IEnumerable<XElement> content = bitPar.Elements();
                    // bitIndex is the running bit offset: it starts at 0 and grows by each child's
                    // Size, so children with sizes 4, 2 and 8 start at bits 0, 4 and 6.
                    int bitIndex = 0; // 當前bit位置

                    foreach (XElement item in content)
                    {
                        int size;
                        // Size must parse as a 32-bit integer because it is used both as a shift
                        // count and to advance bitIndex.
                        if (!Int32.TryParse(item.Attribute("Size").Value, out size))
                        {
                            return new MyResult() { Result = false, ErrorMessage = bitPar.Name.ToString() + " \"BitPar Size\" has wrong value." };
                        }
                        // Each bit field's Default is parsed the same way as the parameter
                        // Default: hexadecimal when it contains 0x, decimal otherwise.
                        string stringDefaultBit = item.Attribute("Default").Value;
                        if (stringDefaultBit.Contains("0x"))
                        {
                            stringDefaultBit = stringDefaultBit.Replace("0x", string.Empty);
                            uint intDefaultBit;
                            if (!(UInt32.TryParse(stringDefaultBit, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out intDefaultBit)))
                            {
                                return new MyResult() { Result = false, ErrorMessage = bitPar.Name.ToString() + " \"BitPar Default\" has wrong value." };
                            }

                            // In the hexadecimal case the value must fit in Size bits: with Size
                            // 3, 0x7 passes because 7 >> 3 is 0, while 0x8 fails because 8 >> 3 is
                            // 1.
                            if ((intDefaultBit >> size) != 0)
                            {
                                return new MyResult() { Result = false, ErrorMessage = bitPar.Name.ToString() + " \"BitPar Default and Size\" has wrong value." };
                            }

                            // Each field is shifted to its offset and added; with a field of Size
                            // 4 and Default 0x3 followed by one of Size 4 and Default 0x5, the
                            // total is 0x3 + (0x5 << 4) = 0x53.
                            calculatedBitParValue = calculatedBitParValue + (intDefaultBit << bitIndex);
                            bitIndex = bitIndex + size;

                        }
                        else
                        {
                            uint intDefaultBit;
                            if (!(UInt32.TryParse(stringDefaultBit, out intDefaultBit)))
                            {
                                return new MyResult() { Result = false, ErrorMessage = bitPar.Name.ToString() + " \"BitPar Default\" has wrong value." };
                            }

                            calculatedBitParValue = calculatedBitParValue + (intDefaultBit << bitIndex);
                            bitIndex = bitIndex + size;
                        }
                    }

                    // The parameter Default must equal the assembled value exactly. In the 0x53
                    // example, a Default of 0x53 or 83 passes, while 0x35 fails and the message
                    // shows both numbers in hexadecimal.
                    if (calculatedBitParValue != intDefault)
                    {
                        return new MyResult() { Result = false, ErrorMessage = bitPar.Name.ToString() + " \"BitPar Default Value\" (" + "0x" + calculatedBitParValue.ToString("X") + ") different with " +
                                     "\"parameter Default Value\" (" + "0x" + intDefault.ToString("X") + ")" };
                    }
                }

                #endregion

                #region 檢驗 ComboPar，若檢查異常則回傳 false

                // Field values 21, 22 and 32 require a ComboPar entry with the same local name as
                // the parameter; only its presence is checked here, not its contents.
                if (parameter.Attribute("Field").Value.Equals("21") || parameter.Attribute("Field").Value.Equals("22") || parameter.Attribute("Field").Value.Equals("32")) //如果是通訊模式參數，需要檢查
                {
                    XElement comboParTag = xmlElement.Element("OrigVersion").Element("ComboPar");

                    if (comboParTag == null)
                    {
                        return new MyResult() { Result = false, ErrorMessage = "\"ComboPar\" has no value." };
                    }

                    XElement comboPar = comboParTag.Elements().FirstOrDefault(x => x.Name.LocalName == parameter.Name.LocalName);

                    if (comboPar == null)
                    {
                        return new MyResult() { Result = false, ErrorMessage = "\"ComboPar\" has no value." };
                    }

                }

                #endregion

                #endregion
            }

            #endregion

            #region GroupTag

            // Group is checked only after all parameters pass, and CheckGroupTag reports a missing
            // Group element as an error.
            XElement groupTag = xmlElement.Element("OrigVersion").Element("Group");
            var result = CheckGroupTag(groupTag, parameterList);
            if (!result.Result)
            {
                return result;
            }

            #endregion

            #region AssocPart

            // AssocPar is checked last and, unlike Group, may be absent.
            XElement assocPartTag = xmlElement.Element("OrigVersion").Element("AssocPar");
            result = CheckAssocParTag(assocPartTag, parameterList);
            if (!result.Result)
            {
                return result;
            }

            #endregion

            // Success means every parameter rule, the group references and the association
            // references all held.
            return new MyResult { Result = true };
        }

        /// <summary>
        ///  檢查 AssocPart Tag 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "parameterList"> xml的Parameter元素列表</param>
        /// <returns> 檢查有標籤回傳 TRUE 否則回傳 FALSE</returns>
        private MyResult CheckAssocParTag(XElement xmlElement, IEnumerable<XElement> parameterList)
        {
            // No AssocPar element means there are no associations to verify, so this returns
            // success.
            if (xmlElement == null)
            {
                return new MyResult { Result = true };
            }
            // Each association child needs existing source and destination parameters plus
            // non-empty Condition, SrcValue1 and Control attributes; the first failure is
            // returned.
            foreach (XElement item in xmlElement.Elements())
            {
                // The cast to string gives null for a missing attribute, so an absent SrcParamNo
                // and an empty one are both reported as having no value.
                string pNo = (string)item.Attribute("SrcParamNo");
                if (string.IsNullOrEmpty(pNo))
                {
                    return new MyResult { Result = false, ErrorMessage = item.Name.ToString() + " Mandatory attribute \"SrcParamNo\" has no value." };
                }
                if (!CheckParameterExist(parameterList, pNo).Result)
                {
                    // The lookup is repeated to return its result, which names the parameter that
                    // was not found.
                    return CheckParameterExist(parameterList, pNo);
                }
                pNo = (string)item.Attribute("DstParamNo");
                if (string.IsNullOrEmpty(pNo))
                {
                    return new MyResult { Result = false, ErrorMessage = item.Name.ToString() + " Mandatory attribute \"DstParamNo\" has no value." };
                }
                if (!CheckParameterExist(parameterList, pNo).Result)
                {
                    return CheckParameterExist(parameterList, pNo);
                }

                if (string.IsNullOrEmpty((string)item.Attribute("Condition")))
                {
                    return new MyResult { Result = false, ErrorMessage = item.Name.ToString() + " Mandatory attribute \"Condition\" has no value." };
                }

                if (string.IsNullOrEmpty((string)item.Attribute("SrcValue1")))
                {
                    return new MyResult { Result = false, ErrorMessage = item.Name.ToString() + " Mandatory attribute \"SrcValue1\" has no value." };
                }

                if (string.IsNullOrEmpty((string)item.Attribute("Control")))
                {
                    return new MyResult { Result = false, ErrorMessage = item.Name.ToString() + " Mandatory attribute \"Control\" has no value." };
                }
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        ///   檢查 GroupTag 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "parameterList"> xml的Parameter元素列表</param>
        /// <returns> 檢查有標籤回傳 TRUE 否則回傳 FALSE</returns>
        private MyResult CheckGroupTag(XElement xmlElement, IEnumerable<XElement> parameterList)
        {
            // Unlike AssocPar, a missing Group element is a failure.
            if (xmlElement == null)
            {
                return new MyResult { Result = false, ErrorMessage = "Mandatory attribute \"Group\" has no value." };
            }

            // Groups are checked three levels deep: every top-level child, its children and their
            // children must carry a ParamNo that resolves against the parameter list; deeper
            // nesting is not inspected.
            foreach (XElement item in xmlElement.Elements())
            {
                //第一層
                string pNo = item.Attribute("ParamNo").Value;
                if (!CheckParameterExist(parameterList, pNo).Result)
                {
                    return CheckParameterExist(parameterList, pNo);
                }

                //group第二層
                if (item.Elements() != null)
                {
                    foreach (XElement ItemLvl2 in item.Elements())
                    {
                        //檢查ParamNo
                        pNo = ItemLvl2.Attribute("ParamNo").Value;
                        if (!CheckParameterExist(parameterList, pNo).Result)
                        {
                            return CheckParameterExist(parameterList, pNo);
                        }

                        //group第三層  
                        if (ItemLvl2.Elements() != null)
                        {
                            foreach (XElement ItemLvl3 in ItemLvl2.Elements())
                            {
                                //檢查ParamNo
                                pNo = ItemLvl3.Attribute("ParamNo").Value;
                                if (!CheckParameterExist(parameterList, pNo).Result)
                                {
                                    return CheckParameterExist(parameterList, pNo);
                                }
                            }
                        }
                    }
                }
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        ///  檢查參數是否存在參數清單
        /// </summary>
        /// <param name = "parameterList"> xml的Parameter元素列表</param>
        /// <param name = "paramNo"> 參數編號 </param>
        /// <returns> 有此參數回TRUE，否則為FALSE</returns>
        private MyResult CheckParameterExist(IEnumerable<XElement> parameterList, string paramNo)
        {
            // An empty reference is accepted without lookup, so a group or association entry with
            // a blank ParamNo passes.
            if (paramNo.Equals(string.Empty))
            {
                return new MyResult { Result = true };
            }

            // StringExtension.SplitParamNoToList turns the reference text into numbers, so one
            // ParamNo may name several parameters, and all of them must exist.
            List<uint> ll = StringExtension.SplitParamNoToList(paramNo);
            foreach (var param in ll)
            {
                // Each number N is checked against a parameter element whose local name is exactly
                // Param-N. With numbers 5 and 7, both Param-5 and Param-7 must be present, and the
                // first absent one is named in the error.
                if (parameterList.FirstOrDefault(x => x.Name.LocalName == "Param-" + param.ToString()) == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "Param-" + param.ToString() + " ,does not exist" };
                }
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        ///  檢查 ProductTag 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "errorMessage"> 回傳無此標籤，或者識別不到所需的值</param>
        /// <returns> 檢查有標籤與正確值則回傳TRUE 否則回傳 FALSE</returns>
        private bool CheckProductTag(XElement xmlElement, out string errorMessage)
        {
            // errorMessage stays empty on success and is overwritten by the failing sub-check
            // otherwise.
            errorMessage = string.Empty;
            // The Product element itself is mandatory, whereas CheckParameterTag accepts a null
            // parameter element.
            if (xmlElement == null)
            {
                errorMessage = "Mandatory tag \"Product\" does not exist.";
                return false;
            }

            #region 第一階checking

            //檢查 ProductTag
            XElement prodIdentTag = xmlElement.Element("OrigVersion").Element("ProdIdent");
            // The sub-checks run in a fixed order, identification first and output description
            // last, and the first one that fails decides the reported message.
            if (!CheckProdIdentTag(prodIdentTag, out errorMessage))
            {
                return false;
            }

            XElement prodDescrTag = xmlElement.Element("OrigVersion").Element("ProdDescr");
            if (!CheckProdDescrTag(prodDescrTag, out errorMessage))
            {
                return false;
            }

            XElement prodAppearTag = xmlElement.Element("OrigVersion").Element("ProdAppear");
            if (!CheckProdAppearTag(prodAppearTag, out errorMessage))
            {
                return false;
            }

            XElement installLimitTag = xmlElement.Element("OrigVersion").Element("InstallLimit");
            if (!CheckInstallLimitTag(installLimitTag, out errorMessage))
            {
                return false;
            }

            XElement inDescr = xmlElement.Element("OrigVersion").Element("InDescr");
            if (!CheckInDescrTag(inDescr, out errorMessage))
            {
                return false;
            }

            XElement outDescr = xmlElement.Element("OrigVersion").Element("OutDescr");
            if (!CheckOutDescrTag(outDescr, out errorMessage))
            {
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        ///  檢查 OutDescrTag 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "errorMessage"> 回傳無此標籤，或者識別不到所需的值</param>
        /// <returns> 檢查有標籤與正確值則回傳TRUE 否則回傳 FALSE</returns>
        private bool CheckOutDescrTag(XElement xmlElement, out string errorMessage)
        {
            // Only the presence of the OutDescr element and of five attributes on each child is
            // checked; empty attribute values pass.
            errorMessage = string.Empty;
            if (xmlElement == null)
            {
                errorMessage = "Mandatory tag \"OutDescr\" does not exist.";
                return false;
            }

            IEnumerable<XElement> content = xmlElement.Elements(); //取得所有的子元素
            if (content == null)
            {
                return true;
            }

            // An OutDescr element with no children passes, since this loop then has nothing to
            // reject.
            foreach (XElement item in content)
            {
                if (item.Attribute("Name") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"Name\" does not exist.";
                    return false;
                }
                if (item.Attribute("DataUnit") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"DataUnit\" does not exist.";
                    return false;
                }
                if (item.Attribute("WordBegin") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"WordBegin\" does not exist.";
                    return false;
                }
                if (item.Attribute("BitBegin") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"BitBegin\" does not exist.";
                    return false;
                }
                if (item.Attribute("Length") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"Length\" does not exist.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///  檢查 InDescrTag 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "errorMessage"> 回傳無此標籤，或者識別不到所需的值</param>
        /// <returns> 檢查有標籤與正確值則回傳TRUE 否則回傳 FALSE</returns>
        private bool CheckInDescrTag(XElement xmlElement, out string errorMessage)
        {
            // The same rules as CheckOutDescrTag apply to InDescr: the element must exist, and
            // each child must carry Name, DataUnit, WordBegin, BitBegin and Length, whatever their
            // values.
            errorMessage = string.Empty;
            if (xmlElement == null)
            {
                errorMessage = "Mandatory tag \"InDescr\" does not exist.";
                return false;
            }

            IEnumerable<XElement> content = xmlElement.Elements(); //取得所有的子元素
            if (content == null)
            {
                return true;
            }

            foreach (XElement item in content)
            {
                if (item.Attribute("Name") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"Name\" does not exist.";
                    return false;
                }
                if (item.Attribute("DataUnit") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"DataUnit\" does not exist.";
                    return false;
                }
                if (item.Attribute("WordBegin") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"WordBegin\" does not exist.";
                    return false;
                }
                if (item.Attribute("BitBegin") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"BitBegin\" does not exist.";
                    return false;
                }
                if (item.Attribute("Length") == null)
                {
                    errorMessage = item.Name.ToString() + " mandatory attribute \"Length\" does not exist.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///  檢查 InstallLimitTag 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "errorMessage"> 回傳無此標籤，或者識別不到所需的值</param>
        /// <returns> 檢查有標籤與正確值則回傳TRUE 否則回傳 FALSE</returns>
        private bool CheckInstallLimitTag(XElement xmlElement, out string errorMessage)
        {
            // The passed element is only tested for null. The attributes themselves are looked up
            // through GetAttribute on the first InstallLimit descendant of Product in _xmlElement.
            errorMessage = string.Empty;
            if (xmlElement == null)
            {
                errorMessage = "Mandatory tag \"InstallLimit\" does not exist.";
                return false;
            }

            string firstTag = "Product";
            string tag = "InstallLimit";
            string stringValue = string.Empty;



            // Each attribute only has to exist; its trimmed value lands in stringValue and is not
            // used further.
            if (!GetAttribute(firstTag, tag, "LocationType", out stringValue))
            {
                errorMessage = "mandatory attribute \"LocationType\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "NodeType", out stringValue))
            {
                errorMessage = "mandatory attribute \"NodeType\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ExtCard", out stringValue))
            {
                errorMessage = "mandatory attribute \"ExtCard\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "HighSpeedMod", out stringValue))
            {
                errorMessage = "mandatory attribute \"HighSpeedMod\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "HighSpeedModQuan", out stringValue))
            {
                errorMessage = "mandatory attribute \"HighSpeedModQuan\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "FieldDevice", out stringValue))
            {
                errorMessage = "mandatory attribute \"FieldDevice\" does not exist.";
                return false;
            }
            return true;
        }

        /// <summary>
        ///  檢查 ProdAppear標籤 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "errorMessage"> 回傳無此標籤，或者識別不到所需的值</param>
        /// <returns> 檢查有標籤與正確值則回傳TRUE 否則回傳 FALSE</returns>
        private bool CheckProdAppearTag(XElement xmlElement, out string errorMessage)
        {
            // As with the install limits, the four dimension attributes are checked only for
            // presence through GetAttribute, and their values are not parsed.
            errorMessage = string.Empty;
            if (xmlElement == null)
            {
                errorMessage = "Mandatory tag \"ProdAppear\" does not exist.";
                return false;
            }

            string firstTag = "Product";
            string tag = "ProdAppear";
            string stringValue = string.Empty;

            if (!GetAttribute(firstTag, tag, "ProdLength", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdLength\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdWidth", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdWidth\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdHeight", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdHeight\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdWeight", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdWeight\" does not exist.";
                return false;
            }

            return true;
        }

        /// <summary>
        ///   檢查字串內容是否符合 XML 格式
        /// </summary>
        private bool IsValidXml(string xml, out string errorMessage)
        {
            // Returns false with no message for null or empty input, and true as soon as
            // XmlDocument can load the text; exceptions other than XmlException are not caught
            // here.
            errorMessage = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xml);
                    return true;
                }

                return false;
            }
            catch (XmlException ex)
            {
                // The message is the exception's full ToString text, which includes the message
                // and the stack trace.
                errorMessage = ex.ToString();

                return false;
            }
        }

        /// <summary>
        ///  檢查 ProdDescr標籤 內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "errorMessage"> 回傳無此標籤，或者識別不到所需的值</param>
        /// <returns> 檢查有標籤與正確值則回傳TRUE 否則回傳 FALSE</returns>
        private bool CheckProdDescrTag(XElement xmlElement, out string errorMessage)
        {
            // Five naming and capability attributes must exist on the first ProdDescr descendant
            // of Product; their values are not checked.
            errorMessage = string.Empty;
            if (xmlElement == null)
            {
                errorMessage = "Mandatory tag \"ProdDescr\" does not exist.";
                return false;
            }

            string firstTag = "Product";
            string tag = "ProdDescr";
            string stringValue = string.Empty;
            if (!GetAttribute(firstTag, tag, "ProdDescrName", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdDescrName\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdBriefName", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdBriefName\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdProgAble", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdProgAble\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdParamBak", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdParamBak\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdSpecName", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdSpecName\" does not exist.";
                return false;
            }

            return true;
        }

        /// <summary>
        ///   檢查 ProdIdentTag內容
        /// </summary>
        /// <param name = "xmlElement"> xml元素</param>
        /// <param name = "errorMessage"> 回傳無此標籤，或者識別不到所需的值</param>
        /// <returns> 檢查有標籤與正確值則回傳TRUE 否則回傳 FALSE</returns>
        private bool CheckProdIdentTag(XElement xmlElement, out string errorMessage)
        {
            // Seven identification attributes, from VendorCode to ProdaliasLen, must exist on the
            // first ProdIdent descendant of Product; their values are only read, not validated.
            errorMessage = string.Empty;
            if (xmlElement == null)
            {
                errorMessage = "Mandatory tag \"ProdIdent\" does not exist.";
                return false;
            }

            string firstTag = "Product";
            string tag = "ProdIdent";
            string stringValue = string.Empty;
            if (!GetAttribute(firstTag, tag, "VendorCode", out stringValue))
            {
                errorMessage = "mandatory attribute \"VendorCode\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdClass", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdClass\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdSeries", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdSeries\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdType", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdType\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdCode", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdCode\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "CheckUnit", out stringValue))
            {
                errorMessage = "mandatory attribute \"CheckUnit\" does not exist.";
                return false;
            }

            if (!GetAttribute(firstTag, tag, "ProdaliasLen", out stringValue))
            {
                errorMessage = "mandatory attribute \"ProdaliasLen\" does not exist.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 依照檔案路徑讀取XML
        /// </summary>
        /// <param name="isEncrypted">檔案是否編密處理</param>
        /// <returns>讀取檔案所在之XElement obj</returns>
        private XElement GetXElement(bool isEncrypted = true)
        {
            // ReadFile reports every failure as an empty string, which this method turns into
            // null.
            string xmlString = ReadFile(isEncrypted);

            if (xmlString.Equals(string.Empty))
            {
                return null;
            }

            // Malformed XML makes XElement.Parse throw; the exception is caught and null returned,
            // so a malformed document and a missing file both end as null.
            try
            {
                XElement xmlElement = XElement.Parse(xmlString);
                if (xmlElement == null)
                {
                    return null;
                }

                return xmlElement;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 讀取檔案
        /// </summary>
        /// <param name="isEncrypted">檔案是否編密處理</param>
        /// <returns>string</returns>
        private string ReadFile(bool isEncrypted)
        {
            string result = string.Empty;

            // A path that does not exist yields an empty string without logging.
            if (!File.Exists(_filePath)) return result;

            try
            {
                if (!isEncrypted) throw new InvalidOperationException();

                using (StreamReader sr = new StreamReader(_filePath))
                {
                    // The first line is a version header, and the rest of the file is the
                    // protected payload.
                    string ver = sr.ReadLine();
                    string originalData = sr.ReadToEnd();

                    // Only the header 0.6 is accepted; any other header is logged as an error and
                    // the file is rejected.
                    if (ver != "0.6")
                    {
                        Log.Write(Level.Error, "File : " + Path.GetFileName(_filePath) + " version is wrong.");

                        return string.Empty;
                    }

                    // The count of I, a and n characters in the payload gives the offset at which
                    // a decimal length marker is embedded.
                    int intLen = GetCheckSum(originalData);
                    string part1 = originalData.Substring(0, intLen);
                    // Layout: part1 is the first intLen characters, the marker is the decimal text
                    // of intLen immediately after it, and part2 is the rest. For intLen 12, the
                    // two characters at offsets 12 and 13 must read 12.
                    string len = originalData.Substring(intLen, intLen.ToString().Length);
                    string part2 = originalData.Substring(intLen + intLen.ToString().Length);

                    // The marker must equal the computed count; only then is it cut out and the
                    // two parts joined, otherwise the file is rejected. A payload shorter than the
                    // offset makes Substring throw, and the catch below also turns that into an
                    // empty string.
                    if (len == intLen.ToString())
                    {
                        originalData = part1 + part2;
                    }
                    else
                    {
                        return string.Empty;
                    }

                    // The rejoined text must be valid Base64, and the decoded bytes are read as
                    // UTF-8 to form the XML text.
                    byte[] decbuff = Convert.FromBase64String(originalData);

                    result = Encoding.UTF8.GetString(decbuff);

                    return result;
                }
            }
            catch
            {
                // Any exception raised inside, whether from file access, Substring bounds or
                // Base64 decoding, ends in an empty string rather than propagating.
                return string.Empty;
            }
        }

        /// <summary>
        /// 計算識別字串的個數
        /// </summary>
        /// <param name="protectedXmlContent">加密的XML內容</param>
        /// <returns>被加密之PLC-XML內容合規性個數</returns>
        private int GetCheckSum(string protectedXmlContent)
        {
            // Counts only the exact, case-sensitive characters I, a and n over the whole string;
            // for example, Indian gives 4 (I, n, a, n), and the lowercase i and d are ignored.
            int num = 0;

            for (int i = 0; i < protectedXmlContent.Length; i++)
            {
                if (protectedXmlContent[i] == 'I' || protectedXmlContent[i] == 'a' || protectedXmlContent[i] == 'n')
                {
                    num++;
                }
            }

            return num;
        }

        /// <summary>
        ///   依據各種標籤取得 Attribute
        /// </summary>
        /// <param name = "firstTag"> 第一層標籤</param>
        /// <param name = "thirdTag"> 第三層標籤</param>
        /// <param name = "attributeName"> Attribute</param>
        /// <param name = "attribute"> 回傳取值內容</param>
        /// <returns> 回傳成功取值，回傳 True 否則回傳 False</returns>
        private bool GetAttribute(string firstTag, string thirdTag, string attributeName, out string attribute)
        {
            // attribute stays empty whenever false is returned.
            attribute = string.Empty;

            // This works on the parser's _xmlElement, so it must be set before any Check...Tag
            // method that calls it runs.
            XElement parameterChild = _xmlElement.Element(firstTag);
            if (parameterChild == null)
            {
                return false;
            }

            // Descendants searches every depth below the firstTag element, so the tag need not be
            // a direct child; when several match, the first in document order is used.
            IEnumerable<XElement> thirdChild = parameterChild.Descendants(thirdTag);
            if (thirdChild == null || !thirdChild.Any())
            {
                return false;
            }

            XAttribute foundAttribute = thirdChild.First().Attribute(attributeName);
            if (foundAttribute == null)
            {
                return false;
            }

            // The value is trimmed, so surrounding whitespace is dropped; an attribute that is
            // present but blank still counts as found and yields an empty string.
            attribute = foundAttribute.Value.Trim();

            return true;
        }
        
        /// <summary>
        /// 轉換STRING DeviceType，"AS"-->DeviceType.DVPPLC_MC, "AH"-->DeviceType.AH
        /// </summary>
        /// <returns>DeviceType</returns>
        private DeviceType StringDeviceTypeConverter(string prodSeries)
        {
            // Prefixes are tested in this order and matched case-sensitively, so any series
            // beginning with AS gives DVPPLC_MC.
            if (prodSeries.StartsWith("AS"))
            {
                return DeviceType.DVPPLC_MC;
            }
            else if (prodSeries.StartsWith("AH"))
            {
                return DeviceType.AH;
            }
            else if (prodSeries.StartsWith("IFD"))
            {
                return DeviceType.IFD;
            }
            else
            {
                // Any series without one of the three prefixes, including an empty string, maps to
                // Unknown.
                return DeviceType.Unknown;
            }
        }
    }
}
