/*
 * Parses a conditional-support element into a ConditionalSupport. It reads the node's unique id,
 * collects every support-case child in document order, and keeps one communication-error
 * reference. Support cases and the reference are parsed by objects from overridable factory
 * methods, with a new parser built for each child.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Communication;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ConditionalSupportParser : XmlParser, IConditionalSupportParser
    {
        public IConditionalSupport Parse( XmlNode conditionalSupportNode )
        {
            // The id is read before the children are walked, and it does not depend on any of
            // them.
            var id = ReadNodeUniqueId( conditionalSupportNode );

            // The case list is created even when there are no cases, so ConditionalSupport
            // receives an empty list and never null. If several communication-error references
            // appear, only the last one is kept.
            var cases = new List<ISupportCase>();
            IDataElementReference communicationError = null;

            foreach( XmlNode node in conditionalSupportNode )
            {
                if (node.Name == XmlConstants.ElementSupportCase)
                {
                    var suppCase = ParseSupportCase( node );
                    cases.Add( suppCase );
                }
                else if( node.Name == XmlConstants.ElementCommunicationErrorIdRef )
                    communicationError = ParseCommunicationErrorReference( node );
            }

            return new ConditionalSupport( id, cases, communicationError );
        }

        private ISupportCase ParseSupportCase(XmlNode supportCaseNode)
        {
            return CreateSupportCaseParser().Parse( supportCaseNode );
        }

        private IDataElementReference ParseCommunicationErrorReference(XmlNode communicationErrorReferenceNode)
        {
            return CreateCommunicationErrorReferenceParser().Parse( communicationErrorReferenceNode );
        }

        /// <summary>
        /// Virtual, so a subclass or test can supply another support-case parser. ParseSupportCase
        /// calls it once per case node.
        /// </summary>
        protected virtual ISupportCaseParser CreateSupportCaseParser()
        {
            return new SupportCaseParser();
        }

        /// <summary>
        /// The default returns a CommunicationErrorReferenceParser, so a derived class can change
        /// how the error reference is read.
        /// </summary>
        protected virtual IDataElementReferenceParser CreateCommunicationErrorReferenceParser()
        {
            return new CommunicationErrorReferenceParser();
        }
    }
}
