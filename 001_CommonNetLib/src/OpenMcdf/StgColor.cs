/*
 * Red-black colour, with Red as zero and Black as one.
 */
namespace OpenMcdf
{
    public enum StgColor
    {
        Red = 0, 
        Black = 1
    }
}
