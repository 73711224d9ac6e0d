/*
 * Lists touch probe settings numbered in order, Undefined = 0, State = 1 through Trigger = 6.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Touch probe functionality type.
    /// </summary>
    public enum TouchProbeFunctionalityType
    {
        Undefined = 0,
        State,
        Mode,
        Source,
        PositiveEdge,
        NegativeEdge,
        Trigger,
    }
}
