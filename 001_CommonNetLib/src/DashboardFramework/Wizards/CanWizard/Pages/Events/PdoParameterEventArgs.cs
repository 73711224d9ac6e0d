/*
 * Event data that hands one Pdo, fixed at construction, to handlers such as the PDO pages'
 * PdoParameterChanged subscribers.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Events
{
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
    using System;

    public class PdoParameterEventArgs : EventArgs
    {
        public Pdo Pdo {get; private set;}

        public PdoParameterEventArgs(Pdo pdo)
        {
            this.Pdo = pdo;
        }
    }
}
