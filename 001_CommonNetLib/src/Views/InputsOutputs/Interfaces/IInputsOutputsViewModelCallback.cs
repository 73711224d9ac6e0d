using CommonNetLib.Views.BaseClasses.Tool.Interfaces;

namespace CommonNetLib.Views.InputsOutputs.Interfaces
{
    /// <summary>
    /// Callback the host gives this tool view.
    /// </summary>
    public interface IInputsOutputsViewModelCallback : IToolViewModelCallback
    {
    }
}
