/*
 * Event data naming the wizard page group whose page item count changed.
 */
using System;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData.Events
{
    public class PageGroupItemEventArgs : EventArgs
    {
        public WizardPageGroupViewModel PageGroupItem { get; set; }
    }
}
