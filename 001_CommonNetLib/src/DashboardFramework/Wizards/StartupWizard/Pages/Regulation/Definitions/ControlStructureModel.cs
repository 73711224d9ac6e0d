/*
 * Names each outcome the regulation page can derive. For a single loop the outcome depends on
 * gear, on whether main control and a main sensor exist, and on where the sensor sits; a dual loop
 * has eight combinations of gear, main sensor on gear and auxiliary sensor on motor. Undefined
 * covers an unread reference or an unmatched combination.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Definitions
{
    public enum ControlStructureModel
    {
        /// <summary>
        /// Also the value set before each derivation and the value left when no case matches.
        /// </summary>
        Undefined,
        MainControlNotAvailable,
        SingleMainSensorOnMotor,
        SingleMainSensorNotAvailable,
        GearMainControlNotAvailable,
        SingleGearMainSensorOnMotor,
        SingleGearMainSensorOnGear,
        SingleGearMainSensorNotAvailable,
        DualGearMainSensorOnGearAuxiliarySensorOnMotor,
        DualGearMainSensorOnGearAuxiliarySensorNotAvailable,
        DualGearMainSensorNotAvailableAuxiliarySensorOnMotor,
        DualGearMainSensorNotAvailableAuxiliarySensorNotAvailable,
        DualGearNotAvailableMainSensorOnGearAuxiliarySensorOnMotor,
        DualGearNotAvailableMainSensorOnGearAuxiliarySensorNotAvailable,
        DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorOnMotor,
        DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorNotAvailable
    }
}
