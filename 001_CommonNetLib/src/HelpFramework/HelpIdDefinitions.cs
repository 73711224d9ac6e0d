namespace CommonNetLib.HelpFramework
{
    /// <summary>
    /// Base of the help ID sets; each derived set holds and fills its own IDs.
    /// </summary>
    public class HelpIdDefinitions
    {
    }
}
