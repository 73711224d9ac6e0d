/*
 * Fills one localization entry from a String XML node, taking its Id attribute and its full inner
 * text as the value.
 */
using System.Xml;

namespace InstallerBL.Application.Metadata.Localization
{
  public class WixString
  {
    public string Id { get; set; }
    public string Value { get;set;}

    public void Load(XmlNode stringNode)
    {

      if (stringNode?.Attributes != null)
      {
        var id = stringNode.Attributes["Id"];
        this.Id = id.InnerText;
        Value = stringNode.InnerText;
      }
    }
  }
}
