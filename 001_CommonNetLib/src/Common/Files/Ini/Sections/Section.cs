/*
 * Parses one block of lines: the first must be a bracketed header whose inner text becomes Name.
 * Each further line becomes an element, and parsing stops at the first refused line.
 */
namespace CommonNetLib.Common.Files.Ini.Sections
{
  using System.Collections.Generic;
  using CommonNetLib.Common.Files.Ini.Elements;

  /// <summary>
  /// A "[Name]" line and the element lines up to the next section.
  /// </summary>
  public class Section
  {
    public string Name { get; private set; }

    public ElementList Elements { get; } = new ElementList();

    public bool CreateSection(List<string> lines)
    {
      // The list must not be empty, since its first line is read unchecked.
      var header = lines[0].Trim();
      var result = header.StartsWith("[") && header.EndsWith("]");

      if (result)
      {
        Name = header.Substring(1, header.Length - 2);
      }

      for (var i = 1; result && i < lines.Count; i++)
      {
        result = Elements.CreateElement(lines[i]);
      }

      return result;
    }

    public bool GetValue<T>(string name, out T value)
    {
      return Elements.GetValue(name, out value);
    }
  }
}
