/*
 * Ties a controller type to a restriction such as NotAvailable.
 */
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags
{
    public interface IController
    {
        ControllerType Type { get; }

        Restriction Restriction { get; }
    }
}
