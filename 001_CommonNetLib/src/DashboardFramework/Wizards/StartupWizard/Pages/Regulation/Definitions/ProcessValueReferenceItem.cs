using System;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Definitions
{
    // SPR 12666
    public enum ProcessValueReferenceItem
    {
        // Standard
        OnMotor = 0,

        // Single gear only
        OnGear = 1,

        // Single gear and XCover only
        OnLinearUnit = 2,
        /// <summary>
        /// Set when the reference cannot be read. No parameter value written by this page holds it.
        /// </summary>
        Undefined = int.MaxValue
    }
}
