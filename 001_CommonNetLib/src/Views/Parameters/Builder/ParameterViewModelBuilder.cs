/*
 * Adds nothing to MultiPanelViewModelBuilder; ParametersViewModel builds its dashboard container
 * through it.
 */
using CommonNetLib.Views.BaseClasses.MultiPanel.Builder;

namespace CommonNetLib.Views.Parameters.Builder
{
    public class ParameterViewModelBuilder : MultiPanelViewModelBuilder
    {
        public ParameterViewModelBuilder()
            : base()
        { 
        }
    }
}
