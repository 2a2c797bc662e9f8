using DevExpress.XtraEditors.Controls;

namespace Obledex.PLC.Language
{
    /// <summary>
    /// The texts of the DevExpress editors in the program's UI culture. The editors of the
    /// DevExpress stand-in show no texts of their own, so there is nothing to give here.
    /// </summary>
    public class LocalizerEx : Localizer
    {
    }
}
