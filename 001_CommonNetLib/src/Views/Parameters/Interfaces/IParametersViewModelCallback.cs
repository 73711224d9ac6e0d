using CommonNetLib.Views.BaseClasses.Tool.Interfaces;

namespace CommonNetLib.Views.Parameters.Interfaces
{
    /// <summary>
    /// Callback the host gives this tool view.
    /// </summary>
    public interface IParametersViewModelCallback : IToolViewModelCallback
    {
    }
}
