namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// View that a product list is made for.
    /// </summary>
    public enum DiagramView
    {
        Network,
        Device
    }
}
