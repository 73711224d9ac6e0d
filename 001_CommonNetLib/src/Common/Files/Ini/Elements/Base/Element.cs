/*
 * Base type of the parsed INI line kinds; of those shown, only Property sets Name.
 */
namespace CommonNetLib.Common.Files.Ini.Elements.Base
{
  public class Element
  {
    public string Name { get; set; }
  }
}
