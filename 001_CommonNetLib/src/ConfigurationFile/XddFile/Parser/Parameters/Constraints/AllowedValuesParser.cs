/*
 * Builds an allowed-values constraint from its XML node. It reads the node's id and
 * structure-variable attributes first, then makes one pass over the child nodes, handing each
 * recognised child to a helper inherited from DataElementParser. Results go into local slots and
 * lists, and all of them are passed to a single AllowedValues constructor at the end. Children
 * with any other name are ignored.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class AllowedValuesParser : DataElementParser, IAllowedValuesParser
    {
        /// <summary>
        /// Reads the attributes first, so the id and structure reference are fixed before any child
        /// is looked at. The children are then handled in document order.
        /// </summary>
        public IAllowedValues Parse(XmlNode allowedValuesNode)
        {
            string uniqueId;
            IDataElementReference structureVariableReference;
            ParseAttributes( allowedValuesNode, out uniqueId, out structureVariableReference );

            // The single-valued slots start as null and remain null when no matching child exists.
            // When a kind appears more than once, the last child of that kind wins.
            IValueRange valueRange = null;
            // The four lists are always created, so the result gets empty lists rather than null
            // when no such children occur. Entries keep their document order.
            var parameterValues = new List<IParameterValue>();
            var enumEntryReferences = new List<IDataElementReference>();
            var valueConfigurationSetReferences = new List<IDataElementReference>();
            var userLevelReferences = new List<IDataElementReference>();
            IConditionalSupport conditionalSupport = null;
            IDataElementReference conditionalSupportReference = null;

            foreach( XmlNode node in allowedValuesNode )
            {
                if( node.Name == XmlConstants.ElementRange )
                    valueRange = ParseValueRange( node );
                else if( node.Name == XmlConstants.ElementValueEntry )
                {
                    var parameterValue = ParseParameterValue( node );
                    parameterValues.Add( parameterValue );
                }
                else if( node.Name == XmlConstants.ElementEnumEntryIdRef )
                {
                    var enumEntryReference = ParseEnumerationEntryReference( node );
                    enumEntryReferences.Add( enumEntryReference );
                }
                else if( node.Name == XmlConstants.ElementValueConfigurationSetIdRef )
                {
                    var setRef = ParseValueConfigurationSetReference( node );
                    valueConfigurationSetReferences.Add( setRef );
                }
                else if( node.Name == XmlConstants.ElementUserLevels )
                {
                    // Comments and text inside the user-levels node are skipped. Every element
                    // child is taken as a user-level
                    // reference, whatever its name.
                    foreach( XmlElement userLevelRefNode in node.SelectNodes( "*" ) )
                    {
                        var userLevelRef = ParseUserLevelReference( userLevelRefNode );
                        userLevelReferences.Add( userLevelRef );
                    }
                }
                else if (node.Name == XmlConstants.ElementConditionalSupport)
                    conditionalSupport = ParseConditionalSupport(node);
                else if( node.Name == XmlConstants.ElementConditionalSupportIdRef )
                    conditionalSupportReference = ParseConditionalSupportReference( node );
            }

            // The arguments are passed positionally in this order, so any change to the
            // AllowedValues constructor signature must keep this call in step.
            return new AllowedValues( uniqueId, structureVariableReference, valueRange, parameterValues, enumEntryReferences, valueConfigurationSetReferences, userLevelReferences, conditionalSupport, conditionalSupportReference );
        }

        /// <summary>
        /// Defaults are an empty id and a null reference. A null node, or one without attributes,
        /// returns these defaults. Attributes with other names are skipped.
        /// </summary>
        private void ParseAttributes( XmlNode allowedValuesNode , out string uniqueId, out IDataElementReference structureVariableReference )
        {
            uniqueId = string.Empty;
            structureVariableReference = null;

            if( allowedValuesNode?.Attributes != null )
            {
                foreach( XmlAttribute attribute in allowedValuesNode.Attributes )
                {
                    if( attribute.Name == XmlConstants.AttributeUniqueId )
                        uniqueId = ReadNodeUniqueId( allowedValuesNode );
                    else if( attribute.Name == XmlConstants.AttributeVarDeclarationReference )
                    {
                        var referenceValue = ReadNodeAttributeValue( allowedValuesNode, XmlConstants.AttributeVarDeclarationReference );
                        // Wraps the raw attribute text as a StructureVariableReference. Whether
                        // that text points at a real declaration is not checked here.
                        structureVariableReference = new StructureVariableReference( referenceValue );
                    }
                }
            }
        }
    }
}
