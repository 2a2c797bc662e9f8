/*
 * Holds one device-classification entry: its number and the list of class strings, ClassN, which
 * stays null until assigned.
 */
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsClass : IEdsClass
    {
        public static readonly int EntryId = 24;

        /// <inheritdoc />
        public int Number { get; set; }

        /// <inheritdoc />
        public List<string> ClassN { get; set; }
    }
}
