/*
 * Lists control structure models, numbered in declaration order from Undefined = 0 to the last
 * dual-gear variant = 15. Single-sensor names take values 3 to 7 and dual-gear names values 8 to
 * 15, so adding or moving a member shifts every later number.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Definitions
{
    /// <summary>
    /// Different control structure model.
    /// </summary>
    public enum ControlStructureModel
    {
        Undefined = 0,
        MainControlNotAvailable,
        GearMainControlNotAvailable,
        SingleMainSensorNotAvailable,
        SingleMainSensorOnMotor,
        SingleGearMainSensorNotAvailable,
        SingleGearMainSensorOnMotor,
        SingleGearMainSensorOnGear,
        DualGearMainSensorOnGearAuxiliarySensorOnMotor,
        DualGearMainSensorOnGearAuxiliarySensorNotAvailable,
        DualGearMainSensorNotAvailableAuxiliarySensorOnMotor,
        DualGearMainSensorNotAvailableAuxiliarySensorNotAvailable,
        DualGearNotAvailableMainSensorOnGearAuxiliarySensorOnMotor,
        DualGearNotAvailableMainSensorOnGearAuxiliarySensorNotAvailable,
        DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorOnMotor,
        DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorNotAvailable,
    }
}
