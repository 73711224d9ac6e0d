/*
 * Builds an ILabel from either a label node or a description node, so both results share one type.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common
{
    public interface ILabelParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Common.ILabel ParseLabel(XmlNode labelNode);
        CommonNetLib.ConfigurationFile.Interfaces.Data.Common.ILabel ParseDescription(XmlNode descriptionNode);
    }
}
