namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces
{
    using System;
    using CommonNetLib.Common;
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;

    /// <summary>
    /// Interface to notify the wizard of an activated page.
    /// </summary>
    public interface IWizardPageEvents
    {
        /// <summary>
        /// The page group has been activated.
        /// </summary>
        event EventHandler<GenericEventArgs<WizardPageGroupViewModel>> PageGroupActivated;

        /// <summary>
        /// The page has been activated.
        /// </summary>
        event EventHandler<GenericEventArgs<WizardPageViewModel>> PageActivated;

        /// <summary>
        /// The number of activatable pages has changed.
        /// </summary>
        event EventHandler<GenericEventArgs<int>> ActivatablePageCountChanged;
    }
}
