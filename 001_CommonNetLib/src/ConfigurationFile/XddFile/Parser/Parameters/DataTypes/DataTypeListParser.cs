/*
 * Builds a data type list from one XML node by walking its direct children. Enum elements go to an
 * enumeration parser and struct elements go to a structure parser, and the results are collected
 * into two separate lists. All other children are skipped. Each matching child gets a freshly
 * created sub-parser from a virtual factory method, so a subclass can substitute its own
 * enumeration or structure parser.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    /// <summary>
    /// The parser can interpret a list of data types of an XDD file.
    /// </summary>
    public class DataTypeListParser : IDataTypeListParser
    {
        public IDataTypeList Parse(XmlNode dataTypeListNode)
        {
            List<IEnumeration> enumerations = new List<IEnumeration>();
            List<IStructure> structures = new List<IStructure>();

            // Only direct children are visited, in document order, and each list keeps that order
            // and keeps duplicates. A node with no enum or struct children yields a list whose two
            // collections are both empty.
            foreach (XmlNode node in dataTypeListNode)
            {
                if (node.Name == XmlConstants.ElementEnum)
                {
                    IEnumeration enumeration = ParseParameterEnumDataType(node);
                    enumerations.Add(enumeration);
                }
                else if (node.Name == XmlConstants.ElementStruct)
                {
                    IStructure structure = ParseParameterStructDataType(node);
                    structures.Add(structure);
                }
            }
            return new DataTypeList(enumerations, structures);
        }

        protected virtual IEnumerationParser CreateEnumParser()
        {
            return new EnumerationParser();
        }

        protected virtual IStructureParser CreateStructParser()
        {
            return new StructureParser();
        }

        private IEnumeration ParseParameterEnumDataType(XmlNode enumNode)
        {
            return CreateEnumParser().Parse(enumNode);
        }

        private IStructure ParseParameterStructDataType(XmlNode structNode)
        {
            return CreateStructParser().Parse(structNode);
        }
    }
}
