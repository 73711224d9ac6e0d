/*
 * Builds an IWizard data object, kept under device errors, from a wizard node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device
{
    public interface IWizardParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device.IWizard Parse(XmlNode wizardNode);
    }
}
