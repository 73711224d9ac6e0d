/*
 * Wraps the parameter groups a parser collected, in file order, behind IParameterGroupList.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    public class ParameterGroupList : IParameterGroupList
    {
        public List<IParameterGroup> Groups { get; }

        public ParameterGroupList(List<IParameterGroup> groups)
        {
            // Keeps the caller's list itself, not a copy.
            Groups = groups;
        }
    }
}
