/*
 * Builds a SinglePanelViewModel with its whole dashboard tree in one call. The tree is a single
 * dashboard container, a generic dashboard with a ControllerAxisDashboardHeaderViewModel header,
 * and a SinglePanelDashboardContentViewModel whose panel container is a
 * SinglePanelContainerViewModel. Every call creates new objects, so no two results share any part
 * of the tree. The panel content itself is not created here. It is set later through
 * SinglePanelViewModel.PanelContentViewModel, which forwards it into the container built here.
 */
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Content;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Header;
using CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer;
using CommonNetLib.DashboardFramework.PanelContainers.SinglePanelContainer;
using CommonNetLib.Views.BaseClasses.Tool.Builder;

namespace CommonNetLib.Views.BaseClasses.SinglePanel.Builder
{
    public class SinglePanelViewModelBuilder : ToolViewModelBuilder
    {
        /// <summary>
        /// The tree is assigned in the object initializer, which runs after the constructor. The
        /// view model therefore has its container before any later PanelContentViewModel
        /// assignment.
        /// </summary>
        public SinglePanelViewModel CreateSinglePanelViewModel()
        {
            return new SinglePanelViewModel { DashboardContainerViewModel = CreateSingleDashBoardContainerViewModel() };
        }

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

        private SinglePanelDashboardContentViewModel CreateSinglePanelDashboardContentViewModel()
        {
            return new SinglePanelDashboardContentViewModel
                        {
                            PanelContainerViewModel = CreateSinglePanelContainerViewModel() 
                        };
        }

        /// <summary>
        /// Built empty. Without it, SinglePanelViewModel has nowhere to forward the panel content.
        /// </summary>
        private SinglePanelContainerViewModel CreateSinglePanelContainerViewModel()
        {
            return new SinglePanelContainerViewModel();
        }
    }
}
