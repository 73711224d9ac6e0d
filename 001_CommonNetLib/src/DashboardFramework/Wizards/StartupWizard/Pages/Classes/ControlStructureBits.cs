/*
 * Lists control structure items with consecutive values, Undefined = 0, Current = 1 through
 * AuxiliarySensor = 12; with no Flags attribute and no power-of-two values, members are not
 * combinable as bits.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    /// <summary>
    /// Bits that define the control structure.
    /// </summary>
    public enum ControlStructureBits
    {
        Undefined = 0,
        Current,
        Velocity,
        Position,
        MainSensor,
        Gear,
        LinearUnit,
        MountingPositionSensor,
        MountingPositionSensor1,
        MountingPositionSensor2,
        MountingPositionSensor3,
        ProcessValueReference,
        AuxiliarySensor,
    }
}
