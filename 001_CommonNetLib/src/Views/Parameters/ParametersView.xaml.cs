using CommonNetLib.Views.BaseClasses.Tool;

namespace CommonNetLib.Views.Parameters
{
    /// <summary>
    /// View the host shows for the ParametersViewModel it sets as DataContext.
    /// </summary>
    public partial class ParametersView : ToolView
    {
        public ParametersView()
        {
            InitializeComponent();
        }
    }
}
