/*
 * Builds a UserLevel from a user-level element: its unique id, a role mapped from text, any number
 * of labels parsed by the inherited ParseLabel, and a password string. Children are matched by
 * exact name. Role and password are overwritten if repeated, and labels accumulate in document
 * order.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.User;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.User
{
    public class UserLevelParser : DataElementParser, IUserLevelParser
    {
        public IUserLevel Parse(XmlNode userLevelNode)
        {
            string uniqueId = ReadNodeUniqueId(userLevelNode);

            // Without a role element the role stays Undefined, and without a password element the
            // password stays empty.
            UserLevelRole role = UserLevelRole.Undefined;
            List<ILabel> labels = new List<ILabel>();

            string password = string.Empty;

            foreach (XmlNode childNode in userLevelNode)
            {
                if (childNode.Name == XmlConstants.ElementRole)
                {
                    // The raw text is mapped rather than stored, so text that matches no case
                    // reaches UserLevel only as Undefined.
                    string roleString = ReadNodeContent(childNode, XmlConstants.ElementRole);
                    role = ConvertStringToUserLevelRole(roleString);
                }
                else if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                }
                else if (childNode.Name == XmlConstants.ElementPassword)
                {
                    password = ReadNodeContent(childNode, XmlConstants.ElementPassword);
                }
            }

            return new UserLevel(uniqueId, role, labels, password);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. For example, "engineer" maps to Engineer, but
        /// "Engineer" or " engineer" fall through to Undefined, as does a null string.
        /// </summary>
        private UserLevelRole ConvertStringToUserLevelRole(string value)
        {
            switch (value)
            {
                case "developer":
                    return UserLevelRole.Developer;
                case "engineer":
                    return UserLevelRole.Engineer;
                case "operator":
                    return UserLevelRole.Operator;
                case "observer":
                    return UserLevelRole.Observer;
                default:
                    return UserLevelRole.Undefined;
            }
        }
    }
}
