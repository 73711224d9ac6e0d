/*
 * Immutable holder for one CTO configuration: a unique id, a password and its parameter list. The
 * constructor sets all three once, and they are read back through get-only properties.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.CTO
{
    public class CtoConfiguration : ICtoConfiguration
    {
        public CtoConfiguration(string uniqueId, string password, List<ICtoParameter> parameters)
        {
            UniqueId = uniqueId;
            Password = password;
            Parameters = parameters;
        }

        public string UniqueId { get; }

        public string Password { get; }

        public List<ICtoParameter> Parameters { get; }
    }
}
