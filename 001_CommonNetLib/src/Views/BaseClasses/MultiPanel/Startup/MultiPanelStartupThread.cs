/*
 * Shows multi-panel elements as their initialization completes. On each initialized event, a
 * hidden MultiPanelContainerViewModel that reports it should be visible after init in the event's
 * mode is shown. A hidden PanelViewModel that should be visible and lies in the owner's tree is
 * brought up through the owner by its label. Other senders are ignored.
 */
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup;
using CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;

namespace CommonNetLib.Views.BaseClasses.MultiPanel.Startup
{
    public class MultiPanelStartupThread : UiElementStartupThread
    {
        public MultiPanelStartupThread(Dispatcher dispatcher, MultiPanelViewModel owner) : base(dispatcher, owner)
        {
            MultiPanelViewModel = owner;
        }

        /// <summary>
        /// The owner is kept with its concrete type so ShowPanel can call its navigation methods;
        /// the base constructor receives the same object.
        /// </summary>
        private MultiPanelViewModel MultiPanelViewModel { get; }

        protected override void OnUiElementInitialized(object sender,
            UiElementInitializeEventArgs e)
        {
            if (sender is MultiPanelContainerViewModel)
            {
                MultiPanelContainerViewModel multiPanel =
                    sender as MultiPanelContainerViewModel;

                if (multiPanel != null &&
                    multiPanel.IsVisible == false &&
                    multiPanel.IsVisibleAfterInit(e.Mode))
                {
                    multiPanel.Show();
                }
            }
            else if (sender is PanelViewModel)
            {
                PanelViewModel panel = sender as PanelViewModel;

                // A panel that is not in the owner's element tree is not shown here, even when it
                // should be visible after init.
                if (panel != null &&
                    panel.IsVisible == false &&
                    panel.IsVisibleAfterInit(e.Mode) &&
                    panel.ElementExistsInTree(MultiPanelViewModel))
                {
                    ShowPanel(panel);
                }
            }
        }

        /// <summary>
        /// Toggles the panel's maximized/minimized state by label first and then navigates to it;
        /// both return values are ignored.
        /// </summary>
        private void ShowPanel(PanelViewModel panelViewModel)
        {
            if (MultiPanelViewModel != null && panelViewModel != null)
            {
                MultiPanelViewModel.MaximizeMinimize(panelViewModel.Label);
                MultiPanelViewModel.NavigateTo(panelViewModel.Label);
            }
        }
    }
}
