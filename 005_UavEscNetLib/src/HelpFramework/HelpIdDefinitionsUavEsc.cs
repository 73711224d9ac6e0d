using CommonNetLib.HelpFramework;

namespace UavEscNetLib.HelpFramework
{
    /// <summary>
    /// Help Id Definition for the UavEsc device.
    /// </summary>
    public class HelpIdDefinitionsUavEsc : HelpIdDefinitionsDevice
    {
        #region Constructors
        #endregion
    }
}
