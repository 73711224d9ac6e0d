namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces
{
    /// <summary>
    /// Interface for wizard finish/cancel functionality.
    /// </summary>
    public interface IWizardControl
    {
        /// <summary>
        /// Returns whether the wizard could be finished.
        /// </summary>
        bool Finish();

        /// <summary>
        /// Returns whether the wizard could be canceled.
        /// </summary>
        bool Cancel();
    }
}
