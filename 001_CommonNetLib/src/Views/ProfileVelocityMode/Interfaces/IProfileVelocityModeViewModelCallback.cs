using CommonNetLib.Views.BaseClasses.Tool.Interfaces;

namespace CommonNetLib.Views.ProfileVelocityMode.Interfaces
{
    /// <summary>
    /// Callback the host gives this tool view.
    /// </summary>
    public interface IProfileVelocityModeViewModelCallback : IToolViewModelCallback
    {
    }
}
