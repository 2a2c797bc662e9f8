/*
 * Reads the user-defined sections of a DDF XML description into model objects. Each
 * SetDdfUserDefine_ method takes one XML tag and walks its child elements in document order. Some
 * append to lists on the shared UserDefineRelated, some replace whole lists on UserDefine, and
 * SetDdfUserDefine_LatchedParamMax changes ParameterInfo objects in place. A missing mandatory
 * attribute stops the walk with a MyResult whose Result is false, and anything added before that
 * point stays in place. Numeric text goes through long.Parse, ushort.Parse or Convert.ToUInt32, so
 * malformed numbers throw instead of returning a failed result. Purchase data is built by the
 * chain SetDdfUserDefine_PurchaseList, then GetPurchase, then GetPurchaseType.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML;
using Obledex.PLC.Define.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SupportProtocol = Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML.SupportProtocol;
using FunctionCard = Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML.FunctionCard;
using DataExchangeMenu = Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML.DataExchangeMenu;
using ParamMenu = Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML.ParamMenu;

namespace Obledex.PLC.DescriptionFile.Parser
{
  internal sealed partial class DdfParser
  {
    #region Private Method

    /// <summary>
    /// Each child of supportProtocolTag must carry Id and Type, but the child's element name is not
    /// checked. An empty tag adds nothing and returns success. Id must be integer text: for example
    /// Id="3" Type="X" adds ProtocolId 3 with Type "X", while Id="abc" throws FormatException from
    /// long.Parse.
    /// </summary>
    private MyResult SetDdfUserDefine_SupportProtocol(XElement supportProtocolTag, ref UserDefineRelated userDefineRelated)
    {
      // These are reassigned from the current element on every pass before use, so no value leaks
      // from one child to the next.
      string idStr = string.Empty;
      string type = string.Empty;

      foreach (XElement xElement in supportProtocolTag.Elements())
      {
        XAttribute idXml = xElement.Attribute("Id");
        if (idXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Id is mandatory." };
        }

        idStr = idXml.Value;

        XAttribute typeXml = xElement.Attribute("Type");
        if (typeXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Type is mandatory." };
        }

        type = typeXml.Value;

        SupportProtocol supportProtocol = new SupportProtocol
        {
          ProtocolId = long.Parse(idStr),
          Type = type
        };
        // Items are appended to the existing list, never deduplicated, so a repeated Id yields two
        // entries.
        userDefineRelated.SupportProtocolList.Add(supportProtocol);
      }

      return new MyResult { Result = true };
    }


    /// <summary>
    /// Same pattern as the support protocol reader. Each child must have CardNo and ModuleId.
    /// CardNo is parsed as a long, and ModuleId is kept as raw text. The locals idXml and typeXml
    /// here hold the CardNo and ModuleId attributes.
    /// </summary>
    private MyResult SetDdfUserDefine_FunctionCard(XElement functionCardTag, ref UserDefineRelated userDefineRelated)
    {
      string cardNo = string.Empty;
      string moduleId = string.Empty;

      foreach (XElement xElement in functionCardTag.Elements())
      {
        XAttribute idXml = xElement.Attribute("CardNo");
        if (idXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "CardNo is mandatory." };
        }

        cardNo = idXml.Value;

        XAttribute typeXml = xElement.Attribute("ModuleId");
        if (typeXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "ModuleId is mandatory." };
        }

        moduleId = typeXml.Value;

        FunctionCard functionCard = new FunctionCard
        {
          CardNo = long.Parse(cardNo),
          ModuleId = moduleId
        };

        // Appended without duplicate checks; a failure on a later child leaves the earlier cards
        // in the list.
        userDefineRelated.FunctionCardList.Add(functionCard);
      }

      return new MyResult { Result = true };
    }

    /// <summary>
    /// Direct children of the tag must be named Input or Output; any other name ends the walk with
    /// a failure. Each grandchild under them becomes one exchange item. Id, Name, DataUnit,
    /// WordBegin, BitBegin and Length are required. Only Id is converted to a number, and the
    /// others stay as text.
    /// </summary>
    private MyResult SetDdfUserDefine_NormalExchange(XElement deviceRangeTag, ref UserDefineRelated userDefineRelated)
    {
      string itemIdStr = string.Empty;
      string name = string.Empty;
      string dataUnit = string.Empty;
      string wordBegin = string.Empty;
      string bitBegin = string.Empty;
      string length = string.Empty;
      string nameCHT = string.Empty;
      string nameCHS = string.Empty;

      foreach (XElement element in deviceRangeTag.Elements())
      {
        // Input or Output
        string xmlChoice = element.Name.LocalName;
        // The switch uses LocalName, so an XML namespace on the Input/Output tags does not affect
        // matching.
        switch (xmlChoice)
        {
          case "Input":
            // Get Input
            foreach (XElement inputElem in element.Elements())
            {
              XAttribute idXml = inputElem.Attribute("Id");
              if (idXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> Id is mandatory." };
              }

              itemIdStr = idXml.Value;

              XAttribute nameXml = inputElem.Attribute("Name");
              if (nameXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> Name is mandatory." };
              }

              name = nameXml.Value;

              XAttribute dataUnitXml = inputElem.Attribute("DataUnit");
              if (dataUnitXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> DataUnit is mandatory." };
              }

              dataUnit = dataUnitXml.Value;

              XAttribute wordBeginXml = inputElem.Attribute("WordBegin");
              if (wordBeginXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> WordBegin is mandatory." };
              }

              wordBegin = wordBeginXml.Value;

              XAttribute bitBeginXml = inputElem.Attribute("BitBegin");
              if (bitBeginXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> BitBegin is mandatory." };
              }

              bitBegin = bitBeginXml.Value;

              XAttribute lengthXml = inputElem.Attribute("Length");
              if (lengthXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> Length is mandatory." };
              }

              length = lengthXml.Value;

              // The fallback applies only when the attribute is absent. An attribute present with
              // an empty value is kept as empty, unlike the whitespace check used by the
              // data-exchange menu reader.
              XAttribute nameChtXml = inputElem.Attribute("Name_CHT");
              if (nameChtXml == null)
              {
                nameCHT = name;
              }
              else
              {
                nameCHT = nameChtXml.Value;
              }

              XAttribute nameChsXml = inputElem.Attribute("Name_CHS");
              if (nameChsXml == null)
              {
                nameCHS = name;
              }
              else
              {
                nameCHS = nameChsXml.Value;
              }

              // Example: Id="10" Name="Speed" with no Name_CHT or Name_CHS gives ItemId 10 and
              // NameCHT = NameCHS = "Speed".
              NormalExchangeInput normalExchangeInput = new NormalExchangeInput
              {
                ItemId = long.Parse(itemIdStr),
                Name = name,
                DataUnit = dataUnit,
                WordBegin = wordBegin,
                BitBegin = bitBegin,
                Length = length,
                NameCHT = nameCHT,
                NameCHS = nameCHS
              };

              userDefineRelated.NormalExchangeInputList.Add(normalExchangeInput);
            }

            break;

          // Mirrors the Input branch, differing only in the message prefix and the target list.
          case "Output":
            // Get Output
            foreach (XElement outputElem in element.Elements())
            {
              XAttribute idXml = outputElem.Attribute("Id");
              if (idXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> Id is mandatory." };
              }

              itemIdStr = idXml.Value;

              XAttribute nameXml = outputElem.Attribute("Name");
              if (nameXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> Name is mandatory." };
              }

              name = nameXml.Value;

              XAttribute dataUnitXml = outputElem.Attribute("DataUnit");
              if (dataUnitXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> DataUnit is mandatory." };
              }

              dataUnit = dataUnitXml.Value;

              XAttribute wordBeginXml = outputElem.Attribute("WordBegin");
              if (wordBeginXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> WordBegin is mandatory." };
              }

              wordBegin = wordBeginXml.Value;

              XAttribute bitBeginXml = outputElem.Attribute("BitBegin");
              if (bitBeginXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> BitBegin is mandatory." };
              }

              bitBegin = bitBeginXml.Value;

              XAttribute lengthXml = outputElem.Attribute("Length");
              if (lengthXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> Length is mandatory." };
              }

              length = lengthXml.Value;

              // Same absent-only fallback to Name as in the Input branch.
              XAttribute nameChtXml = outputElem.Attribute("Name_CHT");
              if (nameChtXml == null)
              {
                nameCHT = name;
              }
              else
              {
                nameCHT = nameChtXml.Value;
              }

              XAttribute nameChsXml = outputElem.Attribute("Name_CHS");
              if (nameChsXml == null)
              {
                nameCHS = name;
              }
              else
              {
                nameCHS = nameChsXml.Value;
              }

              NormalExchangeOutput normalExchangeOutput = new NormalExchangeOutput
              {
                ItemId = long.Parse(itemIdStr),
                Name = name,
                DataUnit = dataUnit,
                WordBegin = wordBegin,
                BitBegin = bitBegin,
                Length = length,
                NameCHT = nameCHT,
                NameCHS = nameCHS
              };

              userDefineRelated.NormalExchangeOutputList.Add(normalExchangeOutput);
            }

            break;

          // Any tag other than Input or Output fails the whole section, including tags that come
          // after valid ones.
          default:
            return new MyResult { Result = false, ErrorMessage = element.Name.LocalName + " is Unknowm tag." };
        }
      }

      return new MyResult { Result = true };
    }

    /// <summary>
    /// Same Input/Output layout as the normal exchange reader, but each item needs Id, Type, Size
    /// and FillSize. Id, Size and FillSize are all parsed as long, so each must be integer text.
    /// </summary>
    private MyResult SetDdfUserDefine_DeviceRange(XElement deviceRangeTag, ref UserDefineRelated userDefineRelated)
    {
      string itemIdStr = string.Empty;
      string type = string.Empty;
      string sizeStr = string.Empty;
      string fillSizeStr = string.Empty;

      foreach (XElement element in deviceRangeTag.Elements())
      {
        // Input or Output
        string xmlChoice = element.Name.LocalName;
        switch (xmlChoice)
        {
          case "Input":
            // Get Input
            foreach (XElement inputElem in element.Elements())
            {
              XAttribute idXml = inputElem.Attribute("Id");
              if (idXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> Id is mandatory." };
              }

              itemIdStr = idXml.Value;

              XAttribute typeXml = inputElem.Attribute("Type");
              if (typeXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> Type is mandatory." };
              }

              type = typeXml.Value;

              XAttribute sizeXml = inputElem.Attribute("Size");
              if (sizeXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> Size is mandatory." };
              }

              sizeStr = sizeXml.Value;

              XAttribute fillSizeXml = inputElem.Attribute("FillSize");
              if (fillSizeXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Input -> FillSize is mandatory." };
              }

              fillSizeStr = fillSizeXml.Value;

              // Example: Id="1" Type="W" Size="16" FillSize="0" gives ItemId 1, Type "W", Size 16,
              // FillSize 0.
              DeviceRangeInput deviceRangeInput = new DeviceRangeInput
              {
                ItemId = long.Parse(itemIdStr),
                Type = type,
                Size = long.Parse(sizeStr),
                FillSize = long.Parse(fillSizeStr)
              };

              userDefineRelated.DeviceRangeInputList.Add(deviceRangeInput);
            }

            break;

          case "Output":
            // Get Output
            foreach (XElement outputElem in element.Elements())
            {
              XAttribute idXml = outputElem.Attribute("Id");
              if (idXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> Id is mandatory." };
              }

              itemIdStr = idXml.Value;

              XAttribute typeXml = outputElem.Attribute("Type");
              if (typeXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> Type is mandatory." };
              }

              type = typeXml.Value;

              XAttribute sizeXml = outputElem.Attribute("Size");
              if (sizeXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> Size is mandatory." };
              }

              sizeStr = sizeXml.Value;

              XAttribute fillSizeXml = outputElem.Attribute("FillSize");
              if (fillSizeXml == null)
              {
                return new MyResult { Result = false, ErrorMessage = "Output -> FillSize is mandatory." };
              }

              fillSizeStr = fillSizeXml.Value;

              DeviceRangeOutput deviceRangeOutput = new DeviceRangeOutput
              {
                ItemId = long.Parse(itemIdStr),
                Type = type,
                Size = long.Parse(sizeStr),
                FillSize = long.Parse(fillSizeStr)
              };

              userDefineRelated.DeviceRangeOutputList.Add(deviceRangeOutput);
            }

            break;

          default:
            // An unexpected child name stops parsing and reports it; items already read stay in
            // the lists.
            return new MyResult { Result = false, ErrorMessage = "Unknown Tag in DDF file: " + element.Name.LocalName };
        }
      }

      return new MyResult { Result = true };
    }


    /// <summary>
    /// Each child element encodes a parameter id in its own name, in the form Param-&lt;number&gt;.
    /// The matching ParameterInfo in parameterInfoList gets its RangeMax replaced by the child's
    /// Max text. The userDefine argument is not read or written here; the changes land on the
    /// objects inside parameterInfoList.
    /// </summary>
    private MyResult SetDdfUserDefine_LatchedParamMax(XElement paramTag, IEnumerable<ParameterInfo> parameterInfoList,
        ref UserDefine userDefine)
    {
      IEnumerable<XElement> xElementList = paramTag.Elements();
      if (xElementList == null)
      {
        return new MyResult { Result = false, ErrorMessage = "XElement is mandatory." };
      }

      foreach (XElement xElement in xElementList)
      {
        long paramId;
        // XName.ToString() returns "{namespace}local" when the element has a namespace, so the
        // number parses only for elements without one. Replace removes every "Param-" occurrence.
        // Example: <Param-105 Max="200"/> gives "105", then paramId 105; a name like Param-X fails
        // here with "Id is mandatory."
        if (!long.TryParse(xElement.Name.ToString().Replace("Param-", string.Empty), out paramId))
        {
          return new MyResult { Result = false, ErrorMessage = "Id is mandatory." };
        }

        // FirstOrDefault returns null when no parameter has this id. That case is reported as a
        // failed result.
        ParameterInfo modifyParam = parameterInfoList.FirstOrDefault(x => x.Id == paramId);
        if (modifyParam == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Param-" + paramId + " is not found." };
        }

        XAttribute dddValueXml = xElement.Attribute("Max");
        if (dddValueXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Max is mandatory." };
        }

        // RangeMax keeps the raw text without numeric checks. If two children name the same id,
        // the later one wins. Values set before a later failure are not rolled back.
        modifyParam.RangeMax = dddValueXml.Value;
      }

      return new MyResult { Result = true };
    }

    /// <summary>
    /// Id is parsed as soon as it is read, so a non-numeric Id throws before Name is checked. The
    /// localized names use the attribute names NameCHT and NameCHS, without the underscore used by
    /// the exchange readers.
    /// </summary>
    private MyResult SetDdfUserDefine_DataExchangeMenu(XElement dataExchangeMenuTag, ref UserDefineRelated userDefineRelated)
    {
      long itemId = -1;
      string name = string.Empty;
      string nameCHT = string.Empty;
      string nameCHS = string.Empty;

      foreach (XElement xElement in dataExchangeMenuTag.Elements())
      {
        XAttribute idXml = xElement.Attribute("Id");
        if (idXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Id is mandatory." };
        }

        itemId = long.Parse(idXml.Value);

        XAttribute nameXml = xElement.Attribute("Name");
        if (nameXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Name is mandatory." };
        }

        name = nameXml.Value;

        XAttribute nameChtXml = xElement.Attribute("NameCHT");
        // Falls back to Name when the attribute is absent, empty or whitespace. Example: NameCHT="
        // " with Name="Main" stores "Main".
        if (nameChtXml == null || string.IsNullOrWhiteSpace(nameChtXml.Value))
        {
          nameCHT = name;
        }
        else
        {
          nameCHT = nameChtXml.Value;
        }

        XAttribute nameChsXml = xElement.Attribute("NameCHS");

        if (nameChsXml == null || string.IsNullOrWhiteSpace(nameChsXml.Value))
        {
          nameCHS = name;
        }
        else
        {
          nameCHS = nameChsXml.Value;
        }

        DataExchangeMenu dataExchangeMenu = new DataExchangeMenu
        {
          ItemId = itemId,
          Name = name,
          NameCHT = nameCHT,
          NameCHS = nameCHS
        };

        userDefineRelated.DataExchangeMenuList.Add(dataExchangeMenu);
      }

      return new MyResult { Result = true };
    }
    /// <summary>
    /// Same shape as the data-exchange menu reader, except Id is parsed only when the item is
    /// built. NameCHT and NameCHS fall back to Name only when absent, so an empty value is kept.
    /// </summary>
    private MyResult SetDdfUserDefine_ParamMenu(XElement paramMenuTag, ref UserDefineRelated userDefineRelated)
    {
      string idStr = string.Empty;
      string name = string.Empty;
      string nameCHT = string.Empty;
      string nameCHS = string.Empty;

      foreach (XElement xElement in paramMenuTag.Elements())
      {
        XAttribute idXml = xElement.Attribute("Id");
        if (idXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Id is mandatory." };
        }

        idStr = idXml.Value;

        XAttribute nameXml = xElement.Attribute("Name");
        if (nameXml == null)
        {
          return new MyResult { Result = false, ErrorMessage = "Name is mandatory." };
        }

        name = nameXml.Value;

        XAttribute nameChtXml = xElement.Attribute("NameCHT");
        if (nameChtXml == null)
        {
          nameCHT = name;
        }
        else
        {
          nameCHT = nameChtXml.Value;
        }

        XAttribute nameChsXml = xElement.Attribute("NameCHS");
        if (nameChsXml == null)
        {
          nameCHS = name;
        }
        else
        {
          nameCHS = nameChsXml.Value;
        }

        ParamMenu paramMenu = new ParamMenu
        {
          ItemId = long.Parse(idStr),
          Name = name,
          NameCHT = nameCHT,
          NameCHS = nameCHS
        };

        userDefineRelated.ParamMenuList.Add(paramMenu);
      }

      return new MyResult { Result = true };
    }

    /// <summary>
    /// Relay, Transistor and NecessaryItems children fill the matching property of one
    /// PurchaseList. Other child names are ignored, and a repeated name overwrites the earlier
    /// value. The method returns success unless GetPurchase throws.
    /// </summary>
    private MyResult SetDdfUserDefine_PurchaseList(XElement purchListTag, ref UserDefine userDefine)
    {
      PurchaseList list = new PurchaseList();
      foreach (XElement purchList in purchListTag.Elements())
      {
        if (purchList.Name.LocalName.Equals("Relay"))
        {
          list.Relay = GetPurchase(purchList);          
        }
        else if(purchList.Name.LocalName.Equals("Transistor"))
        {
          list.Transistor = GetPurchase(purchList);          
        }
        else if (purchList.Name.LocalName.Equals("NecessaryItems"))
        {
          list.NecessaryItems = GetPurchase(purchList);          
        }
        // Assigned inside the loop, so userDefine.PurchaseList is left untouched when the tag has
        // no children. Otherwise the same instance ends up assigned.
        userDefine.PurchaseList = list;
      }

      return new MyResult { Result = true };
    }

    /// <summary>
    /// The Edit attribute is required in practice: when it is absent, Attribute returns null and
    /// reading .Value throws NullReferenceException. Only the exact text "1" makes IsEdit true.
    /// Cable and Board children are read by GetPurchaseType, and any other child is ignored.
    /// </summary>
    private IPurchase GetPurchase(XElement xmlElement)
    {
      Purchase purchase = new Purchase();
      purchase.IsEdit = xmlElement.Attribute("Edit").Value == "1";
      foreach (XElement xml in xmlElement.Elements())
      {
        if (xml.Name.LocalName.Equals("Cable"))
        {
          purchase.Cable = this.GetPurchaseType(xml);           
        }
        else if (xml.Name.LocalName.Equals("Board"))
        {
          purchase.Board = this.GetPurchaseType(xml);          
        }
      }
      return purchase;
    }

    /// <summary>
    /// Count is optional, and non-numeric or negative text makes Convert.ToUInt32 throw. Every
    /// child becomes a PurchaseItem whatever its element name. Each item attribute is optional, and
    /// a missing one leaves that property at its default. DescrName and DetailName map to the ENG
    /// properties.
    /// </summary>
    private IPurchaseType GetPurchaseType(XElement xmlElement)
    {
      PurchaseType type = new PurchaseType();
      XAttribute xmlAttribute = xmlElement.Attribute("Count");
      if (xmlAttribute != null)
      {
        type.Count = Convert.ToUInt32(xmlAttribute.Value);
      }
      // The list is created even with no children, so PurchaseItemList is always set, possibly
      // empty.
      System.Collections.Generic.List<IPurchaseItem> itemList = new System.Collections.Generic.List<IPurchaseItem>();
      foreach (XElement xml in xmlElement.Elements())
      {
        PurchaseItem purchase = new PurchaseItem();
        // The single xmlAttribute variable is reused for each lookup; each branch reads it right
        // after assignment, so no stale value is used.
        xmlAttribute = xml.Attribute("Id");
        if (xmlAttribute != null)
        {
          purchase.Id = Convert.ToUInt32(xmlAttribute.Value);
        }
        xmlAttribute = xml.Attribute("Name");
        if (xmlAttribute != null)
        {
          purchase.Name = xmlAttribute.Value;
        }
        xmlAttribute = xml.Attribute("DescrName");
        if (xmlAttribute != null)
        {
          purchase.DescrNameENG = xmlAttribute.Value;
        }
        xmlAttribute = xml.Attribute("DescrName_CHT");
        if (xmlAttribute != null)
        {
          purchase.DescrNameCHT = xmlAttribute.Value;
        }
        xmlAttribute = xml.Attribute("DescrName_CHS");
        if (xmlAttribute != null)
        {
          purchase.DescrNameCHS = xmlAttribute.Value;
        }
        xmlAttribute = xml.Attribute("DetailName");
        if (xmlAttribute != null)
        {
          purchase.DetailNameENG = xmlAttribute.Value;
        }
        xmlAttribute = xml.Attribute("DetailName_CHT");
        if (xmlAttribute != null)
        {
          purchase.DetailNameCHT = xmlAttribute.Value;
        }
        xmlAttribute = xml.Attribute("DetailName_CHS");
        if (xmlAttribute != null)
        {
          purchase.DetailNameCHS = xmlAttribute.Value;
        }

        itemList.Add(purchase);
      }
      type.PurchaseItemList = itemList;
      return type;
    }

    /// <summary>
    /// Only checks that at least one Backplane child exists. The loop then turns every child,
    /// whatever its name, into a SupportBackplane. The whole SupportBackplaneList is replaced, not
    /// appended to.
    /// </summary>
    private MyResult SetDdfUserDefine_SupportBackplane(XElement xElement, ref UserDefine userDefine)
    {
      if (xElement.Element("Backplane") == null)
      {
        return new MyResult { Result = false, ErrorMessage = "Backplane is mandatory." };
      }

      var lists = new System.Collections.Generic.List<ISupportBackplane>();

      foreach (XElement element in xElement.Elements())
      {
        var info = new SupportBackplane();

        XAttribute xmlAttribute = element.Attribute("Id");
        if (xmlAttribute != null)
        {
          // ushort.Parse accepts 0 to 65535; text such as "70000" or "-1" throws
          // OverflowException.
          info.Id = ushort.Parse(xmlAttribute.Value);
        }

        xmlAttribute = element.Attribute("BackplaneId");

        if (xmlAttribute != null)
        {
          // The BackplaneId attribute is stored in ModuleID.
          info.ModuleID = xmlAttribute.Value;
        }

        xmlAttribute = element.Attribute("CommnuicationRackId");

        if (xmlAttribute != null)
        {
          info.CommnuicationRackId = xmlAttribute.Value;
        }

        xmlAttribute = element.Attribute("IsDefault");
        if (xmlAttribute != null)
        {
          // "1" gives true, and any other present value gives false. An absent attribute leaves
          // the property at its default.
          info.IsDefaultBackplane = xmlAttribute.Value == "1" ? true : false;
        }

        xmlAttribute = element.Attribute("IsMain");
        if (xmlAttribute != null)
        {
          info.IsMainBackplane = xmlAttribute.Value == "1" ? true : false;
        }

        lists.Add(info);
      }

      userDefine.SupportBackplaneList = lists;

      return new MyResult { Result = true };
    }

    /// <summary>
    /// Requires at least one Power child, then reads every child into a SupportPower. Id and
    /// PowerId are optional per element, and the new list replaces SupportPowerList.
    /// </summary>
    private MyResult SetDdfUserDefine_SupportPower(XElement xElement, ref UserDefine userDefine)
    {
      if (xElement.Element("Power") == null)
      {
        return new MyResult { Result = false, ErrorMessage = "Power tag is mandatory." };
      }

      var lists = new System.Collections.Generic.List<ISupportPower>();

      foreach (XElement element in xElement.Elements())
      {
        var info = new SupportPower();

        XAttribute xmlAttribute = element.Attribute("Id");
        if (xmlAttribute != null)
        {
          info.Id = ushort.Parse(xmlAttribute.Value);
        }

        xmlAttribute = element.Attribute("PowerId");

        if (xmlAttribute != null)
        {
          info.PowerId = xmlAttribute.Value;
        }

        lists.Add(info);
      }

      userDefine.SupportPowerList = lists;

      return new MyResult { Result = true };
    }

    /// <summary>
    /// Requires at least one Item child before reading. Every child then becomes a MappingRedundant
    /// with an optional Id and a ModuleId taken from BackplaneId, and the list replaces
    /// MappingRedundantList.
    /// </summary>
    private MyResult SetDdfUserDefine_MappingRedundant(XElement xElement, ref UserDefine userDefine)
    {
      if (xElement.Element("Item") == null)
      {
        return new MyResult { Result = false, ErrorMessage = "Slot is mandatory." };
      }
      var lists = new System.Collections.Generic.List<MappingRedundant>();

      foreach (XElement element in xElement.Elements())
      {
        var mapping = new MappingRedundant();

        XAttribute xmlAttribute = element.Attribute("Id");
        if (xmlAttribute != null)
        {
          mapping.Id = ushort.Parse(xmlAttribute.Value);
        }

        xmlAttribute = element.Attribute("BackplaneId");
        if (xmlAttribute != null)
        {
          mapping.ModuleId = xmlAttribute.Value;
        }

        lists.Add(mapping);
      }

      userDefine.MappingRedundantList = lists;

      return new MyResult { Result = true };
    }

    /// <summary>
    /// Requires at least one Slot child, then reads every child as a slot with optional Id and
    /// ModuleId. For each slot, only Item grandchildren that carry a Type attribute add to its
    /// TypeList; other grandchildren are skipped. The result replaces SlotList.
    /// </summary>
    private MyResult SetDdfUserDefine_Slots(XElement slotTag, ref UserDefine userDefine)
    {
      if (slotTag.Element("Slot") == null)
      {
        return new MyResult { Result = false, ErrorMessage = "Slot is mandatory." };
      }

      var lists = new System.Collections.Generic.List<ISlot>();

      foreach (XElement element in slotTag.Elements())
      {
        var slot = new Slot();

        XAttribute xmlAttribute = element.Attribute("Id");
        if (xmlAttribute != null)
        {
          slot.Id = ushort.Parse(xmlAttribute.Value);
        }

        xmlAttribute = element.Attribute("ModuleId");
        if (xmlAttribute != null)
        {
          slot.ModuleId = xmlAttribute.Value;
        }

        var typeLists = new System.Collections.Generic.List<DetailModuleType>();
        foreach (XElement type in element.Elements())
        {
          if(type.Name.LocalName.Equals("Item"))
          {
            xmlAttribute = type.Attribute("Type");
            if (xmlAttribute != null)
            {
              // The Type text is mapped to a DetailModuleType by the
              // GetEnumValueFromPrimaryKeyword extension. Types are kept in document order, with
              // duplicates allowed.
              var detailModule = xmlAttribute.Value.GetEnumValueFromPrimaryKeyword<DetailModuleType>();  
              typeLists.Add(detailModule);
            }
          }
        }

        // Each slot gets its own list, empty when no Item carries a Type.
        slot.TypeList = typeLists;

        lists.Add(slot);
      }

      userDefine.SlotList = lists;

      return new MyResult { Result = true };
    }
    #endregion
  }
}
