using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.InputsOutputs
{
    /// <summary>
    /// View the host shows for the InputsOutputsViewModel it sets as DataContext.
    /// </summary>
    public partial class InputsOutputsView : ToolView
    {
        public InputsOutputsView()
        {
            InitializeComponent();
        }
    }
}
