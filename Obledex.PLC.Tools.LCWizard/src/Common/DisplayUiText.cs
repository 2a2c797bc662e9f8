/*
 * Display names of the wizard's window texts; the code reads them with GetDisplayName for the
 * captions of the form, its buttons, its grid columns and the monitor's rows.
 */
using System.ComponentModel.DataAnnotations;

namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// Texts of the wizard's window, by their display names.
    /// </summary>
    public enum DisplayUiText
    {
        [Display(Name = "LC Wizard")]
        LCWizard,
        [Display(Name = "Parameter Setting")]
        ParameterSetting,
        [Display(Name = "Channel 1")]
        Channel1,
        [Display(Name = "Channel 2")]
        Channel2,
        [Display(Name = "Alarm Setting")]
        AlarmSetting,
        [Display(Name = "Calibration")]
        Calibration,
        [Display(Name = "Monitor")]
        Monitor,
        [Display(Name = "Upload")]
        Upload,
        [Display(Name = "Download")]
        Download,
        [Display(Name = "Download All")]
        DownloadAll,
        [Display(Name = "Name")]
        Name,
        [Display(Name = "Value")]
        Value,
        [Display(Name = "Unit")]
        Unit,
        /// <summary>
        /// The monitor joins this text and the next with a channel name, as in "Channel 1 Output".
        /// </summary>
        [Display(Name = "Output")]
        ChannelOutput,
        [Display(Name = "Tare Weight")]
        ChannelTareWeight,
        /// <summary>
        /// This is the caption of the monitor's last row, which holds the module's status word.
        /// </summary>
        [Display(Name = "Status")]
        LightSignal
    }
}
