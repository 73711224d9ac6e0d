/*
 * Declares a delegate that takes one CFItem and returns nothing, for per-entry callbacks.
 */
namespace OpenMcdf
{
    public delegate void VisitedEntryAction(CFItem item);
}
