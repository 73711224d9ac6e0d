/*
 * Splits a device-errors element into three lists (history, solution and bitfield entries)
 * according to the name of each direct child. Each matching child goes to a parser made by its own
 * virtual factory method, and the result is appended to the matching list. Each list therefore
 * keeps document order, and children of the three kinds may be interleaved freely. Other children
 * are skipped, and the three lists are passed to DeviceErrors in that fixed order.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors
{
    public class DeviceErrorsParser : IDeviceErrorsParser
    {
        public IDeviceErrors Parse(XmlNode deviceErrorsNode)
        {
            // All three lists start empty and stay empty, never null, when the element has no
            // child of that kind.
            var deviceErrorHistory = new List<IDeviceErrorHistory>();
            var deviceErrorSolution = new List<IDeviceErrorSolution>();
            var deviceErrorBitfield = new List<IDeviceErrorBitfield>();

            foreach (XmlNode childNode in deviceErrorsNode)
            {
                // Because of the else-if chain, a child lands in at most one list. The list is
                // chosen by exact, case-sensitive name equality.
                if (childNode.Name == XmlConstants.ElementDeviceErrorHistory)
                {
                    var historyErrors = ParseDeviceErrorHistory(childNode);
                    deviceErrorHistory.Add(historyErrors);
                }
                else if (childNode.Name == XmlConstants.ElementDeviceErrorSolution)
                {
                    var solutionErrors = ParseDeviceErrorSolution(childNode);
                    deviceErrorSolution.Add(solutionErrors);
                }
                else if (childNode.Name == XmlConstants.ElementDeviceErrorBitfield)
                {
                    var bitfieldErrors = ParseDeviceErrorBitfield(childNode);
                    deviceErrorBitfield.Add(bitfieldErrors);
                }
            }

            return new DeviceErrors(deviceErrorHistory, deviceErrorSolution, deviceErrorBitfield);
        }

        /// <summary>
        /// Each of the three helpers builds a new parser on every call, and nothing is cached
        /// between children.
        /// </summary>
        private IDeviceErrorHistory ParseDeviceErrorHistory(XmlNode deviceErrorHistoryNode)
        {
            var deviceErrorHistoryParser = CreateDeviceErrorHistoryParser();
            return deviceErrorHistoryParser.Parse(deviceErrorHistoryNode);
        }

        private IDeviceErrorSolution ParseDeviceErrorSolution(XmlNode deviceErrorSolutionNode)
        {
            var deviceErrorSolutionParser = CreateDeviceErrorSolutionParser();
            return deviceErrorSolutionParser.Parse(deviceErrorSolutionNode);
        }

        private IDeviceErrorBitfield ParseDeviceErrorBitfield(XmlNode deviceErrorBitfieldNode)
        {
            var deviceErrorBitfieldParser = CreateDeviceErrorBitfieldParser();
            return deviceErrorBitfieldParser.Parse(deviceErrorBitfieldNode);
        }

        /// <summary>
        /// Overriding one of these factories replaces the parser for that kind only. The factory is
        /// called once per child, so the override sees every element of that kind.
        /// </summary>
        protected virtual IDeviceErrorHistoryParser CreateDeviceErrorHistoryParser()
        {
            return new Device.DeviceErrorHistoryParser();
        }

        protected virtual IDeviceErrorSolutionParser CreateDeviceErrorSolutionParser()
        {
            return new Device.DeviceErrorSolutionParser();
        }

        protected virtual IDeviceErrorBitfieldParser CreateDeviceErrorBitfieldParser()
        {
            return new Device.DeviceErrorBitfieldParser();
        }
    }
}
