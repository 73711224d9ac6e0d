/*
 * Holds parameter groups as one list of IParameterGroup.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IParameterGroupList
    {
        List<IParameterGroup> Groups { get; }
    }
}
