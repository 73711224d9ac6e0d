namespace CommonNetLib.DashboardFramework.Dashboards.Interfaces
{
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
    using CommonNetLib.MvvmFramework.ViewModels;

    /// <summary>
    /// Dashboard panel manager interface.
    /// </summary>
    public interface IDashboardPanelManager
    {
        /// <summary>
        /// Navigates to the panel situated to the left of the panel identified by the source view model.
        /// </summary>
        /// <param name="source">The source view model sender of the request.</param>
        void NavigateLeft(UiElementViewModel source);

        /// <summary>
        /// Navigates to the panel situated to the right of the panel identified by the source view model.
        /// </summary>
        /// <param name="source">The source view model sender of the request.</param>
        void NavigateRight(UiElementViewModel source);

        /// <summary>
        /// Maximizes the panel identified by the source view model wihin its parent panel.
        /// </summary>
        /// <param name="source">The source view model sender of the request.</param>
        void MaximizePanel(UiElementViewModel source);

        /// <summary>
        /// Minimizes the panel identified by the source view model wihin its parent panel.
        /// </summary>
        /// <param name="source">The source view model sender of the request.</param>
        void MinimizePanel(UiElementViewModel source);

        /// <summary>
        /// Maximizes the dashboard identified by the source view model.
        /// </summary>
        /// <param name="source">The source view model sender of the request.</param>
        void MaximizeDashboard(UiElementViewModel source);

        /// <summary>
        /// Minimizes the dashboard identified by the source view model.
        /// </summary>
        /// <param name="source">The source view model sender of the request.</param>
        void MinimizeDashboard(UiElementViewModel source);

        /// <summary>
        /// Updates the panel selection within its parent panel.
        /// </summary>
        /// <param name="source">The source view model sender of the request..</param>
        /// <param name="selected">Indicates whether the panel shall be selected or not.</param>
        void UpdateSelectedPanel(UiElementViewModel source, bool selected);

        /// <summary>
        /// Updates the dashboard selection.
        /// </summary>
        /// <param name="source">The source view model sender of the request.</param>
        /// <param name="selected">Indicates whether the dashboard shall be selected or not.</param>
        void UpdateSelectedDashboard(UiElementViewModel source, bool selected);

        /// <summary>
        /// Navigates to the specified panel view model within the specified dashboard view model.
        /// </summary>
        /// <param name="containerViewModel">The dashboard where to navigate.</param>
        /// <param name="panelViewModel">The panel view model to navigate.</param>
        /// <returns>State of operation. True if a new panel has been selected:, false otherwise.</returns>
        bool NavigateTo(UiElementViewModel containerViewModel, ViewModelBase panelViewModel);

        /// <summary>
        /// Navigates to the panel with the specified label wihin the specified dashboard view model.
        /// </summary>
        /// <param name="containerViewModel">The dashboard where to navigate.</param>
        /// <param name="panelLabel">The panel label to navigate.</param>
        /// <returns>State of operation. True if a new panel has been selected:, false otherwise.</returns>
        bool NavigateTo(UiElementViewModel containerViewModel, string panelLabel);
    }
}
