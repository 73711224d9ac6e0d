/*
 * Carries the panel view model that has just become selected, and is passed with a panel
 * container's SelectedPanelChanged event.
 */
using System;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.PanelContainers.BaseClasses.Events
{
    public class SelectedPanelChangedEventArgs : EventArgs
    {
        public SelectedPanelChangedEventArgs(UiElementViewModel selectedPanel)
        {
            SelectedPanel = selectedPanel;
        }

        public UiElementViewModel SelectedPanel { get; private set; }
    }
}
