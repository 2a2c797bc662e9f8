/*
 * Holds one parameter entry as read from the description: key and number, link path, descriptor,
 * data type and size, names and help text, limits and default, scaling factors with their link
 * fields, decimal precision and international texts. Minimum, maximum and default stay strings, so
 * any range check requires the caller to parse them; this class computes nothing. Instances are
 * what EdsAssemItem.MemberEntity and EdsGroupItem.ParameterEntity refer to.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsParam : IEdsParam
    {
        /// <summary>
        /// Belongs to the type, not to an instance; Key and Number identify individual parameters.
        /// </summary>
        public static readonly int EntryId = 25;

        /// <inheritdoc />
        public string Key { get; set; }
        /// <inheritdoc />
        public int Number { get; set; }
        /// <inheritdoc />
        public uint Reserved { get; set; }

        /// <inheritdoc />
        public uint LinkPathSize { get; set; }

        /// <inheritdoc />
        public string LinkPath { get; set; }

        /// <inheritdoc />
        public string Descriptor { get; set; }

        /// <inheritdoc />
        public int DataType { get; set; }

        /// <inheritdoc />
        public uint DataSize { get; set; }

        /// <inheritdoc />
        public string ParameterName { get; set; }

        /// <inheritdoc />
        public string UnitsString { get; set; }

        /// <inheritdoc />
        public string HelpString { get; set; }

        /// <inheritdoc />
        public string MinimumValue { get; set; }

        /// <inheritdoc />
        public string MaximumValue { get; set; }

        /// <inheritdoc />
        public string DefaultValue { get; set; }

        /// <inheritdoc />
        public uint ScalingMultiplier { get; set; }

        /// <inheritdoc />
        public uint ScalingDivider { get; set; }

        /// <inheritdoc />
        public uint ScalingBase { get; set; }

        /// <inheritdoc />
        public int ScalingOffset { get; set; }

        /// <inheritdoc />
        public uint MultiplierLink { get; set; }

        /// <inheritdoc />
        public uint DivisorLink { get; set; }

        /// <inheritdoc />
        public uint BaseLink { get; set; }

        /// <inheritdoc />
        public int OffsetLink { get; set; }

        /// <inheritdoc />
        public int DecimalPrecision { get; set; }

        /// <inheritdoc />
        public string InternationalParameterName { get; set; }

        /// <inheritdoc />
        public string InternationalEngineeringUnits { get; set; }

        /// <inheritdoc />
        public string InternationalHelpString { get; set; }
    }
}
