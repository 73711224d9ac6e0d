/*
 * Maps a ControlStructureModel value to a pack URI string that points at a regulation diagram PNG
 * in the ResourcesNetLib assembly, for use in WPF bindings. Convert switches over the enum
 * members, and each listed member selects one image under Resources/pic. Members with no case
 * return null. The conversion works in one direction only, because ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Converters
{
    /// <summary>
    /// This class defines a converter, which converts from ControlStructureModel to image uri.
    /// </summary>
    public class ControlStructurePresenterConverter : IValueConverter
    {
        #region IValueConverter Member

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any value that is not a ControlStructureModel becomes the enum's zero value,
            // because the literal 0 converts implicitly to any enum. That value then goes through
            // the same switch as a real input.
            ControlStructureModel controlStructureModel = (value is ControlStructureModel ? (ControlStructureModel)value : 0);
            String pictureUriString;

            // Each image file name is the member name written in lower snake case under a
            // diagram_regulation_ prefix. For example, SingleGearMainSensorOnMotor selects
            // diagram_regulation_single_gear_main_sensor_motor.png. The "OnMotor", "OnGear" and
            // "NotAvailable" parts become _motor, _gear and _none.
            switch (controlStructureModel)
            {
                case ControlStructureModel.MainControlNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_main_control_none.png";
                    break;
                case ControlStructureModel.GearMainControlNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_gear_main_control_none.png";
                    break;
                case ControlStructureModel.SingleMainSensorNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_single_main_sensor_none.png";
                    break;
                case ControlStructureModel.SingleMainSensorOnMotor:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_single_main_sensor_motor.png";
                    break;
                case ControlStructureModel.SingleGearMainSensorNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_single_gear_main_sensor_none.png";
                    break;
                case ControlStructureModel.SingleGearMainSensorOnMotor:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_single_gear_main_sensor_motor.png";
                    break;
                case ControlStructureModel.SingleGearMainSensorOnGear:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_single_gear_main_sensor_gear.png";
                    break;
                // The dual cases name two sensor positions, a main sensor and an auxiliary sensor,
                // and the file name encodes both, main first.
                case ControlStructureModel.DualGearMainSensorOnGearAuxiliarySensorOnMotor:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_main_sensor_gear_auxiliary_sensor_motor.png";
                    break;
                case ControlStructureModel.DualGearMainSensorOnGearAuxiliarySensorNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_main_sensor_gear_auxiliary_sensor_none.png";
                    break;
                case ControlStructureModel.DualGearMainSensorNotAvailableAuxiliarySensorOnMotor:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_main_sensor_none_auxiliary_sensor_motor.png";
                    break;
                case ControlStructureModel.DualGearMainSensorNotAvailableAuxiliarySensorNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_main_sensor_none_auxiliary_sensor_none.png";
                    break;
                // In the DualGearNotAvailable members, "not available" applies to the gear itself,
                // which adds a gear_none segment before the two sensor segments.
                case ControlStructureModel.DualGearNotAvailableMainSensorOnGearAuxiliarySensorOnMotor:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_none_main_sensor_gear_auxiliary_sensor_motor.png";
                    break;
                case ControlStructureModel.DualGearNotAvailableMainSensorOnGearAuxiliarySensorNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_none_main_sensor_gear_auxiliary_sensor_none.png";
                    break;
                case ControlStructureModel.DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorOnMotor:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_none_main_sensor_none_auxiliary_sensor_motor.png";
                    break;
                case ControlStructureModel.DualGearNotAvailableMainSensorNotAvailableAuxiliarySensorNotAvailable:
                    pictureUriString = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/diagram_regulation_dual_gear_none_main_sensor_none_auxiliary_sensor_none.png";
                    break;
                // A value with no case, such as a number cast to the enum that matches no listed
                // member, returns null instead of throwing.
                default:
                    pictureUriString = null;
                    break;
            }

            // The result is the URI text as a string, not a Uri or image object.
            return pictureUriString;
        }

        /// <summary>
        /// Any binding that pushes a value back from the target to the source reaches this method
        /// and gets a NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
