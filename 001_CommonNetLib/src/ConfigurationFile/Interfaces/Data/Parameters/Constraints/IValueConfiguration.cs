/*
 * Describes a recursive, id-named value configuration: conditions with an else branch, nested
 * value configurations and default value configurations.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IValueConfiguration
    {
        string UniqueId { get; }

        List<ICondition> Conditions { get; }

        IElseCondition ElseCondition { get; }

        List<IValueConfiguration> ValueConfigurations { get; }

        List<IDefaultValueConfiguration> DefaultValueConfigurations { get; }
    }
}
