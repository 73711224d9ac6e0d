/*
 * Panel view model builder that adds nothing to SinglePanelViewModelBuilder's inherited behaviour.
 */
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;

namespace CommonNetLib.Views.CommandAnalyzer.Builder
{
    public class CommandAnalyzerPanelViewModelBuilder : SinglePanelViewModelBuilder
    {
    }
}
