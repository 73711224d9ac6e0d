namespace UavEscNetLib.Views.BaseClasses.Tool
{
    /// <summary>
    /// View Model for the UavEsc
    /// </summary>
    public class UavEscToolViewModel : CommonNetLib.Views.BaseClasses.Tool.ToolViewModel
    {
        #region Constructors

        #endregion
    }
}
