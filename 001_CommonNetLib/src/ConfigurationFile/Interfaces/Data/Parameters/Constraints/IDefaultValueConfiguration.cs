/*
 * Gives a unique id to a list of default conditions; IValueConfiguration holds lists of these.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints
{
    public interface IDefaultValueConfiguration
    {
        string UniqueId { get; }

        List<IDefaultCondition> DefaultConditions { get; }
    }
}
