/*
 * Adds nothing to SinglePanelViewModelBuilder; InputsOutputsViewModel calls it to build its single
 * dashboard container.
 */
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel;

namespace CommonNetLib.Views.InputsOutputs.Builder
{
    public class InputsOutputsPanelViewModelBuilder : SinglePanelViewModelBuilder
    {
        public InputsOutputsPanelViewModelBuilder()
            : base()
        {   
        }      
    }
}
