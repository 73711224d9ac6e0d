/*
 * Builds a new view-model tree for a multi-panel view on each call. The tree is a single dashboard
 * container holding a generic dashboard, whose header is a ControllerAxisDashboardHeaderViewModel
 * and whose content is a SinglePanelDashboardContentViewModel. Unlike the single-panel builder,
 * this one gives the content no panel container. MultiPanelViewModel finds no
 * MultiPanelContainerViewModel until one is assigned through its setter.
 */
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Content;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Header;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.Views.BaseClasses.Tool.Builder;

namespace CommonNetLib.Views.BaseClasses.MultiPanel.Builder
{
    public class MultiPanelViewModelBuilder : ToolViewModelBuilder
    {
        public SingleDashboardContainerViewModel CreateSingleDashBoardContainerViewModel()
        {
            return new SingleDashboardContainerViewModel
            {
                GenericDashboardViewModel = CreateGenericDashboardViewModel()
            };
        }

        private GenericDashboardViewModel CreateGenericDashboardViewModel()
        {
            return new GenericDashboardViewModel
            {
                HeaderViewModel = CreateControllerAxisDashboardHeaderViewModel(),
                ContentViewModel = CreateSinglePanelDashboardContentViewModel()
            };
        }

        private ControllerAxisDashboardHeaderViewModel CreateControllerAxisDashboardHeaderViewModel()
        {
            return new ControllerAxisDashboardHeaderViewModel();
        }

        /// <summary>
        /// The content is left without a panel container, so MultiPanelViewModel.NavigateTo and
        /// MaximizeMinimize return false until one is set.
        /// </summary>
        private SinglePanelDashboardContentViewModel CreateSinglePanelDashboardContentViewModel()
        {
            return new SinglePanelDashboardContentViewModel();
        }
    }
}
