namespace Obledex.PLC.Define
{
    /// <summary>
    /// Numbers (Param-N) of the AS00SCM firmware parameters that set its two function cards.
    /// </summary>
    public static class AS00SCM_FwParameter
    {
        public const int CARD1_FUNCTION_CARD_TYPE = 0;
        public const int CARD1_PROTOCAL = 1;
        public const int CARD2_FUNCTION_CARD_TYPE = 20;
        public const int CARD2_PROTOCAL = 21;
    }
}
