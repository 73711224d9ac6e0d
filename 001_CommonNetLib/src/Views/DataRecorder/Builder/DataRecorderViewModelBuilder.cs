/*
 * Adds nothing to SinglePanelViewModelBuilder; the data recorder view creates its container
 * through it.
 */
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;

namespace CommonNetLib.Views.DataRecorder.Builder
{
    public class DataRecorderViewModelBuilder : SinglePanelViewModelBuilder
    {
        public DataRecorderViewModelBuilder()
            : base()
        {   
        }      
    }
}
