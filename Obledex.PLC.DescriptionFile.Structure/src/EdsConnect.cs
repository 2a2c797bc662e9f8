/*
 * Describes one connection entry. The trigger/transport and connection-parameter words are held
 * both as raw uint values and as structured objects, and the O2T and T2O timing, size and format
 * values are kept as strings, alongside configuration sizes, names, path and safety values. The
 * class is not sealed; EdsProxyConnect and EdsProxiedConnect inherit every member and add only
 * their own EntryId. Nothing here keeps the raw words and their structured forms in step, so
 * whoever fills one must fill the other.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal class EdsConnect : IEdsConnect
    {
        /// <summary>
        /// Each derived type declares its own EntryId that hides this one, so EdsConnect.EntryId
        /// keeps this value when read through the base type name.
        /// </summary>
        public static readonly int EntryId = 983;

        /// <inheritdoc />
        public string Key { get; set; }

        /// <inheritdoc />
        public int Number { get; set; }

        /// <inheritdoc />
        public uint TriggerAndTransport { get; set; }

        /// <inheritdoc />
        public uint ConnectionParameters { get; set; }

        /// <inheritdoc />
        public string O2T_RPI { get; set; }

        /// <inheritdoc />
        public string O2T_Size { get; set; }

        /// <inheritdoc />
        public string O2T_Format { get; set; }

        /// <inheritdoc />
        public string T2O_RPI { get; set; }

        /// <inheritdoc />
        public string T2O_Size { get; set; }

        /// <inheritdoc />
        public string T2O_Format { get; set; }

        /// <inheritdoc />
        public string ProxyConfigSize { get; set; }

        /// <inheritdoc />
        public string ProxyConfigFormat { get; set; }

        /// <inheritdoc />
        public string TargetConfigSize { get; set; }
        
        /// <inheritdoc />
        public string TargetConfigFormat { get; set; }
        
        /// <inheritdoc />
        public string ConnectionNameString { get; set; }
        
        /// <inheritdoc />
        public string HelpString { get; set; }
        
        /// <inheritdoc />
        public string Path { get; set; }

        /// <inheritdoc />
        public string PathEntity { get; set; }
        
        /// <inheritdoc />
        public string SafetyASYNC { get; set; }

        /// <inheritdoc />
        public string SafetyMaxConsumerNumber { get; set; }

        /// <inheritdoc />
        public IEdsConnectTriggerAndTransport StructTriggerAndTransport
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IEdsConnectionParameters StructConnectionParameters { get; set; }

        /// <inheritdoc />
        public List<string> PathList { get; set; }
    }
}
