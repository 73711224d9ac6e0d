/*
 * Converts a data-type element into a DataType. The element has a type-name child and an optional
 * size child. Type names are mapped to the parameter dictionary's DataType enum, and the size
 * content and unit attribute become a Size. The constructor is chosen by whether a size was found.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using ParameterType = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.DataTypes;
using DataType = CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes.DataType;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes
{
    public class DataTypeParser : XmlParser, IDataTypeParser
    {
        public IDataType Parse( System.Xml.XmlNode dataTypeNode )
        {
            // Unknown remains the type when no type child exists. A size is attached only when a
            // size child was present.
            var type = ParameterType.Unknown;
            Size dataSize = null;

            // var gives object here because the node list is not generic, so each access is cast
            // to XmlNode. For repeated children, the last one wins.
            foreach( var node in dataTypeNode )
            {
                if( ((System.Xml.XmlNode)node).Name == XmlConstants.ElementType )
                    type = ParseTypeNode( (System.Xml.XmlNode)node );
                else if( ((System.Xml.XmlNode)node).Name == XmlConstants.ElementSize )
                    dataSize = ParseDataTypeSizeNode( (System.Xml.XmlNode)node );
            }

            // Example: a node with type "UNSIGNED16" and no size child gives new DataType(UInt16),
            // which uses the one-argument constructor.
            IDataType dataType = dataSize != null ? new DataType( type, dataSize ) : new DataType( type );

            return dataType;
        }

        private ParameterType ParseTypeNode(System.Xml.XmlNode typeNode)
        {
            var typeName = ReadNodeContent(typeNode, XmlConstants.ElementType);
            return ConvertToDataType(typeName);
        }

        /// <summary>
        /// The unit attribute and the numeric content are read separately and then combined.
        /// Example: content "16" with unit "bit" gives Size(Bit, 16).
        /// </summary>
        private Size ParseDataTypeSizeNode( System.Xml.XmlNode sizeNode )
        {
            var unitAttribute = ReadNodeAttributeValue( sizeNode, XmlConstants.AttributeUnit );
            var sizeValue = ReadNodeContent( sizeNode, XmlConstants.ElementSize );

            var unit = ConvertToSizeUnit( unitAttribute );
            // Convert.ToUInt64 throws FormatException for non-numeric text and OverflowException
            // for negative or too-large values, and it returns 0 for a null string. Any such
            // exception propagates out of Parse.
            var size = Convert.ToUInt64( sizeValue );

            return new Size( unit, size );
        }

        /// <summary>
        /// The match is exact and case-sensitive. "unsigned8", or any name not listed, throws
        /// NotImplementedException, and the message includes the unrecognised name.
        /// </summary>
        private ParameterType ConvertToDataType( string type )
        {
            ParameterType ret;

            switch ( type )
            {
                case "UNSIGNED8":
                    ret = ParameterType.UInt8;
                    break;

                case "UNSIGNED16":
                    ret = ParameterType.UInt16;
                    break;

                case "UNSIGNED32":
                    ret = ParameterType.UInt32;
                    break;

                case "UNSIGNED64":
                    ret = ParameterType.UInt64;
                    break;

                case "INTEGER8":
                    ret = ParameterType.Int8;
                    break;

                case "INTEGER16":
                    ret = ParameterType.Int16;
                    break;

                case "INTEGER32":
                    ret = ParameterType.Int32;
                    break;

                case "INTEGER64":
                    ret = ParameterType.Int64;
                    break;
                case "BOOLEAN":
                    ret = ParameterType.Boolean;
                    break;
                case "VISIBLE_STRING":
                    ret = ParameterType.String;
                    break;
                case "OCTET_STRING":
                    // OCTET_STRING is mapped to Domain, not to String.
                    ret = ParameterType.Domain;
                    break;
                default:
                    throw new NotImplementedException( "Unknown data type: " + type );
            }

            return ret;
        }

        /// <summary>
        /// Unlike type names, unrecognised units do not throw. Anything other than exactly "bit" or
        /// "byte", including null or "Byte", gives SizeUnit.Unknown.
        /// </summary>
        private static SizeUnit ConvertToSizeUnit( string unitAttribute )
        {
            SizeUnit unit;

            switch ( unitAttribute )
            {
                case "bit":
                    unit = SizeUnit.Bit;
                    break;

                case "byte":
                    unit = SizeUnit.Byte;
                    break;

                default:
                    unit = SizeUnit.Unknown;
                    break;
            }

            return unit;
        }
    }
}
