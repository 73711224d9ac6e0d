/*
 * Parses one structure-variable declaration. It reads its id and name, then takes the data type
 * from either an inline data-type child or a data-type reference child, and collects its labels.
 * Two StructureVariable constructors exist, and the one called depends on which form of the type
 * was found.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;
using DataType = CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes.DataType;
using ILabel = CommonNetLib.ConfigurationFile.Interfaces.Data.Common.ILabel;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    public class StructureVariableParser : DataElementParser, IStructureVariableParser
    {
        public IStructureVariable Parse(XmlNode varDeclarationNode)
        {
            var uniqueId = ReadNodeUniqueId( varDeclarationNode );
            var name = ReadNodeName( varDeclarationNode );

            // For repeated children of either type kind, the last one wins. Labels accumulate in
            // document order.
            IDataType dataType = null;
            IDataElementReference dataTypeRef = null;
            var labels = new List<ILabel>();

            foreach ( XmlNode node in varDeclarationNode )
            {
                if ( node.Name == XmlConstants.ElementDataType )
                    dataType = ParseDataType( node );
                else if ( node.Name == XmlConstants.ElementDataTypeReference )
                    dataTypeRef = ParseDataTypeReference( node );
                else if( node.Name == XmlConstants.ElementLabel )
                {
                    var label = ParseLabel( node );
                    labels.Add( label );
                }
            }
            // The inline type takes precedence. If both an inline type and a reference are
            // present, the reference is dropped. If neither is present, the reference constructor
            // is called with null.
            if( dataType != null )
                return new StructureVariable( uniqueId, name, dataType, labels );
            else
                return new StructureVariable( uniqueId, name, dataTypeRef, labels );
        }
    }
}
