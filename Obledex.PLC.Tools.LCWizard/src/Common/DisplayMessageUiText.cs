using System.ComponentModel.DataAnnotations;

namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// Texts of the wizard's message boxes, by their display names.
    /// </summary>
    public enum DisplayMessageUiText
    {
        [Display(Name = "The module enters its calibration process. Continue?")]
        EnterCalibrationProcessPrompt,
        [Display(Name = "Warning")]
        Warring,
        [Display(Name = "Error")]
        Error,
        [Display(Name = "The module at this position is not an AS02LC.")]
        NotMatchDeviceSeriesId
    }
}
