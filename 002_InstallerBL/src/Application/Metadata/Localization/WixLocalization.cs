/*
 * Reads a WiX localization XML file into a culture, a numeric language and a list of id/value
 * strings, then looks up string text by id. Load parses the root attributes and builds Strings
 * from every String element, and it must run before FindString.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Localization
{
  public class WixLocalization
  {
    public string Culture { get; set; }
    public int Language { get; set; }

    public List<WixString> Strings { get; set; }


    public bool Load(string wxlFile)
    {
      var isLoaded = false;

      try
      {
        var xmlDoc = new XmlDocument();
        var nsmgr = new XmlNamespaceManager(new NameTable());
        // String elements sit in this namespace, so the XPath query needs the "loc" prefix bound
        // to it.
        nsmgr.AddNamespace("loc", "http://schemas.microsoft.com/wix/2006/localization");
        xmlDoc.Load(wxlFile);
        var root = xmlDoc.DocumentElement;

        if (root != null)
        {
          ParseAttributes(root);

          // A new list per call, so reloading replaces rather than appends.
          Strings = new List<WixString>();

          var xmlNodes = root.SelectNodes("//loc:String", nsmgr);
          if (xmlNodes != null)
            foreach (XmlNode node in xmlNodes)
            {
              var wixString = new WixString();
              wixString.Load(node);
              Strings.Add(wixString);
            }
          
          isLoaded = true;
        }
      }
      catch (Exception e)
      {
        WixLogger.Exception("WixLocalization",e);
      }
      return isLoaded;
    }

    private void ParseAttributes(XmlElement rootNode)
    {
      var cultureAttr = rootNode.Attributes["Culture"];
      var langAttr = rootNode.Attributes["Language"];

      if(cultureAttr != null)
      {
        this.Culture = cultureAttr.InnerText;
      }

      if (langAttr != null)
      {
        int result;
        // A missing or non-numeric Language keeps the earlier value.
        if(Int32.TryParse(langAttr.InnerText,out result))
        {
          this.Language = result;
        }
      }
    }

    public string FindString(string messageId)
    {
      var message = string.Empty;
      foreach (var wixString in Strings)
      {
        // Accepts the id bare or with a "loc." prefix: "loc.Title" matches Id "Title"; the first
        // match wins, and no match returns an empty string.
        if (wixString.Id == messageId || messageId == ("loc." + wixString.Id))
        {
          message = wixString.Value;
          break;
        }
      }

      return message;
    }
  }
}
