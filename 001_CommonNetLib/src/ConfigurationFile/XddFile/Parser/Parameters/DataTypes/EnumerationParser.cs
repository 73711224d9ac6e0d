/*
 * Parses an enumeration element into an Enumeration, made of its id, its name, an optional inline
 * data type and its entries in document order. Each entry is passed to a parser from the
 * overridable CreateEnumerationEntryParser, which by default is EnumerationEntryParser.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;
using DataType = CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes.DataType;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    public class EnumerationParser : DataElementParser, IEnumerationParser
    {
        public IEnumeration Parse(XmlNode enumNode)
        {
            var uniqueId = ReadNodeUniqueId( enumNode );
            var name = ReadNodeName( enumNode );

            IDataType dataType = null;
            var entries = new List<IEnumerationEntry>();

            // The data type is parsed by an inherited helper. If it is missing it stays null, and
            // if it repeats the last one wins. Entry children each add one item to the list.
            foreach ( XmlNode node in enumNode )
            {
                if ( node.Name == XmlConstants.ElementDataType )
                    dataType = ParseDataType( node );
                else if ( node.Name == XmlConstants.ElementEnumEntry )
                {
                    var enumEntry = ParseEnumerationEntry( node );
                    entries.Add( enumEntry );
                }
            }

            return new Enumeration( uniqueId, name, dataType, entries );
        }

        /// <summary>
        /// Virtual, so a derived parser or test can replace how entries are read. A new instance is
        /// created for every entry node.
        /// </summary>
        protected virtual IEnumerationEntryParser CreateEnumerationEntryParser()
        {
            return new EnumerationEntryParser();
        }

        private IEnumerationEntry ParseEnumerationEntry( XmlNode enumEntryNode )
        {
            return CreateEnumerationEntryParser().Parse( enumEntryNode );
        }
    }
}
