/*
 * Compound file versions; each member's value equals its version number.
 */
namespace OpenMcdf
{
    public enum CFSVersion
    {
        Ver_3 = 3,
        Ver_4 = 4
    }
}
