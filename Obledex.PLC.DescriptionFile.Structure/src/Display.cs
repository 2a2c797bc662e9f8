/*
 * Holds the label text for display.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class Display : IDisplay
    {
        public string Label { get; set; }
    }
}
