/*
 * One physical quantity with a unique id, its PhysicalQuantityType and a label; called through
 * this interface, GetType returns that enum.
 */
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units.Definitions;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Units.Interfaces
{
    public interface IParameterPhysicalQuantityProxyCallback
    {
        string GetUniqueId();
        PhysicalQuantityType GetType();
        string GetLabel();
    }
}
