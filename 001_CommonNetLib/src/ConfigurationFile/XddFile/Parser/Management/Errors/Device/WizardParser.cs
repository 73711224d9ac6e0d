/*
 * Maps a wizard element's type attribute to a WizardType value and wraps it in a Wizard; no child
 * nodes are read.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Device
{
    public class WizardParser : XmlParser, IWizardParser
    {
        public IWizard Parse(XmlNode wizardNode)
        {
            var value = ReadNodeAttributeValue(wizardNode, XmlConstants.AttributeType);

            return new Wizard(ConvertStringToWizardType(value));
        }

        private WizardType ConvertStringToWizardType(string value)
        {
            WizardType wizardType;

            // Matching is exact and case-sensitive. "diagnostic" gives Diagnostic and "tuning"
            // gives Tuning, while anything else, for example "Tuning" or an empty string, falls to
            // Undefined without an exception.
            switch (value)
            {
                case "diagnostic":
                    wizardType = WizardType.Diagnostic;
                    break;
                case "tuning":
                    wizardType = WizardType.Tuning;
                    break;
                default:
                    wizardType = WizardType.Undefined;
                    break;
            }

            return wizardType;
        }
    }
}
