namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One bit field inside a parameter. Max, Min and Default are strings because they may hold an
    /// expression.
    /// </summary>
    public interface IBitPar
    {
        /// <summary>
        ///     參數ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     參數名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     參數標籤名稱
        /// </summary>
        string LabelName { get; }

        /// <summary>
        ///     大小，可透過運算式來表示，例：4/8
        /// </summary>
        ushort Size { get; }

        /// <summary>
        ///     欄位數，可透過運算式來表示，例：4/8
        /// </summary>
        ushort Field { get; }

        /// <summary>
        ///     最大值，可透過運算式來表示，例：4/8
        /// </summary>
        string Max { get; }

        /// <summary>
        ///     最小值，可透過運算式來表示，例：4/8
        /// </summary>
        string Min { get; }

        /// <summary>
        ///     預設值，可透過運算式來表示，例：4/8
        /// </summary>
        string Default { get; }

        /// <summary>
        ///     位元屬性
        /// </summary>
        string BitAttr { get; }

        /// <summary>
        ///     欄位屬性
        /// </summary>
        string FieldAttr { get; }
    }
}
