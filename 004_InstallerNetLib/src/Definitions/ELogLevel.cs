using System.Xml.Serialization;

namespace InstallerNetLib.Definitions
{
  /// <summary>
  /// How much detail is logged, ordered from None upward. UNDEFINED marks a level text that is
  /// not known; Normal and Debug are the names the bootstrapper uses for Standard and Detailed.
  /// </summary>
  public enum ELogLevel
  {
    UNDEFINED = -1,
    None = 0,
    Standard,
    Detailed,
    [XmlIgnore] Normal = Standard,
    [XmlIgnore] Debug = Detailed
  }
}
