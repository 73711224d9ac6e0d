namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class ApplicationProcessParser
    {
    }
}
