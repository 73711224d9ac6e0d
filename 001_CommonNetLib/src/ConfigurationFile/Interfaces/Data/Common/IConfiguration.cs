/*
 * A configuration identified by a unique id, with its labels and its list of configuration values.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Common
{
    public interface IConfiguration
    {
        string UniqueId { get; }
        List<ILabel> Labels { get; }
        List<IConfigurationValue> ConfigurationValues { get; }
    }
}
