/*
 * Collects the user-level id references under a user-levels element into a UserLevels object.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;


namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class UserLevelsParser : DataElementParser, IUserLevelsParser
    {
        public IUserLevels Parse(XmlNode userLevelsNode)
        {
            var userLevels = new List<IDataElementReference>();

            // Only children whose name equals the user-level reference element are taken.
            // AllowedValuesParser, in contrast, treats any element child of its user-levels node
            // as a reference. Order is preserved, and a node with no matching children gives an
            // empty list.
            foreach( XmlNode node in userLevelsNode )
            {
                if( node.Name == XmlConstants.ElementUserLevelIdRef )
                {
                    var userLevelRef = ParseUserLevelReference( node );
                    userLevels.Add( userLevelRef );
                }
            }

            return new UserLevels( userLevels );
        }
    }
}
