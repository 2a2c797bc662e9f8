/*
 * Builds the physical ports that one mode exposes by joining three mapping tables (port to data
 * exchange, port to function card, port to protocol) against the user-defined rows.
 * GetPhysicalPortIdList first gathers the distinct port ids found in any of the three tables.
 * GetPhysicalPortList then creates one port per id and fills its data exchanges, protocols and
 * function cards by filtering the same tables again on mode and port id. Every returned list is
 * sorted ascending by its id, and the methods share no state beyond their arguments.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using EnumExtension = Obledex.PLC.Common.Utility.Extension.EnumExtension;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.Mapping;
using Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML;
using System.Collections.Generic;
using System.Linq;
using FunctionCard = Obledex.PLC.DescriptionFile.Structure.FunctionCard;
using PhysicalPort = Obledex.PLC.DescriptionFile.Structure.PhysicalPort;
using SupportProtocol = Obledex.PLC.DescriptionFile.Structure.SupportProtocol;

namespace Obledex.PLC.DescriptionFile.Parser
{
    internal sealed partial class DdfParser
    {
        /// <summary>
        /// A port id that appears in only one mapping table still yields a port, and the sub-lists
        /// for the other tables come back empty. The port's Type is resolved by matching the
        /// related row's Type keyword against the InterfaceType enum.
        /// </summary>
        private List<IPhysicalPort> GetPhysicalPortList
            (
                long modeId,
                Mapping mappingData,
                UserDefineRelated relatedData,
                UserDefine userDefine
            )
        {
            var result = new List<IPhysicalPort>();
            var physicalPortIdList = GetPhysicalPortIdList(modeId, mappingData);
            // With no mapping rows for this mode, an empty list is returned, not null.
            if (!physicalPortIdList.Any()) return result;
            foreach (var physicalPortId in physicalPortIdList)
            {
                var relatedData_physicalPort = relatedData.PhysicalPortList.FirstOrDefault(x => x.PortId == physicalPortId);
                var physicalPort = new PhysicalPort
                {
                    Id = (ushort)relatedData_physicalPort.PortId,
                    Type = EnumExtension.GetEnumValueFromPrimaryKeyword<Obledex.PLC.Define.Enum.InterfaceType>(relatedData_physicalPort.Type),
                    DataExchangeList = GetDataExchangeList(modeId, physicalPortId, mappingData, userDefine),
                    SupportProtocolList = GetProtocolListByPhysicalId(modeId, physicalPortId, mappingData, relatedData),
                    FunctionCardList = GetFunctionCardList(modeId, physicalPortId, mappingData, relatedData),
                };
                result.Add(physicalPort);
            }
            // The id list is already sorted, but the result is ordered again on the ushort Id
            // actually stored on each port.
            return result.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// One card is produced per mapping row and duplicates are not removed. A card mapped twice
        /// to the same port appears twice, each copy with that row's OccupySlotCount. CardNo and
        /// ModuleID come from the related card row whose CardNo equals the mapping's CardId.
        /// </summary>
        private List<IFunctionCard> GetFunctionCardList
            (
                long modeId,
                long physicalPortId,
                Mapping mappingData,
                UserDefineRelated relatedData
            )
        {
            var result = new List<IFunctionCard>();
            var mappingList = mappingData.PhysicalPortFunctionCardList.Where(x => x.ModeId == modeId && x.PhysicalPortId == physicalPortId);
            if (!mappingList.Any()) return result;
            foreach (var mapping in mappingList)
            {
                var functionCardRow = relatedData.FunctionCardList.FirstOrDefault(x => x.CardNo == mapping.CardId);
                var functionCard = new FunctionCard
                {
                    CardNo = (ushort)functionCardRow.CardNo,
                    ModuleID = functionCardRow.ModuleId,
                    OccupySlotCount = (ushort)mapping.OccupySlotCount,
                };
                result.Add(functionCard);
            }
            return result.OrderBy(x => x.CardNo).ToList();
        }

        /// <summary>
        /// Produces one protocol per mapping row for this mode and port. ProtocolType is resolved
        /// by matching the related row's Type keyword against the ProtocolType enum.
        /// </summary>
        private List<ISupportProtocol> GetProtocolListByPhysicalId
            (
                long modeId,
                long physicalPortId,
                Mapping mappingData,
                UserDefineRelated relatedData
            )
        {
            var result = new List<ISupportProtocol>();
            var mappingList = mappingData.PhysicalPortSupportProtocolList.Where(x =>
                x.ModeId == modeId &&
                x.PhysicalPortId == physicalPortId);
            if (!mappingList.Any()) return result;
            foreach (var mapping in mappingList)
            {
                var relatedData_protocol = relatedData.SupportProtocolList.FirstOrDefault(x => x.ProtocolId == mapping.ProtocolId);
                var protocol = new SupportProtocol
                {
                    Id = (ushort)relatedData_protocol.ProtocolId,
                    ProtocolType = EnumExtension.GetEnumValueFromPrimaryKeyword<Obledex.PLC.ProjectFile.V0003.ProtocolType>(relatedData_protocol.Type),
                };
                result.Add(protocol);
            }
            return result.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Unlike the other builders, this adds the user-defined data exchange rows themselves
        /// rather than building new objects. It also drops repeated ids.
        /// </summary>
        private List<IDataExchange> GetDataExchangeList
            (
                long modeId,
                long physicalPortId,
                Mapping mappingData,
                UserDefine userDefine
            )
        {
            var result = new List<IDataExchange>();
            var mappingList = mappingData.PhysicalPortDataExchangeList.Where(x => 
                x.ModeId == modeId &&
                x.PhysicalPortId == physicalPortId);
            if (!mappingList.Any()) return result;
            foreach (var mapping in mappingList)
            {
                var dataExchangeRow = userDefine.DataExchangeList.FirstOrDefault(x => x.Id == mapping.DataExchangeId);
                // If any mapped id has no matching row, the method returns null for the whole
                // port. Entries gathered so far are discarded, and the port's DataExchangeList
                // becomes null.
                if (dataExchangeRow == null) return null;
                // Repeated ids are skipped. For example, mapping rows for ids 3, 3, 1 give the
                // result [1, 3].
                if (result.Any(x => x.Id == dataExchangeRow.Id)) continue;
                result.Add(dataExchangeRow);
            }
            return result.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Collects port ids from the data exchange, function card and protocol tables in that
        /// order, keeping only the first occurrence of each. For example, data exchange rows for
        /// ports 2 and 1 plus protocol rows for ports 1 and 5 collect [2, 1, 5], which is returned
        /// as [1, 2, 5].
        /// </summary>
        private List<long> GetPhysicalPortIdList(long modeId, Mapping mapping)
        {
            var physicalPortIdList = new List<long>();
            var mappingList1 = mapping.PhysicalPortDataExchangeList.Where(x => x.ModeId == modeId);
            if (mappingList1.Any())
            {
                foreach (var mappingRow in mappingList1)
                {
                    var physicalPortId = mappingRow.PhysicalPortId;
                    // A linear scan keeps ids unique, so the cost grows with the number of
                    // distinct ports times the number of mapping rows.
                    if (!physicalPortIdList.Any(x => x.Equals(physicalPortId)))
                        physicalPortIdList.Add(physicalPortId);
                }
            }
            var mappingList2 = mapping.PhysicalPortFunctionCardList.Where(x => x.ModeId == modeId);
            if (mappingList2.Any())
            {
                foreach (var mappingRow in mappingList2)
                {
                    var physicalPortId = mappingRow.PhysicalPortId;
                    if (!physicalPortIdList.Any(x => x.Equals(physicalPortId)))
                        physicalPortIdList.Add(physicalPortId);
                }
            }
            var mappingList3 = mapping.PhysicalPortSupportProtocolList.Where(x => x.ModeId == modeId);
            if (mappingList3.Any())
            {
                foreach (var mappingRow in mappingList3)
                {
                    var physicalPortId = mappingRow.PhysicalPortId;
                    if (!physicalPortIdList.Any(x => x.Equals(physicalPortId)))
                        physicalPortIdList.Add(physicalPortId);
                }
            }
            // Sorting gives ports a stable ascending order regardless of which table listed them
            // first.
            return physicalPortIdList.OrderBy(x => x).ToList();
        }
    }
}
