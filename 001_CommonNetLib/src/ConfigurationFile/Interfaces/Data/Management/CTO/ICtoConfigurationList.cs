/*
 * Holds the CTO configurations of the device manager.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO
{
    public interface ICtoConfigurationList
    {
        List<ICtoConfiguration> CtoConfigurations { get; }
    }
}
