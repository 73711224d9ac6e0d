namespace CommonNetLib.Common.Files.Ini
{
  using System.IO;
  using CommonNetLib.Common.Files.Ini.Content;

  /// <summary>
  /// INI text read from a stream and parsed into sections.
  /// </summary>
  public class IniFile
  {
    private IniFileContent Content { get; } = new IniFileContent();

    public bool Init(Stream stream)
    {
      using (var reader = new StreamReader(stream))
      {
        return Content.Parse(reader.ReadToEnd());
      }
    }

    public bool GetValue<T>(string section, string name, out T value)
    {
      return Content.GetValue(section, name, out value);
    }
  }
}
