namespace CommonNetLib.Common.Files.Ini.Sections
{
  using System.Collections.Generic;

  /// <summary>
  /// The sections of INI text in file order; a lookup uses the first section of that name.
  /// </summary>
  public class SectionList
  {
    private List<Section> _collection;

    public List<Section> Collection => _collection ?? (_collection = new List<Section>());

    public bool CreateSection(List<string> lines)
    {
      var section = new Section();
      var result = section.CreateSection(lines);

      if (result)
      {
        Collection.Add(section);
      }

      return result;
    }

    public bool GetValue<T>(string section, string name, out T value)
    {
      value = default;
      var found = Collection.Find(x => x.Name == section);

      return found != null && found.GetValue(name, out value);
    }
  }
}
