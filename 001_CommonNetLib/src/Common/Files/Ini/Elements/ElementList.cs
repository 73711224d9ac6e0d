/*
 * Turns single INI lines into elements and keeps them in order. A line containing '=' becomes a
 * Property, one starting with ';' a Comment and an empty one an EmptyLine. Any other line is
 * rejected with false. GetValue reads the first element with the given name, but only if that
 * element is a Property.
 */
namespace CommonNetLib.Common.Files.Ini.Elements
{
  using System.Collections.Generic;
  using CommonNetLib.Common.Files.Ini.Elements.Base;

  public class ElementList
  {
    private List<Element> _collection;

    public List<Element> Collection => _collection ?? (_collection = new List<Element>());

    public bool CreateElement(string content)
    {
      var result = false;
      Element element = null;

      // Trailing spaces are trimmed first, so a line of only spaces counts as empty.
      CreateElement(content.TrimEnd(' '), ref element);

      if (element != null)
      {
        Collection.Add(element);
        result = true;
      }

      return result;
    }
    
    public bool GetValue<T>(string name, out T value)
    {
      var result = false;
      value = default;

      if (Collection.Find(x => x.Name == name) is Property element)
      {
        result = element.GetValue(out value);
      }

      return result;
    }

    private void CreateElement(string content, ref Element element)
    {
      // Checked before ';', so a comment line containing '=' becomes a Property.
      if (content.Contains("="))
      {
        element = CreateProperty(content);
      }
      else if (content.StartsWith(";"))
      {
        element = CreateComment(content);
      }
      else if (string.IsNullOrEmpty(content))
      {
        element = CreateEmptyLine();
      }
    }

    private Element CreateProperty(string text)
    {
      Property result = null;
      if (text.IndexOf("=", System.StringComparison.CurrentCulture) >= 0)
      {
        result = new Property(text);
      }
      return result;
    }

    private Element CreateComment(string text)
    {
      return new Comment(text);
    }

    private Element CreateEmptyLine()
    {
      return new EmptyLine();
    }
  }
}
