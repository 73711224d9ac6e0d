/*
 * Reads only the unique-id-reference attribute of a user-level reference element and wraps it in a
 * UserLevelReference. The result is returned as an IDataElementReference, which matches the
 * generic reference-parser interface the class implements.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using System.Xml;
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.User
{
    public class UserLevelReferenceParser : XmlParser, IDataElementReferenceParser
    {
        public IDataElementReference Parse(XmlNode userLevelReferenceNode)
        {
                        // Children and any other attributes of the node are not read.
                        string uniqueId = ReadNodeAttributeValue(userLevelReferenceNode, XmlConstants.AttributeUniqueIdReference);

                        return new UserLevelReference(uniqueId);
        }
    }
}
