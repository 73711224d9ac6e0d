/*
 * Opens a compound file either read-only, which is zero, or for update.
 */
namespace OpenMcdf
{
    public enum CFSUpdateMode
    {
        ReadOnly = 0,
        Update = 1
    }
}
