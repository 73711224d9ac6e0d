/*
 * Builds a DeviceErrorSolution from the element's unique id, an optional wizard child and any
 * number of enumeration-entry reference children. The wizard goes to WizardParser and each
 * reference to EnumerationEntryReferenceParser, both obtained through overridable factories. The
 * references are kept in document order.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Device
{
    public class DeviceErrorSolutionParser : XmlParser, IDeviceErrorSolutionParser
    {
        public IDeviceErrorSolution Parse(XmlNode deviceErrorSolutionNode)
        {
            var id = ReadNodeUniqueId(deviceErrorSolutionNode);
            // Only one wizard is kept: it stays null without a wizard child, and a later wizard
            // child replaces an earlier one.
            IWizard wizard = null;
            // Unlike the wizard, references accumulate, so several enumeration-entry children all
            // end up in this list.
            var elements = new List<IDataElementReference>();

            foreach (XmlNode childNode in deviceErrorSolutionNode)
            {
                if (childNode.Name == XmlConstants.ElementWizard)
                {
                    wizard = ParseWizard(childNode);
                }

                else if (childNode.Name == XmlConstants.ElementEnumEntryIdRef)
                {
                    var element = ParseEnumerationEntryReference(childNode);
                    elements.Add(element);
                }
            }

            return new DeviceErrorSolution(id, wizard, elements);
        }

        private IWizard ParseWizard(XmlNode wizardNode) { return CreateWizardParser().Parse(wizardNode); }

        private IDataElementReference ParseEnumerationEntryReference(XmlNode referenceNode) { return CreateEnumerationEntryReferenceParser().Parse(referenceNode); }

        protected virtual IWizardParser CreateWizardParser() { return new WizardParser(); }

        /// <summary>
        /// Typed as IDataElementReferenceParser, so a subclass can return any parser that produces
        /// a data-element reference.
        /// </summary>
        protected virtual IDataElementReferenceParser CreateEnumerationEntryReferenceParser() { return new EnumerationEntryReferenceParser(); }
    }
}
