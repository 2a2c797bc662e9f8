using System.Globalization;

namespace LCWizardExecutable.Properties
{
    /// <summary>
    /// The program's resources. Program sets the culture in which they are read; the program holds
    /// no strings of its own.
    /// </summary>
    internal class Resources
    {
        internal static CultureInfo Culture { get; set; }
    }
}
