/*
 * One unit with id, label, multiplier, offset and decimal places, support and configured flags,
 * and a call that activates its configuration.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units.Interfaces
{
    public interface IParameterUnitProxyCallback
    {
        string GetUniqueId();
        string GetLabel();
        double GetMultiplier();
        double GetOffset();
        uint GetDecimalPlaces();
        bool IsSupported();
        bool IsConfigured();
        bool ActivateConfiguration();
    }
}
