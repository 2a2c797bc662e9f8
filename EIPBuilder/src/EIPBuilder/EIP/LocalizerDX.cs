namespace EIPBuilder.EIP
{
    /// <summary>
    /// DevExpress 控制項使用的文字 (依目前介面語系)
    /// </summary>
    public class LocalizerDX : DevExpress.XtraEditors.Controls.Localizer
    {
    }
}
