/*
 * Subclass of Checker adding no members; it reaches only the protected amount check.
 */
namespace EIPBuilder
{
    internal class EIPChecker : Checker
    {
        public EIPChecker()
        {
        }
    }
}
