/*
 * Bundles the four parameter-related parts of a device description: the parameter dictionary, the
 * data type list, the units list and the parameter group list. Each part is set once through the
 * constructor and exposed read-only. Nothing here links the parts; groups point at parameters
 * through IDataElementReference values rather than holding the entries.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    public class ApplicationProcess : IApplicationProcess
    {
        public IParameterDictionary ParameterDictionary { get; }
        public IDataTypeList DataTypeList { get; }
        public IUnitsList UnitsList { get; }
        public IParameterGroupList ParameterGroupList { get; }

        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        public ApplicationProcess(IParameterDictionary parameterDictionary, IDataTypeList dataTypeList, IUnitsList unitsList, IParameterGroupList parameterGroupList)
        {
            ParameterDictionary = parameterDictionary;
            DataTypeList = dataTypeList;
            UnitsList = unitsList;
            ParameterGroupList = parameterGroupList;
        }
    }
}
