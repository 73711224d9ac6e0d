/*
 * Compound file entry types; StgInvalid is zero, so a default value is invalid.
 */
namespace OpenMcdf
{
    public enum StgType
    {
        StgInvalid = 0,
        StgStorage = 1,
        StgStream = 2,
        StgLockbytes = 3,
        StgProperty = 4,
        StgRoot = 5,

    }
}
