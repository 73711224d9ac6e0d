/*
 * Parses a structure element. It reads the id and name, then collects one structure variable for
 * each variable-declaration child in document order. The variables come from a parser made by
 * CreateStructVariableParser, which defaults to StructureVariableParser and is created again for
 * each child.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    public class StructureParser : XmlParser, IStructureParser
    {
        public IStructure Parse(XmlNode structNode)
        {
            var uniqueId = ReadNodeUniqueId( structNode );
            var name = ReadNodeName( structNode );

            var variables = new List<IStructureVariable>();

            // Children with other names are skipped. A structure with no declarations gives a
            // Structure with an empty variable list.
            foreach( XmlNode node in structNode )
            {
                if( node.Name == XmlConstants.ElementVarDeclaration )
                {
                    var variableDeclaration = ParseVariableDeclaration( node );
                    variables.Add( variableDeclaration );
                }
            }

            return new Structure( uniqueId, name, variables );
        }

        /// <summary>
        /// Override this to change how each variable declaration inside a structure is parsed.
        /// </summary>
        protected virtual IStructureVariableParser CreateStructVariableParser()
        {
            return new StructureVariableParser();
        }

        private IStructureVariable ParseVariableDeclaration(XmlNode varDeclarationNode)
        {
            return CreateStructVariableParser().Parse( varDeclarationNode );
        }
    }
}
