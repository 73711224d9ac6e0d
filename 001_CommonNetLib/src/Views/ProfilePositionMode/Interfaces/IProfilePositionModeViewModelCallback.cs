using CommonNetLib.Views.BaseClasses.Tool.Interfaces;

namespace CommonNetLib.Views.ProfilePositionMode.Interfaces
{
    /// <summary>
    /// Callback the host gives this tool view.
    /// </summary>
    public interface IProfilePositionModeViewModelCallback : IToolViewModelCallback
    {
    }
}
