/*
 * Builds an IDeviceDiagnosisHistory data object from a diagnosis-history XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Diagnosis
{
    public interface IDeviceDiagnosisHistoryParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis.IDeviceDiagnosisHistory Parse(XmlNode deviceDiagnosisHistoryNode);
    }
}
