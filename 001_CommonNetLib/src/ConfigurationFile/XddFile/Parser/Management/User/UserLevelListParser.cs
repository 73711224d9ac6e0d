/*
 * Turns a user-level list element into a UserLevelList. Each user-level child is passed to a
 * parser from the virtual CreateUserLevelParser, and the results are collected in document order.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.User;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.User
{
    public class UserLevelListParser : XmlParser, IUserLevelListParser
    {
        public IUserLevelList Parse(XmlNode userLevelListNode)
        {
            // The list stays empty, not null, when the element has no user-level children.
            // Children with other names are skipped.
            var userLevels = new List<IUserLevel>();

            foreach (XmlNode childNode in userLevelListNode)
            {
                if (childNode.Name == XmlConstants.ElementUserLevel)
                {
                    var userLevel = ParseUserLevel(childNode);
                    userLevels.Add(userLevel);
                }
            }

            return new UserLevelList(userLevels);
        }

        private IUserLevel ParseUserLevel(XmlNode userLevelNode)
        {
            // A new UserLevelParser is created for each child. Override the factory to substitute
            // a different one.
            var userLevelParser = CreateUserLevelParser();
            return userLevelParser.Parse(userLevelNode);
        }

        protected virtual IUserLevelParser CreateUserLevelParser()
        {
            return new UserLevelParser();
        }
    }
}
