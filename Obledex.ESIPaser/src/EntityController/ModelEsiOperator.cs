/*
 * Stores device description data in three repositories and reads it back: data type definitions,
 * object entries and one device info record with up to four ports. The Add methods turn
 * caller-side info objects into entity graphs with child rows, add them, and save once per call.
 * The getters look up a data type by name and fall back to an object's own fields when no matching
 * data type or sub-item exists. Numbers are stored as strings, and nullable numbers become an
 * empty string when null; AssignInfoTypePort parses the port delays back from that form.
 */
using Obledex.ESIPaser.EntityDataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.ESIPaser.EntityController
{
    public class ModelEsiOperator
    {
        /// <summary>
        /// Fixed locale id written on every object name row created by AddObjectType.
        /// </summary>
        private const int LOCALEID = 1033;
        private RepositoryBase<ObjectType> _objectType;
        private RepositoryBase<DataTypeType> _dataTypeType;
        private RepositoryBase<InfoType> _infoType;

        /// <summary>
        /// All three repositories are built from the same path, database name, config path and
        /// foreign-key setting, so they work against one store.
        /// </summary>
        public ModelEsiOperator(string dbPath, RepositoryFactory.DbName dbName = RepositoryFactory.DbName.ESI, string configPath = null, bool foreignKey = true)
        {            
            _objectType = RepositoryFactory.Create<ObjectType>(dbPath, dbName, configPath, foreignKey);
            _dataTypeType = RepositoryFactory.Create<DataTypeType>(dbPath, dbName, configPath, foreignKey);
            _infoType = RepositoryFactory.Create<InfoType>(dbPath, dbName, configPath, foreignKey);
        }

        /// <summary>
        /// Builds one InfoType with its child rows and saves it. Returns true only when SaveChanges
        /// reports a positive count.
        /// </summary>
        public bool AddInfoType(InfoTypeInfo infoTypeInfo)
        {
            InfoType infoType = new InfoType();
            // Only the presence of DeviceFeature is checked here; one empty feature row with one
            // empty register row is added.
            if (infoTypeInfo.DeviceFeature != null)
            {
                var deviceFeature = new InfoType_DeviceFeature();
                var register = new InfoType_DeviceFeature_Register();
                deviceFeature.InfoType_DeviceFeature_Register.Add(register);
                infoType.InfoType_DeviceFeature.Add(deviceFeature);
            }
            if (infoTypeInfo.ExecutionUnit != null)
            {
                var excutionUnit = new InfoType_ExecutionUnit();
                infoType.InfoType_ExecutionUnit.Add(excutionUnit);
            }

            // Ports are appended in the order A, B, C, D, and null ports are skipped. With only
            // PortB and PortD set, the collection holds two rows.
            SetPort(infoTypeInfo.PortA, infoType);
            SetPort(infoTypeInfo.PortB, infoType);
            SetPort(infoTypeInfo.PortC, infoType);
            SetPort(infoTypeInfo.PortD, infoType);

            if (infoTypeInfo.VendorSpecific != null)
            {
                var vendorSpecific = new InfoType_VendorSpecific();
                infoType.InfoType_VendorSpecific.Add(vendorSpecific);
            }

            // Nothing is saved until this single Add and SaveChanges, so the info row and its
            // children are written together.
            _infoType.Add(infoType);

            return _infoType.SaveChanges() > 0;
        }

        /// <summary>
        /// Adds one port row to infoType when port is not null. The enum Type is stored by name,
        /// and a null delay becomes an empty string, which AssignInfoTypePort later reads back as
        /// null.
        /// </summary>
        private void SetPort(InfoTypePortInfo port, InfoType infoType)
        {
            if (port != null)
            {
                var portDataModel = new InfoType_Port()
                {
                    Type = port.Type.ToString(),
                    Connector = port.Connector,
                    Label = port.Label,
                    RxDelay = port.RxDelay == null ? string.Empty : port.RxDelay.ToString(),
                    TxDelay = port.TxDelay == null ? string.Empty : port.TxDelay.ToString(),
                };
                infoType.InfoType_Port.Add(portDataModel);
            }
        }

        /// <summary>
        /// Adds every entry in the list as a data type and then saves them all with one SaveChanges
        /// call. An empty list adds nothing, and the result is true only when the save reports a
        /// positive count.
        /// </summary>
        public bool AddDataTypeType(List<DicDataTypeInfo> dataTypelist)
        {
            for (int i = 0; i < dataTypelist.Count; i++)
            {
                DicDataTypeInfo dataTypeInfo = dataTypelist[i];
                var dataType = new DataTypeType
                {
                    Name = dataTypeInfo.Name,
                    BitSize = dataTypeInfo.BitSize.ToString(),
                    BaseType = dataTypeInfo.BaseType == null ? string.Empty : dataTypeInfo.BaseType,
                };
                // Each data type always gets exactly one array-info row. A null LBound or Elements
                // is stored as an empty string rather than being left out.
                var arrayInfo = new DataTypeType_ArrayInfoType()
                {
                    LBound = dataTypeInfo.LBound == null ? string.Empty : dataTypeInfo.LBound.ToString(),
                    Elements = dataTypeInfo.Elements == null ? string.Empty : dataTypeInfo.Elements.ToString(),
                };
                dataType.DataTypeType_ArrayInfoType.Add(arrayInfo);
                // A null or empty enum list adds no enum rows. Only each entry's Value is stored.
                if (dataTypeInfo.enumInfo != null && dataTypeInfo.enumInfo.Count != 0)
                {
                    foreach (var enumInfo in dataTypeInfo.enumInfo)
                    {
                        var enumInfoDataModel = new DataTypeType_EnumInfoType()
                        {
                            Enum = enumInfo.Value,
                        };
                        dataType.DataTypeType_EnumInfoType.Add(enumInfoDataModel);
                    }
                }

                // SubItems is read without a null check, so every entry must have a non-null
                // SubItems list, which may be empty.
                for (int j = 0; j < dataTypeInfo.SubItems.Count; j++)
                {
                    var subItemInfoDataModel = new DataTypeType_SubItemType()
                    {
                        Name = dataTypeInfo.SubItems[j].Name,
                        Type = dataTypeInfo.SubItems[j].Type,
                        BitSize = dataTypeInfo.SubItems[j].BitSize.ToString(),
                        BitOffs = dataTypeInfo.SubItems[j].BitOffs.ToString(),
                        SubIdx = dataTypeInfo.SubItems[j].SubIdx == null ? string.Empty : dataTypeInfo.SubItems[j].SubIdx.ToString(),
                        Flags_Access = Utility.CreateFlagsAccess(dataTypeInfo.SubItems[j].FlagsAccess),
                        Flags_PdoMapping = Utility.CreateFlagsMapping(dataTypeInfo.SubItems[j].FlagsPdoMapping),
                    };
                    dataType.DataTypeType_SubItemType.Add(subItemInfoDataModel);
                }
                _dataTypeType.Add(dataType);
            }
            return _dataTypeType.SaveChanges() > 0;
        }

        /// <summary>
        /// Adds every object in the list and then saves once. Each object gets one name row tagged
        /// with LOCALEID and one object-info row holding its default values, with nulls stored as
        /// empty strings.
        /// </summary>
        public bool AddObjectType(List<DicObjectInfo> objList)
        {
            for (int i = 0; i < objList.Count; i++)
            {
                DicObjectInfo objectInfo = objList[i];
                var objectType = new ObjectType
                {
                    Index = objectInfo.Index.ToString(),
                    Type = objectInfo.Type, 
                    BitSize = objectInfo.BitSize.ToString(),
                    Flags_Access = Utility.CreateFlagsAccess(objectInfo.FlagsAccess),
                    Flags_PdoMapping = Utility.CreateFlagsMapping(objectInfo.FlagsPdoMapping)
                };
                var nameType = new ObjectType_Name { Name = objectInfo.Name, NameType_LocaleID = LOCALEID };
                objectType.ObjectType_Name.Add(nameType);
                var objectInfoType = new ObjectType_ObjectInfoType()
                {
                    DefaultString = objectInfo.InfoDefaultString == null ? string.Empty : objectInfo.InfoDefaultString,
                    DefaultData = objectInfo.InfoDefaultData == null ? string.Empty : objectInfo.InfoDefaultData,
                    DefaultValue = objectInfo.InfoDefaultValue == null ? string.Empty : objectInfo.InfoDefaultValue.ToString(),
                };
                if (objectInfo.ObjSubItem != null)
                {
                    // Each sub-item entry is read by position: element 0 is the name and element 1
                    // is the default value. Every entry therefore needs at least two elements.
                    foreach (var subItem in objectInfo.ObjSubItem)
                    {
                        var subItemDataModel = new ObjectType_ObjectInfoType_SubItem()
                        {
                            Name = subItem[0],
                            Info_DefaultValue = subItem[1],
                        };
                        objectInfoType.ObjectType_ObjectInfoType_SubItem.Add(subItemDataModel);
                    }
                }
                objectType.ObjectType_ObjectInfoType.Add(objectInfoType);
                _objectType.Add(objectType);
            }
            return _objectType.SaveChanges() > 0;
        }

        /// <summary>
        /// Returns the enum strings of the named data type. It returns null when the name is not
        /// found or the type has no enum rows, so callers cannot tell those two cases apart.
        /// </summary>
        public List<string> GetDataTypeEnumInfoList(string dataType)
        {
            // This repository's Where yields a single DataTypeType here, not a sequence, and the
            // code treats a null result as "not found".
            var query = _dataTypeType.Where(x => x.Name == dataType);
            if (query == null)
            {
                return null;
            }

            bool isNext = query.DataTypeType_EnumInfoType.Any();
            if (!isNext)
            {
                return null;
            }

            return query.DataTypeType_EnumInfoType.Select(x => x.Enum).ToList();
        }

        /// <summary>
        /// Same lookup as GetDataTypeEnumInfoList, but returns the sub-item rows. It returns null,
        /// never an empty list, when there is nothing to return.
        /// </summary>
        public List<DataTypeType_SubItemType> GetDataTypeSubItemList(string dataType)
        {
            var query = _dataTypeType.Where(x => x.Name == dataType);
            if (query == null)
            {
                return null;
            }
            bool isNext = query.DataTypeType_SubItemType.Any();
            if (!isNext)
            {
                return null;
            }
            return query.DataTypeType_SubItemType.ToList();
        }

        public DataTypeType GetDataType(string dataType)
        {
            return _dataTypeType.Where(x => x.Name == dataType);
        }

        /// <summary>
        /// Returns the first array-info row of the named data type, or null. AddDataTypeType
        /// creates exactly one such row per type.
        /// </summary>
        public DataTypeType_ArrayInfoType GetDataTypeArrayInfo(string dataType)
        {
            var query = _dataTypeType.Where(x => x.Name == dataType);
            if (query == null)
            {
                return null;
            }

            var isNext = query.DataTypeType_ArrayInfoType.Any();
            if (!isNext)
            {
                return null;
            }

            return query.DataTypeType_ArrayInfoType.FirstOrDefault();
        }

        public List<ObjectType> GetObjectList()
        {
            return _objectType.GetAll().ToList();
        }

        /// <summary>
        /// Returns the sub-items of the object's first object-info row. It returns null when obj or
        /// its info collection is null, or when that first row has no sub-items.
        /// </summary>
        public List<ObjectType_ObjectInfoType_SubItem> GetObjectInfoSubItemList(ObjectType obj)
        {
            if (obj == null)
            {
                return null;
            }
            var query = obj.ObjectType_ObjectInfoType;
            if (query == null)
            {
                return null;
            }
            var next = query.FirstOrDefault().ObjectType_ObjectInfoType_SubItem.Any();
            if (!next)
            {
                return null;
            }
            return query.FirstOrDefault().ObjectType_ObjectInfoType_SubItem.ToList();
        }

        /// <summary>
        /// Resolves the type for an object. If a data type named after obj.Type exists and has
        /// sub-items, the first sub-item's Type is returned; otherwise obj.Type itself is returned.
        /// </summary>
        public string GetMyDataType(ObjectType obj)
        {
            if (obj == null)
            {
                return null;
            }

            var query = _dataTypeType.Where(x => x.Name == obj.Type);
            if (query == null)
            {
                return obj.Type;
            }
            var next = query.DataTypeType_SubItemType.Any();
            if (!next)
            {
                return obj.Type;
            }
            return query.DataTypeType_SubItemType.FirstOrDefault().Type;
        }

        /// <summary>
        /// Same fallback as GetMyDataType, applied to the bit size: it returns the first sub-item's
        /// BitSize when one exists, otherwise obj.BitSize.
        /// </summary>
        public string GetMySize(ObjectType obj)
        {
            if (obj == null)
            {
                return null;
            }
            var query = _dataTypeType.Where(x => x.Name == obj.Type);
            if (query == null)
            {
                return obj.BitSize;
            }
            var next = query.DataTypeType_SubItemType.Any();
            if (!next)
            {
                return obj.BitSize;
            }
            return query.DataTypeType_SubItemType.FirstOrDefault().BitSize;
        }

        /// <summary>
        /// Combines the PDO-mapping flags of all sub-items of the object's data type into one code.
        /// If there is no matching type or no sub-items, the object's own flag is returned
        /// unchanged.
        /// </summary>
        public string GetMyFlagPdoMapping(ObjectType obj)
        {
            if (obj == null)
            {
                return null;
            }
            var query = _dataTypeType.Where(x => x.Name == obj.Type);
            if (query == null)
            {
                return obj.Flags_PdoMapping;
            }
            var next = query.DataTypeType_SubItemType.Any();
            if (!next)
            {
                return obj.Flags_PdoMapping;
            }
            // The flags are joined into one string and only the letters T and R are tested. For
            // example, sub-item flags "T" and "R" give "TR", flags "T" and "" give "T", and no T
            // or R anywhere gives "N".
            string strR = string.Empty;
            foreach (var item in query.DataTypeType_SubItemType.ToList())
            {
                strR += item.Flags_PdoMapping;
            }
            if (strR.Contains("T") && !strR.Contains("R"))
            {
                return "T";
            }
            if (strR.Contains("R") && !strR.Contains("T"))
            {
                return "R";
            }
            if (strR.Contains("T") && strR.Contains("R"))
            {
                return "TR";
            }
            return "N";
        }

        /// <summary>
        /// Rebuilds an InfoTypeInfo from the first stored info record, or returns null when the
        /// repository holds none. Only the port fields are filled; the other fields keep whatever a
        /// new InfoTypeInfo holds.
        /// </summary>
        public InfoTypeInfo GetInfoTypeInfo()
        {
            var result = new InfoTypeInfo();
            var next = _infoType.Any();
            if (!next)
            {
                return null;
            }
            var infoType = _infoType.FirstOrDefault();
            // Ports are assigned by position, so a record with two port rows fills PortA and PortB
            // and leaves PortC and PortD untouched. A port written from PortB alone comes back in
            // PortA.
            if (infoType.InfoType_Port.Count() > 0)
            {
                AssignInfoTypePort(result.PortA = new InfoTypePortInfo(), infoType, 0);
            }
            if (infoType.InfoType_Port.Count() > 1)
            {
                AssignInfoTypePort(result.PortB = new InfoTypePortInfo(), infoType, 1);
            }
            if (infoType.InfoType_Port.Count() > 2)
            {
                AssignInfoTypePort(result.PortC = new InfoTypePortInfo(), infoType, 2);
            }
            if (infoType.InfoType_Port.Count() > 3)
            {
                AssignInfoTypePort(result.PortD = new InfoTypePortInfo(), infoType, 3);
            }
            return result;
        }

        /// <summary>
        /// Copies port row portIdx into port. An empty delay string becomes null and any other
        /// value goes to int.Parse, so "5" becomes 5. Type must be a PortType name, which is the
        /// form SetPort writes.
        /// </summary>
        private static void AssignInfoTypePort(InfoTypePortInfo port, InfoType item, int portIdx)
        {
            port.Label = item.InfoType_Port.ToList()[portIdx].Label;
            port.Connector = item.InfoType_Port.ToList()[portIdx].Connector;
            port.RxDelay = item.InfoType_Port.ToList()[portIdx].RxDelay == string.Empty ? (int?)null : int.Parse(item.InfoType_Port.ToList()[portIdx].RxDelay);
            port.TxDelay = item.InfoType_Port.ToList()[portIdx].TxDelay == string.Empty ? (int?)null : int.Parse(item.InfoType_Port.ToList()[portIdx].TxDelay);
            port.Type = (PortType)Enum.Parse(typeof(PortType), item.InfoType_Port.ToList()[portIdx].Type);
        }
    }
}
