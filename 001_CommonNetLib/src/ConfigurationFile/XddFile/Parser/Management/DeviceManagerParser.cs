/*
 * Turns a device management XML element into a DeviceManager by scanning its direct children once
 * and handing each recognised child to its own sub-parser. Each private Parse helper calls the
 * matching protected virtual Create method, which builds a fresh sub-parser on every call, so no
 * parser state is shared between children or between calls of Parse. A subclass can override any
 * Create method to use a different sub-parser without touching the dispatch loop. Sections absent
 * from the XML stay null and are handed to DeviceManager as null.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.User;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CTO;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.User;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management
{
    /// <summary>
    /// xml parser the device managament tag
    /// </summary>
    public class DeviceManagerParser : XmlParser, IDeviceManagerParser
    {
        /// <summary>
        /// parser the device managament xml node
        /// </summary>
        /// <param name="deviceManagerNode">xml node that has to be parsed</param>
        /// <returns>parsed object</returns>
        public IDeviceManager Parse(XmlNode deviceManagerNode)
        {
            // Every section starts as null, so a child element missing from the XML reaches the
            // DeviceManager constructor as null rather than as an empty object; code that reads
            // the result must expect null for any of these eleven sections.
            ICanOpenInformation canOpenInformation = null;
            IEtherCatSlaveInformation etherCatSlaveInformation = null;
            IDeviceDiagnosis deviceDiagnosis  = null;
            IDeviceErrors deviceErrors = null;
            ICommunicationErrors communicationErrors = null;
            IInputsOutputsList inputsOutputsList = null;
            // The single inputs/outputs section is held apart from the list above; both may appear
            // side by side, and each is parsed on its own.
            IInputsOutputs inputsOutputs = null;
            IDataRecorderList dataRecorderList = null;
            // Likewise, a data recorder placed directly under device management is held apart from
            // the recorders inside the data recorder list.
            IDataRecorder dataRecorder = null;
            IUserLevelList userLevelList = null;
            ICtoConfigurationList ctoConfigurationList = null;

            // Enumerating an XmlNode walks only its direct children, in document order;
            // grandchildren are reached only through the sub-parsers.
            foreach (XmlNode subNode in deviceManagerNode)
            {
                // Names are compared with ordinal, case-sensitive string equality, so an element
                // spelled with different casing falls through every branch and is ignored.
                // Children that match no constant, such as whitespace or comment nodes, are
                // skipped without error.
                if (subNode.Name == XmlConstants.ElementCanOpenInformation)
                {
                    // If the same element occurs twice, each occurrence is parsed, but the later
                    // result overwrites the earlier one, so the last occurrence in the document
                    // wins; this holds for every branch here.
                    canOpenInformation = ParseCanOpenInformation(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementEthercatSlaveInformation)
                {
                    etherCatSlaveInformation = ParseEthercatSlaveInformation(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementDeviceDiagnosis)
                {
                    deviceDiagnosis = ParseDeviceDiagnosis(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementDeviceErrors)
                {
                    deviceErrors = ParseDeviceErrors(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementCommunicationErrors)
                {
                    communicationErrors = ParseCommunicationErrors(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementInputsOutputsList)
                {
                    // The list and the single inputs/outputs element are separate branches, and
                    // neither result feeds into the other.
                    inputsOutputsList = ParseInputsOutputsList(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementInputsOutputs)
                {
                    inputsOutputs = ParseInputsOutputs(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementDataRecorderList)
                {
                    // The list parser builds its own DataRecorderParser through its own factory,
                    // so overriding CreateDataRecorderParser in this class does not change how
                    // recorders inside the list are parsed.
                    dataRecorderList = ParseDataRecorderList(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementDataRecorder)
                {
                    // This branch handles only a data recorder that is a direct child of the
                    // device management node, using this class's CreateDataRecorderParser.
                    dataRecorder = ParseDataRecorder(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementUserLevelList)
                {
                    userLevelList = ParseUserLevelList(subNode);
                }
                else if (subNode.Name == XmlConstants.ElementCtoConfigurationList)
                {
                    ctoConfigurationList = ParseCtoConfigurationList(subNode);
                }
            }

            // All eleven results are passed by position, so the argument order must match the
            // DeviceManager constructor; sections that were never matched arrive as null.
            return new DeviceManager(canOpenInformation, etherCatSlaveInformation, deviceDiagnosis, deviceErrors,
                communicationErrors, inputsOutputsList, inputsOutputs, dataRecorderList, dataRecorder, userLevelList, ctoConfigurationList);
        }

        /// <summary>
        /// Each private Parse helper creates a new sub-parser through the matching virtual factory
        /// and returns its result unchanged; nothing is caught, so an exception thrown by a
        /// sub-parser leaves Parse unfinished and propagates to the caller.
        /// </summary>
        private ICanOpenInformation ParseCanOpenInformation(XmlNode canOpenInformationNode)
        {
            return CreateCanOpenInformationParser().Parse(canOpenInformationNode);
        }

        private IEtherCatSlaveInformation ParseEthercatSlaveInformation(XmlNode etherCatSlaveInformationNode)
        {
            return CreateEtherCatSlaveInformationParser().Parse(etherCatSlaveInformationNode);
        }

        private IDeviceDiagnosis ParseDeviceDiagnosis(XmlNode deviceDiagnosisNode)
        {
            return CreateDeviceDiagnosisParser().Parse(deviceDiagnosisNode);
        }

        private IDeviceErrors ParseDeviceErrors(XmlNode deviceErrorsNode)
        {
            return CreateDeviceErrorsParser().Parse(deviceErrorsNode);
        }

        private ICommunicationErrors ParseCommunicationErrors(XmlNode communicationErrorsNode)
        {
            return CreateCommunicationErrorsParser().Parse(communicationErrorsNode);
        }

        private IInputsOutputsList ParseInputsOutputsList(XmlNode inputsOutputsListNode)
        {
            return CreateInputsOutputsListParser().Parse(inputsOutputsListNode);
        }

        private IInputsOutputs ParseInputsOutputs(XmlNode inputsOutputsNode)
        {
            return CreateInputsOutputsParser().Parse(inputsOutputsNode);
        }

        private IDataRecorderList ParseDataRecorderList(XmlNode dataRecorderListNode)
        {
            return CreateDataRecorderListParser().Parse(dataRecorderListNode);
        }

        private IDataRecorder ParseDataRecorder(XmlNode dataRecorderNode)
        {
            return CreateDataRecorderParser().Parse(dataRecorderNode);
        }

        private IUserLevelList ParseUserLevelList(XmlNode userLevelListNode)
        {
            return CreateUserLevelListParser().Parse(userLevelListNode);
        }

        /// <summary>
        /// The node received here is the CTO configuration list element matched in Parse, and it is
        /// passed unchanged to the CTO configuration list parser.
        /// </summary>
        private ICtoConfigurationList ParseCtoConfigurationList(XmlNode userLevelListNode)
        {
            return CreateCtoConfigurationListParser().Parse(userLevelListNode);
        }

        /// <summary>
        /// method that create parser for CanOpen information
        /// </summary>
        /// <returns>CanOpen information parser</returns>
        protected virtual ICanOpenInformationParser CreateCanOpenInformationParser()
        {
            // Returning a new instance on every call gives each child element its own parser. An
            // override may return any other implementation, as long as it accepts the node that
            // Parse hands over.
            return new CanOpenInformationParser();
        }

        /// <summary>
        /// method that create parser for EtherCAT information
        /// </summary>
        /// <returns>EtherCAT information parser</returns>
        protected virtual IEtherCatSlaveInformationParser CreateEtherCatSlaveInformationParser()
        {
            return new EtherCatSlaveInformationParser();
        }

        /// <summary>
        /// method that create parser for device diagnosis
        /// </summary>
        /// <returns>device diagnosis parser</returns>
        protected virtual IDeviceDiagnosisParser CreateDeviceDiagnosisParser()
        {
            return new DeviceDiagnosisParser();
        }

        /// <summary>
        /// method that create parser for device errors
        /// </summary>
        /// <returns>device errors parser</returns>
        protected virtual IDeviceErrorsParser CreateDeviceErrorsParser()
        {
            return new DeviceErrorsParser();
        }

        /// <summary>
        /// method that create parser for communication errors
        /// </summary>
        /// <returns>communication errors parser</returns>
        protected virtual ICommunicationErrorsParser CreateCommunicationErrorsParser()
        {
            return new CommunicationErrorsParser();
        }

        /// <summary>
        /// method that create parser for inputs/outputs list
        /// </summary>
        /// <returns>inputs/outputs list parser</returns>
        protected virtual IInputsOutputsListParser CreateInputsOutputsListParser()
        {
            return new InputsOutputsListParser();
        }

        /// <summary>
        /// method that create parser for inputs/outputs
        /// </summary>
        /// <returns>inputs/outputs parser</returns>
        protected virtual IInputsOutputsParser CreateInputsOutputsParser()
        {
            return new InputsOutputsParser();
        }
        
        /// <summary>
        /// method that create the data recorder list parser
        /// </summary>
        /// <returns>the data recorder list parser object</returns>
        protected virtual IDataRecorderListParser CreateDataRecorderListParser()
        {
            // Overriding this factory replaces the whole list parser, and that parser in turn
            // decides how the recorders nested in the list are parsed.
            return new DataRecorderListParser();
        }

        /// <summary>
        /// method that create the data recorder parser
        /// </summary>
        /// <returns>the data recorder parser object</returns>
        protected virtual IDataRecorderParser CreateDataRecorderParser()
        {
            return new DataRecorderParser();
        }

        /// <summary>
        /// method that create the user level list parser
        /// </summary>
        /// <returns>the user level list parser object</returns>
        protected virtual IUserLevelListParser CreateUserLevelListParser()
        {
            return new UserLevelListParser();
        }

        /// <summary>
        /// method that create the cto configuration list parser
        /// </summary>
        /// <returns>the cto configuration list parser object</returns>
        protected virtual ICtoConfigurationListParser CreateCtoConfigurationListParser()
        {
            return new CtoConfigurationListParser();
        }
    }
}
