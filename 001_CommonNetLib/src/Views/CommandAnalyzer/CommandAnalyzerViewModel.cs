using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager;
using CommonNetLib.Views.BaseClasses.SinglePanel;
using CommonNetLib.Views.CommandAnalyzer.Builder;

namespace CommonNetLib.Views.CommandAnalyzer
{
    /// <summary>
    /// Screen model for the command analyzer, holding one panel bound to the connected axis and
    /// the command analyzer manager the host hands over.
    /// </summary>
    public class CommandAnalyzerViewModel : SinglePanelViewModel
    {
        private CommandAnalyzerManagerProxy _commandAnalyzerManager;

        public CommandAnalyzerViewModel()
        {
            DashboardContainerViewModel = new CommandAnalyzerPanelViewModelBuilder().CreateSingleDashBoardContainerViewModel();
        }

        public bool InitCommandAnalyzerManager(CommandAnalyzerManagerProxy commandAnalyzerManager)
        {
            _commandAnalyzerManager = commandAnalyzerManager;
            return commandAnalyzerManager != null;
        }

        /// <summary>
        /// Base load first so the panel gets the axis after it has been set up.
        /// </summary>
        public override bool LoadParameterDictionary()
        {
            bool res = base.LoadParameterDictionary();
            CommandAnalyzerPanelViewModel panelVM = new CommandAnalyzerPanelViewModel(Axis, _commandAnalyzerManager);
            panelVM.InitParent(this);
            PanelContentViewModel = panelVM;

            return res;
        }
    }
}
