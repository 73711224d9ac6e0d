/*
 * Gathers a device diagnosis element's history children and error-solution children into two lists
 * and wraps them in a DeviceDiagnosis. Histories go to DeviceDiagnosisHistoryParser and solutions
 * to DeviceErrorSolutionParser, each through an overridable factory that builds a fresh parser per
 * child. No id or attribute is read from the diagnosis element itself.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Device;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Diagnosis
{
    public class DeviceDiagnosisParser : IDeviceDiagnosisParser
    {
        public IDeviceDiagnosis Parse(XmlNode deviceDiagnosisNode)
        {
            var diagnosisHistories = new List<IDeviceDiagnosisHistory>();
            var diagnosisSolutions = new List<IDeviceErrorSolution>();

            // Only direct children are examined, in document order. Anything not named as a
            // history or an error solution is ignored, so both lists may come back empty but never
            // null.
            foreach (XmlNode childNode in deviceDiagnosisNode)
            {
                if (childNode.Name == XmlConstants.ElementDeviceDiagnosisHistory)
                {
                    var history = ParseDeviceDiagnosisHistory(childNode);
                    diagnosisHistories.Add(history);
                }

                else if (childNode.Name == XmlConstants.ElementDeviceErrorSolution)
                {
                    var solution = ParseDeviceErrorSolution(childNode);
                    diagnosisSolutions.Add(solution);
                }
            }

            return new DeviceDiagnosis(diagnosisHistories, diagnosisSolutions);
        }

        private IDeviceDiagnosisHistory ParseDeviceDiagnosisHistory(XmlNode deviceDiagnosisHistoryNode) { return CreateDeviceDiagnosisHistoryParser().Parse(deviceDiagnosisHistoryNode); }

        private IDeviceErrorSolution ParseDeviceErrorSolution(XmlNode deviceErrorSolutionNode) { return CreateDeviceErrorSolutionParser().Parse(deviceErrorSolutionNode); }

        /// <summary>
        /// Overriding either factory lets a subclass replace the nested parser without changing the
        /// dispatch loop.
        /// </summary>
        protected virtual IDeviceDiagnosisHistoryParser CreateDeviceDiagnosisHistoryParser() { return new DeviceDiagnosisHistoryParser(); }

        protected virtual IDeviceErrorSolutionParser CreateDeviceErrorSolutionParser() { return new DeviceErrorSolutionParser(); }
    }
}
