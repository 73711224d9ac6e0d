/*
 * NoRange is 0 and therefore the default. MinMaxRange is 1 and EnumRange is 2.
 */
namespace CommonNetLib.ManagedProxy.PrivateParameterManager.Definitions
{
    public enum EPrivateParameterRangeType
    {
        NoRange,
        MinMaxRange,
        EnumRange,
    }
}
