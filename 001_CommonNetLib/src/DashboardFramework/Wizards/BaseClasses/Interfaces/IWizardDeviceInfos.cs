namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces
{
    /// <summary>
    /// Interface for device information functionality.
    /// </summary>
    public interface IWizardDeviceInfos
    {
        /// <summary>
        /// Name of the device the wizard is working on.
        /// </summary>
        string DeviceName { get; }
    }
}
