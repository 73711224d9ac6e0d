/*
 * Parses one enumeration entry. It reads the entry's unique id and name from the node, then walks
 * the children, keeping the last value child and collecting every label child in order. Parsing of
 * values and labels goes through helpers inherited from DataElementParser. The result is an
 * EnumerationEntry.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;
using DataType = CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes.DataType;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using ILabel = CommonNetLib.ConfigurationFile.Interfaces.Data.Common.ILabel;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    public class EnumerationEntryParser : DataElementParser, IEnumerationEntryParser
    {
        public IEnumerationEntry Parse( XmlNode enumEntryNode )
        {
            var uniqueId = ReadNodeUniqueId( enumEntryNode );
            var name = ReadNodeName( enumEntryNode );

            // The value stays null when the entry has no value child. The labels list is always
            // created, so an entry without labels gets an empty list.
            IValue value = null;
            var labels = new List<ILabel>();

            foreach( XmlNode node in enumEntryNode )
            {
                if( node.Name == XmlConstants.ElementValue )
                    value = ParseValue( node );
                else if( node.Name == XmlConstants.ElementLabel )
                {
                    var label = ParseLabel( node );
                    labels.Add( label );
                }
            }

            // The id and name come from the node itself and do not depend on its children.
            return new EnumerationEntry( uniqueId, name, value, labels );
        }
    }
}
