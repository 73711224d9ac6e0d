/*
 * Marks a blank or all-space INI line; it carries no data.
 */
namespace CommonNetLib.Common.Files.Ini.Elements
{
  using CommonNetLib.Common.Files.Ini.Elements.Base;
  
  public class EmptyLine : Element
  {
  }
}
