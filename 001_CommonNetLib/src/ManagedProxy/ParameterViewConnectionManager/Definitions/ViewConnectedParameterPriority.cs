/*
 * Undefined is 0, so an unset field of this type reads as Undefined.
 */
namespace CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions
{
    public enum ViewConnectedParameterPriority
    {
        Undefined = 0,
        Low       = 1,
        Middle    = 2,
        High      = 3
    }
}
