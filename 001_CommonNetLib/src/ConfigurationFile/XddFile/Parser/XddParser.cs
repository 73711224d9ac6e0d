namespace CommonNetLib.ConfigurationFile.XddFile.Parser
{
    /// <summary>
    /// Holds no state and does nothing at construction.
    /// </summary>
    public class XddParser
    {
        public XddParser()
        {
        }
    }
}
