/*
 * Top of the parameter model: bundles the parameter dictionary, data type list, units list and
 * parameter group list, each defined in its own namespace.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters
{
    public interface IApplicationProcess
    {
        IParameterDictionary ParameterDictionary { get; }
        IDataTypeList DataTypeList { get; }
        IUnitsList UnitsList { get; }
        IParameterGroupList ParameterGroupList { get; }
    }
}
