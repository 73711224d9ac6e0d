/*
 * Parses a support-case element into a SupportCase holding the conditions found among its direct
 * children, in document order, each parsed by the inherited ParseCondition. Other children are
 * ignored, and a case without conditions gets an empty list.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class SupportCaseParser : DataElementParser, ISupportCaseParser
    {
        public ISupportCase Parse(XmlNode supportCaseNode)
        {
            var conditions = new List<ICondition>();

            foreach (XmlNode node in supportCaseNode)
            {
                if (node.Name == XmlConstants.ElementCondition)
                {
                    ICondition condition = ParseCondition(node);
                    conditions.Add(condition);
                }
            }

            return new SupportCase(conditions);
        }
    }
}
