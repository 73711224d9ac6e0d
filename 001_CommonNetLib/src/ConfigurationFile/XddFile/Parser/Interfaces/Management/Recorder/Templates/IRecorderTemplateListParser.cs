/*
 * Declares the contract that converts one XML recorder template list node into an
 * IRecorderTemplateList object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Templates
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Templates;
    using System.Xml;

    public interface IRecorderTemplateListParser
    {
        IRecorderTemplateList Parse(XmlNode recorderTemplateListNode);

    }
}
