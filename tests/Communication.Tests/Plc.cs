using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.ProjectFile.V0003;
using PlcSimulator;
using Xunit;

// The prompt answer hook and the stand-in's ports are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Communication.Tests
{
    /// <summary>
    /// The PLC stand-in started from its plc.json for one test, the connector to its AS or AH CPU,
    /// and the project structures for that CPU, as the network model builds them from the DDF.
    /// </summary>
    internal sealed class Plc : IDisposable
    {
        public const byte AS_SLAVE = 1;
        public const byte AH_SLAVE = 2;

        private readonly int port;

        public Plc()
        {
            Server = PlcServer.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plc.json"));
            port = Server.Start(0);
            Prompts = new List<string>();
            MyRestrictMessageBox.Answer = (text, caption, buttons) =>
            {
                Prompts.Add(text);
                return Answer;
            };
        }

        public PlcServer Server { get; }

        /// <summary>What the user answers to every prompt.</summary>
        public System.Windows.Forms.DialogResult Answer { get; set; } = System.Windows.Forms.DialogResult.Yes;

        public List<string> Prompts { get; }

        public IConnector Connector(byte slaveId, int timeoutMs = 2000)
        {
            return ModbusMaster.GetModbusTCP(slaveId, "127.0.0.1", port, timeoutMs, 0);
        }

        public void Dispose()
        {
            MyRestrictMessageBox.Answer = null;
            Server.Dispose();
        }

        /// <summary>A DDF parameter: number, hex address, type and size as the DDF gives them.</summary>
        public static IDdfParameterValue Parameter(ushort id, string address, string type, string size = "2")
        {
            ParameterInfo info = new ParameterInfo { Id = id, Address = address, Type = type, Size = size, Field = "0", Default = "0", Min = "0", Max = "FFFF" };
            return new DdfParameterValue(info, "CPU", false);
        }

        /// <summary>The AS CPU of plc.json: CPU code 3032, label LINE-A (6 words at 0x0100), parameters 1 and 2 at 0x0300.</summary>
        public static AsStructureUpload AsProject(string cpuCode = "3032", string label = "LINE-A")
        {
            IDdfParameterValue labelValue = Parameter(100, "0100", "u8", "12");
            IDdfParameterValue[] values = { Parameter(1, "0300", "u16"), Parameter(2, "0302", "u16") };
            IParamRW[] paramRWs = { new ParamRW { ReadFunc = "0x4221", WriteFunc = "0x4222", ParamNo = "1,2" } };
            IDataExchange[] dataExchanges = { new DataExchange { Id = 1, Name = "COM1", ProtocolType = ProtocolType.Modbus, Connections = "1", Address = "0400" } };
            return new AsStructureUpload(cpuCode, "AS332T-A", "1.07", label, 100, labelValue.Parameter, labelValue, paramRWs, dataExchanges, values);
        }

        /// <summary>The AH CPU of plc.json: CPU code 5032, label LINE-B, parameters 1 (u16) and 2 (u32) in area 0x0210.</summary>
        public static AhStructureUpload AhProject(string cpuCode = "5032", string label = "LINE-B", string paramArea = "0210")
        {
            IDdfParameterValue labelValue = Parameter(100, "0000", "u8", "12");
            IDdfParameterValue[] values = { Parameter(1, "0000", "u16"), Parameter(2, "0001", "u32") };
            IParamRW[] paramRWs = { new ParamRW { ReadFunc = "0x4221", WriteFunc = "0x4222", AreaCode = paramArea, ParamNo = "1,2" } };
            IDataExchange[] dataExchanges = { new DataExchange { Id = 3, Name = "ETH", ProtocolType = ProtocolType.ModbusTcp, Connections = "1", AreaCode = "0223" } };
            return new AhStructureUpload(cpuCode, "AHCPU530-EN", "2.00.0", label, 100, labelValue.Parameter, labelValue, paramRWs, dataExchanges, values);
        }

        public static AhStructureDownload AhDownloadProject()
        {
            AhStructureUpload project = AhProject();
            return new AhStructureDownload(project.CpuCode, project.ProductInfoName, project.CurrentDdfVersion, project.ConfiguredCpuLabelName,
                100, project.AhStructureGetLabelName.Param, project.AhStructureGetLabelName.ValueParam, false);
        }
    }
}
