/*
 * Turns a dummy-usage element into an EdsDummyUsage that holds seven flags, one for each known
 * Dummy child element. Each flag starts false and is passed to the base ReadNodeContent only when
 * its element appears, so an absent element leaves its flag false. The seven values are then
 * passed to the constructor by position.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen;
using System.Xml;
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CanOpen
{
    public class EdsDummyUsageParser : XmlParser, IEdsDummyUsageParser
    {
        public IEdsDummyUsage Parse(XmlNode edsDummyUsageNode)
        {
            // These defaults apply to every flag whose element is missing. The flags are locals so
            // that each one can be passed by ref.
            bool dummy0001 = false;
            bool dummy0002 = false;
            bool dummy0003 = false;
            bool dummy0004 = false;
            bool dummy0005 = false;
            bool dummy0006 = false;
            bool dummy0007 = false;

            // Names are matched with exact, case-sensitive string equality, and unknown children
            // are ignored. A repeated element is read again into the same flag, so the last one
            // counts.
            foreach (XmlNode childNode in edsDummyUsageNode)
            {
                if (childNode.Name == XmlConstants.ElementDummy0001)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementDummy0001, ref dummy0001);
                }
                else if (childNode.Name == XmlConstants.ElementDummy0002)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementDummy0002, ref dummy0002);
                }
                else if (childNode.Name == XmlConstants.ElementDummy0003)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementDummy0003, ref dummy0003);
                }
                else if (childNode.Name == XmlConstants.ElementDummy0004)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementDummy0004, ref dummy0004);
                }
                else if (childNode.Name == XmlConstants.ElementDummy0005)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementDummy0005, ref dummy0005);
                }
                else if (childNode.Name == XmlConstants.ElementDummy0006)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementDummy0006, ref dummy0006);
                }
                else if (childNode.Name == XmlConstants.ElementDummy0007)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementDummy0007, ref dummy0007);
                }
            }

            // Argument order is the only link between each flag and its constructor slot, so keep
            // the order 0001 through 0007 when editing.
            return new EdsDummyUsage(dummy0001, dummy0002, dummy0003, dummy0004, dummy0005, dummy0006, dummy0007);
        }
    }
}
