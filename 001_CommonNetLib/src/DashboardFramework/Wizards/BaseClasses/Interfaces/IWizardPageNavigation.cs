namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces
{
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;

    /// <summary>
    /// Interface for wizard control navigation functionality.
    /// </summary>
    public interface IWizardPageNavigation
    {
        /// <summary>
        /// Get the actual active page group.
        /// </summary>
        WizardPageGroupViewModel ActivePageGroup { get; }

        /// <summary>
        /// Get the actual active page.
        /// </summary>
        WizardPageViewModel ActivePage { get; }

        /// <summary>
        /// Activate a specific page group.
        /// </summary>
        /// <param name="pageGroup">Page group to activate.</param>
        void ActivatePageGroup(WizardPageGroupViewModel pageGroup);

        /// <summary>
        /// Activate a specific page group.
        /// </summary>
        /// <param name="pageGroup">Page group to activate.</param>
        /// <param name="subPage">Page that shall be activate as soon as the sub page group is active.</param>
        void ActivatePageGroup(int pageGroup, int subPage);

        /// <summary>
        /// Activate a specific page.
        /// </summary>
        /// <param name="page">Page to be activated.</param>
        void ActivatePage(WizardPageViewModel page);

        /// <summary>
        /// Activate the previous page.
        /// </summary>
        /// <returns>True if a previous page was available.</returns>
        bool ActivatePreviousPage();

        /// <summary>
        /// Activate the next page.
        /// </summary>
        /// <returns>True if a next page was available.</returns>
        bool ActivateNextPage();

        /// <summary>
        /// Check whether the specified page is the last page in the wizard.
        /// </summary>
        /// <param name="page">Page to check.</param>
        /// <returns>True if the specified page is the last page.</returns>
        bool IsLastPage(WizardPageViewModel page);

        /// <summary>
        /// Check whether the specified page is the first page in the wizard.
        /// </summary>
        /// <param name="page">Page to check.</param>
        /// <returns>True if the specified page is the first page.</returns>
        bool IsFirstPage(WizardPageViewModel page);
    }
}
