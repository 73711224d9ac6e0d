using System.Xml.Linq;

namespace InstallerBL.Application.Metadata.Packages
{
    /// <summary>
    /// A bundle condition (WixBalCondition): the message is shown when the condition is false.
    /// </summary>
    public class BalCondition
    {
        public BalCondition(XElement element)
        {
            Condition = (string)element.Attribute("Condition");
            Message = (string)element.Attribute("Message");
        }

        public string Condition { get; }

        public string Message { get; }
    }
}
