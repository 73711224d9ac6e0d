/*
 * Scans the direct children of an application-process node and hands each recognized list element
 * to a list parser of its own, then bundles the four results into an ApplicationProcess. Only the
 * parameter list is reshaped on the way: its entries are wrapped in a ParameterDictionary, while
 * the data type, units and group lists are passed on as returned. Child elements with any other
 * name are skipped. Each list parser comes from a virtual factory method that a subclass can
 * override.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Units;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Units;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    /// <summary>
    /// Reads the data types, units, parameters and parameter groups of the application process.
    /// A missing list stays null; without a parameter list the dictionary is empty.
    /// </summary>
    public class ApplicationProcessParser : IApplicationProcessParser
    {
        /// <summary>
        /// The node must not be null, because enumerating its children is the first step. The order
        /// of the list elements inside it does not matter.
        /// </summary>
        public IApplicationProcess Parse(XmlNode applicationProcessNode)
        {
            IDataTypeList dataTypeList = null;
            IUnitsList unitsList = null;
            IParameterList parameterList = null;
            IParameterGroupList parameterGroupList = null;

            // Each matching child overwrites its variable, so if a list element occurs twice only
            // the last occurrence reaches the result.
            foreach (XmlNode childNode in applicationProcessNode)
            {
                if (childNode.Name == XmlConstants.ElementDataTypeList)
                {
                    dataTypeList = CreateDataTypeListParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementUnitsList)
                {
                    unitsList = CreateUnitsListParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementParameterList)
                {
                    parameterList = CreateParameterListParser().Parse(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementParameterGroupList)
                {
                    parameterGroupList = CreateParameterGroupListParser().Parse(childNode);
                }
            }

            // The null-coalescing fallback means the dictionary always receives a list; when no
            // parameter list element was found it starts from an empty one instead of null.
            var parameterDictionary = new ParameterDictionary(parameterList?.Parameters ?? new List<IParameterEntryBase>());
            return new ApplicationProcess(parameterDictionary, dataTypeList, unitsList, parameterGroupList);
        }

        /// <summary>
        /// Factory hooks for subclasses. A new parser is created for each list.
        /// </summary>
        protected virtual IDataTypeListParser CreateDataTypeListParser()
        {
            return new DataTypeListParser();
        }

        protected virtual IUnitsListParser CreateUnitsListParser()
        {
            return new UnitsListParser();
        }

        protected virtual IParameterListParser CreateParameterListParser()
        {
            return new ParameterListParser();
        }

        protected virtual IParameterGroupListParser CreateParameterGroupListParser()
        {
            return new ParameterGroupListParser();
        }
    }
}
