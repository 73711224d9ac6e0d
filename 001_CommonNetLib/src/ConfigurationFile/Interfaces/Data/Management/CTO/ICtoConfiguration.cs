/*
 * A CTO configuration: unique id, password and the CTO parameters it lists.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO
{
    public interface ICtoConfiguration
    {
        string UniqueId { get; }
        string Password { get; }
        List<ICtoParameter> Parameters { get; }
    }
}
