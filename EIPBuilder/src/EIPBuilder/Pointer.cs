/*
 * Numbers four positions 0 to 3: class, instance, O2T and T2O points.
 */
namespace EIPBuilder
{
    enum Pointer
    {
        Class = 0,
        Instance = 1,
        O2TPoint = 2,
        T2OPoint = 3,
    }
}
