/*
 * Base checker whose amount and address-range checks both return true for any input.
 */
namespace EIPBuilder
{
    class Checker
    {
        /// <summary>
        /// 检查数量
        /// </summary>
        protected bool CheckAmount(string amount)
        {
            // Null or empty amount also passes.
            return true;
        }

        /// <summary>
        /// 检查地址范围
        /// </summary>
        private bool CheckAddrRange()
        {
            return true;
        }
    }
}
