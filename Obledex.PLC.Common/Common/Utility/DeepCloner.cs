using Force.DeepCloner;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Deep copies of objects, made by the DeepCloner package.
    /// </summary>
    public static class DeepCloner
    {
        public static T DeepClone<T>(this T source)
        {
            return DeepClonerExtensions.DeepClone(source);
        }
    }
}
