using CommonNetLib.Views.BaseClasses.Tool.Interfaces;

namespace CommonNetLib.Views.DataRecorder.Interfaces
{
    /// <summary>
    /// Callback the host gives this tool view.
    /// </summary>
    public interface IDataRecorderViewModelCallback : IToolViewModelCallback
    {
    }
}
