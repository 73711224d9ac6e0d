/*
 * Builds the IDeviceDiagnosis data object from a device-diagnosis XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Diagnosis
{
    public interface IDeviceDiagnosisParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis.IDeviceDiagnosis Parse(XmlNode deviceDiagnosisNode);
    }
}
