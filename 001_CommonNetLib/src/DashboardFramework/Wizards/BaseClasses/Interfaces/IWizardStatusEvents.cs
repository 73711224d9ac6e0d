namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces
{
    using System;
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;

    /// <summary>
    /// Wizard status notification interface.
    /// </summary>
    public interface IWizardStatusEvents
    {
        /// <summary>
        /// Event that is triggered when the wizard is finished.
        /// </summary>
        event EventHandler WizardFinished;

        /// <summary>
        /// Event that is triggered whenever the wizard is canceled.
        /// </summary>
        event EventHandler WizardCanceled;
    }
}
