/*
 * Groups value configurations under one unique id; ICondition and IAllowedValues refer to such
 * sets.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IValueConfigurationSet
    {
        string UniqueId { get; }

        List<IValueConfiguration> ValueConfigurations { get; }
    }
}
