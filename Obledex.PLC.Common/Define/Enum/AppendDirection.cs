namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Side of a module or rack chain where a module is added.
    /// </summary>
    public enum AppendDirection
    {
        Left = 0,
        Front = Left,
        Forward = Left,
        Right,
        Back = Right,
        Backward = Right,
        Append = Right,
        Down = Right
    }
}
