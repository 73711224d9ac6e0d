using CommonNetLib.Views.BaseClasses.Tool.Interfaces;

namespace CommonNetLib.Views.DeviceControl.Interfaces
{
    /// <summary>
    /// Callback the host gives this tool view.
    /// </summary>
    public interface IDeviceControlViewModelCallback : IToolViewModelCallback
    {
    }
}
