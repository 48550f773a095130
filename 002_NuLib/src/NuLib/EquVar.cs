/*
 * Declares an enumeration of six named cases, valued 0 through 5 in order.
 */
namespace NuLib
{
    public enum EquVar
    {
        TDouble,
        TDrob,
        TInfinity,
        TComplex,
        TMatrix,
        TSystem
    }
}
