/*
 * Pairs an Image with methods that each return a RectangleF, one per named region such as lights,
 * icons, extension IO and function card slots.
 */
using System.Drawing;

namespace Obledex.PLC.Network.DeviceBase.HWCONFIG
{
    public interface IAppearanceImage
    {
        Image Image { get; }

        RectangleF GetExtensionIOImagePostition();
        /// <summary>
        /// The nullable port id lets this be asked with no port.
        /// </summary>
        RectangleF GetFunctionCardSlotImagePostition(int? functionCardPhysicalPortId);
        RectangleF GetErrorLight();
        RectangleF GetErrorIcon();
        RectangleF GetRunStopLight();
        RectangleF GetModuleDiagramImage();
        RectangleF GetModuleDisableIcon();
    }
}
