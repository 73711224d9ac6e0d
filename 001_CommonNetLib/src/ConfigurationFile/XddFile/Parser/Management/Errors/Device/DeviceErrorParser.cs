/*
 * Describes one bit of a device error bitfield. The bit position comes from an attribute, and
 * label and wizard children are collected into lists that go, with the position, to DeviceError.
 * Labels and wizards are parsed by LabelParser and WizardParser, each made through a virtual
 * factory per child.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Device
{
    public class DeviceErrorParser : XmlParser, IDeviceErrorParser
    {
        public IDeviceError Parse(XmlNode deviceErrorNode)
        {
            // A local passed by ref must be assigned first, so zero is the starting value the
            // attribute read receives.
            uint bitPosition = 0;
            ReadNodeAttributeValue(deviceErrorNode, XmlConstants.AttributeBit, ref bitPosition);

            var labels = new List<ILabel>();
            var wizards = new List<IWizard>();

            foreach (XmlNode childNode in deviceErrorNode)
            {
                if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                }

                else if (childNode.Name == XmlConstants.ElementWizard)
                {
                    var wizard = ParseWizard(childNode);
                    wizards.Add(wizard);
                }
            }

            return new DeviceError(bitPosition, labels, wizards);
        }

        /// <summary>
        /// Labels are parsed through a local LabelParser factory rather than inherited helpers, and
        /// each call builds a new label parser.
        /// </summary>
        private ILabel ParseLabel(XmlNode labelNode) { return CreateLabelParser().ParseLabel(labelNode); }

        private IWizard ParseWizard(XmlNode wizardNode) { return CreateWizardParser().Parse(wizardNode); }

        protected virtual ILabelParser CreateLabelParser() { return new LabelParser(); }

        protected virtual IWizardParser CreateWizardParser() { return new WizardParser(); }
    }
}
