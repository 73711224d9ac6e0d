/*
 * Declares a parameterless delegate type returning nothing; handlers receive no details.
 */
namespace OpenMcdf
{
    public delegate void Ver3SizeLimitReached();
}
