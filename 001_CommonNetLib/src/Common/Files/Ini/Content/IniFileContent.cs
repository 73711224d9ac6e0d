/*
 * Parses INI text into the leading file comments and a list of sections. Parse splits the text
 * into lines and turns every line before the first line containing '[' into an element. It then
 * cuts the remaining lines into blocks, each running from one line with '[' up to the next, and
 * hands each block to SectionList.CreateSection. IsParsed takes the sections' result, and only
 * when every comment line was accepted; GetValue then looks values up through the sections.
 */
namespace CommonNetLib.Common.Files.Ini.Content
{
  using System.Collections.Generic;
  using System.Linq;
  using CommonNetLib.Common.Files.Ini.Elements;
  using CommonNetLib.Common.Files.Ini.Elements.Base;
  using CommonNetLib.Common.Files.Ini.Sections;

  public class IniFileContent
  {
    private SectionList _sections;

    public List<Element> FileComments { get; private set; }

    public SectionList Sections => _sections ?? (_sections = new SectionList());

    public bool IsParsed { get; private set; }

    public bool Parse(string content)
    {
      var lines = SplitContent(content);
      var result = SplitFileComments(lines);

      if (result)
      {
        IsParsed = result = SplitSections(lines);
      }

      return result;
    }

    private List<string> SplitContent(string content)
    {
      var result = new List<string>();

      if (!string.IsNullOrEmpty(content))
      {
        // Splits on CRLF, LF and CR alike, whatever the platform's Environment.NewLine is.
        result = content.Split(new[] {"\r\n", "\n", "\r"}, System.StringSplitOptions.None).ToList();
      }
      
      return result;
    }
    
    public bool GetValue<T>(string section, string name, out T value)
    {
      return Sections.GetValue(section, name, out value);
    }

    private bool SplitFileComments(List<string> lines)
    {
      var result = true;
      var elementList = new ElementList();

      // A line counts as a section start if it contains '[' anywhere. With no such line the index
      // is -1, and with a section on the first line it is 0; in both cases FileComments stays
      // empty.
      var firstSectionIndex = lines.FindIndex(x => x.Contains("["));
      
      if (firstSectionIndex > 0)
      {
        var fileComments = lines.GetRange(0, firstSectionIndex);
        foreach (var content in fileComments)
        {
          var isValidElement = elementList.CreateElement(content);
          if (!isValidElement)
          {
            result = false;
            break;
          }
        }
      }
      
      FileComments = elementList.Collection;

      return result;
    }

    private bool SplitSections(List<string> lines)
    {
      var result = true;
      var firstSectionIndex = 0;
      var lastSectionReached = false;

      while (result && !lastSectionReached)
      {
        // Example with list indices: [A] at 0, x=1 at 1, [B] at 2, y=2 at 3 gives the blocks 0..1
        // and 2..3. The second block finds no later '[', so it runs to the end and stops the loop.
        firstSectionIndex = lines.FindIndex(firstSectionIndex, x => x.Contains("["));
        var nextSectionIndex = lines.FindIndex(firstSectionIndex+1, x => x.Contains("["));

        if (firstSectionIndex >= 0 && nextSectionIndex >= 0)
        {
          result = Sections.CreateSection(lines.GetRange(firstSectionIndex, nextSectionIndex - firstSectionIndex));
        }
        else if (firstSectionIndex >= 0 && nextSectionIndex == -1)
        {
          result = Sections.CreateSection(lines.GetRange(firstSectionIndex, lines.Count-firstSectionIndex));
          lastSectionReached = true;
        }
        else
        {
          // Content with no '[' at all, including empty content, fails here, so Parse returns
          // false.
          result = false;
        }

        firstSectionIndex = nextSectionIndex;
      }
      
      return result;
    }
  }
}
