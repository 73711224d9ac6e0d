using System.Windows;
using Styles = CommonNetLib.Themes;

namespace UavEscNetLib.Themes
{
    /// <summary>
    /// Holds references to all custom static resources that are available in <see cref="UavEscNetLib" />.
    /// </summary>
    public static class ResourceKeys
    {
        #region labels

        /// <summary>
        /// Key for label of an enable button.
        /// </summary>
        public static readonly ResourceKey LabelEnableKey =
           new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelEnableKey");

        /// <summary>
        /// Key for label of a disable button.
        /// </summary>
        public static readonly ResourceKey LabelDisableKey =
           new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDisableKey");

        /// <summary>
        /// Key for label of a quick stop button.
        /// </summary>
        public static readonly ResourceKey LabelQuickStopKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelQuickStopKey");

        /// <summary>
        /// Key for the label when failed enabling a device.
        /// </summary>
        public static readonly ResourceKey LabelFailedEnablingDeviceKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelFailedEnablingDeviceKey");

        /// <summary>
        /// Key for the label when failed performing move to position.
        /// </summary>
        public static readonly ResourceKey LabelFailedMoveToPositionKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelFailedMoveToPositionKey");

        /// <summary>
        /// Key for the label when failed performing move with velocity.
        /// </summary>
        public static readonly ResourceKey LabelFailedMoveWithVelocityKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelFailedMoveWithVelocityKey");

        /// <summary>
        /// Key for the label when failed performing quick stop.
        /// </summary>
        public static readonly ResourceKey LabelFailedQuickStopKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelFailedQuickStopKey");

        /// <summary>
        /// Key for the label of parameters.
        /// </summary>
        public static readonly ResourceKey LabelParametersKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelParametersKey");

        /// <summary>
        /// Key for the label of inputs and outputs.
        /// </summary>
        public static readonly ResourceKey LabelInputsOutputsKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelInputsOutputsKey");

        /// <summary>
        /// Key for the label of commander panel.
        /// </summary>
        public static readonly ResourceKey LabelCommanderKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelCommanderKey");

        /// <summary>
        /// Key for the label of single target.
        /// </summary>
        public static readonly ResourceKey LabelSingleTargetKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelSingleTargetKey");

        /// <summary>
        /// Key for the label of two target sequence.
        /// </summary>
        public static readonly ResourceKey LabelTwoTargetSequenceKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelTwoTargetSequenceKey");

        /// <summary>
        /// Key for the label of status.
        /// </summary>
        public static readonly ResourceKey LabelStatusKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelStatusKey");

        /// <summary>
        /// Key for the label of active filter.
        /// </summary>
        public static readonly ResourceKey LabelActiveFilterKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelActiveFilterKey");

        /// <summary>
        /// Key for the label of all parameters.
        /// </summary>
        public static readonly ResourceKey LabelAllParametersKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelAllParametersKey");

        /// <summary>
        /// Key for the label of introduction.
        /// </summary>
        public static readonly ResourceKey LabelIntroductionKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelIntroductionKey");

        /// <summary>
        /// Key for the label of Motor.
        /// </summary>
        public static readonly ResourceKey LabelMotorKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelMotorKey");

        /// <summary>
        /// Key for the label of startup.
        /// </summary>
        public static readonly ResourceKey LabelStartupKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelStartupKey");

        /// <summary>
        /// Key for the label of regulation.
        /// </summary>
        public static readonly ResourceKey LabelRegulationKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelRegulationKey");

        /// <summary>
        /// Key for the label of velocity.
        /// </summary>
        public static readonly ResourceKey LabelVelocityKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelVelocityKey");

        /// <summary>
        /// Key for the label of touch probe.
        /// </summary>
        public static readonly ResourceKey LabelTouchProbeKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelTouchProbeKey");

        /// <summary>
        /// Key for the label of units.
        /// </summary>
        public static readonly ResourceKey LabelUnitsKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelUnitsKey");

        /// <summary>
        /// Key for the label of sensors.
        /// </summary>
        public static readonly ResourceKey LabelSensorsKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelSensorsKey");

        /// <summary>
        /// Key for the label of position.
        /// </summary>
        public static readonly ResourceKey LabelPositionKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelPositionKey");

        /// <summary>
        /// Key for the label of limits.
        /// </summary>
        public static readonly ResourceKey LabelLimitsKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelLimitsKey");

        /// <summary>
        /// Key for the label of gear.
        /// </summary>
        public static readonly ResourceKey LabelGearKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelGearKey");

        /// <summary>
        /// Key for the label of digital outputs.
        /// </summary>
        public static readonly ResourceKey LabelDigitalOutputsKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDigitalOutputsKey");

        /// <summary>
        /// Key for the label of digital inputs.
        /// </summary>
        public static readonly ResourceKey LabelDigitalInputsKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDigitalInputsKey");

        /// <summary>
        /// Key for the label of device control.
        /// </summary>
        public static readonly ResourceKey LabelDeviceControlKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDeviceControlKey");

        /// <summary>
        /// Key for the label of torque.
        /// </summary>
        public static readonly ResourceKey LabelTorqueKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelTorqueKey");

        /// <summary>
        /// Key for the label of commutation.
        /// </summary>
        public static readonly ResourceKey LabelCommutationKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelCommutationKey");

        /// <summary>
        /// Key for the label of drive system.
        /// </summary>
        public static readonly ResourceKey LabelDriveSystemKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDriveSystemKey");

        /// <summary>
        /// Key for the label of controller.
        /// </summary>
        public static readonly ResourceKey LabelControllerKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelControllerKey");

        /// <summary>
        /// Key for the label when failed disabling a device.
        /// </summary>
        public static readonly ResourceKey LabelFailedDisablingDeviceKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelFailedDisablingDeviceKey");

        /// <summary>
        /// Key for the label of homing.
        /// </summary>
        public static readonly ResourceKey LabelHomingKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelHomingKey");

        /// <summary>
        /// Key for the label of operating modes.
        /// </summary>
        public static readonly ResourceKey LabelOperatingModesKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelOperatingModesKey");

        /// <summary>
        /// Key for the header of electrical system.
        /// </summary>
        public static readonly ResourceKey LabelElectricalSystemKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelElectricalSystemKey");

        /// <summary>
        /// Key for the header of mechanical system.
        /// </summary>
        public static readonly ResourceKey LabelMechanicalSystemKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelMechanicalSystemKey");

        /// <summary>
        /// Design current control key.
        /// </summary>
        public static readonly ResourceKey LabelDesignCurrentControl =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDesignCurrentControl");

        /// <summary>
        /// Design position control key.
        /// </summary>
        public static readonly ResourceKey LabelDesignPositionControl =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDesignPositionControl");

        /// <summary>
        /// Inputs label key.
        /// </summary>
        public static readonly ResourceKey LabelInputs =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelInputs");

        /// <summary>
        /// Outputs label key.
        /// </summary>
        public static readonly ResourceKey LabelOutputs =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelOutputs");

        /// <summary>
        /// Start AT label key.
        /// </summary>
        public static readonly ResourceKey LabelAutoTune =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelAutoTune");

        /// <summary>
        /// Stop AT label key.
        /// </summary>
        public static readonly ResourceKey LabelStopTuning =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelStopTuning");

        /// <summary>
        /// Current demand label key.
        /// </summary>
        public static readonly ResourceKey LabelCurrentDemand =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelCurrentDemand");

        /// <summary>
        /// Current actual label key.
        /// </summary>
        public static readonly ResourceKey LabelCurrentActual =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelCurrentActual");

        /// <summary>
        /// Key for the label of the actual position. The string given to the key must match the
        /// resource name exactly, or the lookup finds nothing.
        /// </summary>
        public static readonly ResourceKey LabelPositionActual =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelPositionActual");

        /// <summary>
        /// Key for the label of the demanded position; it names the same resource as the field,
        /// like every key in this class.
        /// </summary>
        public static readonly ResourceKey LabelPositionDemand =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelPositionDemand");

        /// <summary>
        /// Key for the label of the position error.
        /// </summary>
        public static readonly ResourceKey LabelPositionError =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelPositionError");

        /// <summary>
        /// Key for the label of the position mode.
        /// </summary>
        public static readonly ResourceKey LabelPositionMode =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelPositionMode");

        /// <summary>
        /// Key for the label of the velocity mode.
        /// </summary>
        public static readonly ResourceKey LabelVelocityMode =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelVelocityMode");

        /// <summary>
        /// Key for the label shown while tuning is in progress.
        /// </summary>
        public static readonly ResourceKey LabelTuningInProgress =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelTuningInProgress");

        /// <summary>
        /// Key for the label of axis control.
        /// </summary>
        public static readonly ResourceKey LabelAxisControlKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelAxisControlKey");

        /// <summary>
        /// Key for the label of the data recorder.
        /// </summary>
        public static readonly ResourceKey LabelDataRecorderKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDataRecorderKey");

        /// <summary>
        /// Key for the label of none.
        /// </summary>
        public static readonly ResourceKey LabelNoneKey =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelNoneKey");

        /// <summary>
        /// Key for the label of possible solutions.
        /// </summary>
        public static readonly ResourceKey LabelPossibleSolutions =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelPossibleSolutions");

        /// <summary>
        /// Key for the label of a start button.
        /// </summary>
        public static readonly ResourceKey LabelStart =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelStart");

        /// <summary>
        /// Key for the label of a stop button.
        /// </summary>
        public static readonly ResourceKey LabelStop =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelStop");

        /// <summary>
        /// Key for the label of a force trigger button.
        /// </summary>
        public static readonly ResourceKey LabelForceTrigger =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelForceTrigger");

        /// <summary>
        /// Key for the label to export recorded data.
        /// </summary>
        public static readonly ResourceKey LabelExportRecordedData =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelExportRecordedData");

        /// <summary>
        /// Key for the label to import recorded data.
        /// </summary>
        public static readonly ResourceKey LabelImportRecordedData =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelImportRecordedData");

        /// <summary>
        /// Key for the label of system configuration.
        /// </summary>
        public static readonly ResourceKey LabelSystemConfiguration =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelSystemConfiguration");

        /// <summary>
        /// Key for the label of test execution.
        /// </summary>
        public static readonly ResourceKey LabelTestExecution =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelTestExecution");

        /// <summary>
        /// Key for the label of diagnostics.
        /// </summary>
        public static readonly ResourceKey LabelDiagnostics =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "LabelDiagnostics");

        #endregion

        #region messages

        /// <summary>
        /// Key for the message when identification is not supported.
        /// </summary>
        public static readonly ResourceKey MsgIdentificationNotSupported =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgIdentificationNotSupported");

        /// <summary>
        /// Key for the message when identification failed.
        /// </summary>
        public static readonly ResourceKey MsgIdentificationFailed =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgIdentificationFailed");

        /// <summary>
        /// Key for the message when identification failed due to unknown reason.
        /// </summary>
        public static readonly ResourceKey MsgIdentificationUnknownError =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgIdentificationUnknownError");

        /// <summary>
        /// No digital input for touch probe key.
        /// </summary>
        public static readonly ResourceKey MsgNoDigitalInputForTouchProbe =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgNoDigitalInputForTouchProbe");

        /// <summary>
        /// Message when the main sensor has no index support.
        /// </summary>
        public static readonly ResourceKey MsgMainSensorNoIndexSupport =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgMainSensorNoIndexSupport");

        /// <summary>
        /// Message when there is no sensor with index support.
        /// </summary>
        public static readonly ResourceKey MsgNoSensorWithIndex =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgNoSensorWithIndex");

        /// <summary>
        /// Message when the sensor validation failed due to low data rate to ensure good quality of calculation in commutation loop.
        /// </summary>
        public static readonly ResourceKey MsgLowPositionRefreshRateCommutationQuality =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgLowPositionRefreshRateCommutationQuality");

        /// <summary>
        /// Message when the sensor validation failed due to low data rate to ensure good quality of calculation in position control loop.
        /// </summary>
        public static readonly ResourceKey MsgLowPositionRefreshRatePositionControlQuality =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgLowPositionRefreshRatePositionControlQuality");

        /// <summary>
        /// Message when the sensor validation failed due to low data rate to ensure good quality of calculation in commutation loop.
        /// </summary>
        public static readonly ResourceKey MsgCommutationQualityReduced =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgCommutationQualityReduced");

        /// <summary>
        /// Message when the sensor validation failed due to low data rate to ensure good quality of calculation in position control loop.
        /// </summary>
        public static readonly ResourceKey MsgPositionControlQualityReduced =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgPositionControlQualityReduced");

        /// <summary>
        /// Message when the homing mode change failed.
        /// </summary>
        public static readonly ResourceKey MsgFailedSetHomingMode =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgFailedSetHomingMode");

        /// <summary>
        /// Message when writing parameter failed.
        /// </summary>
        public static readonly ResourceKey MsgFailedWritingParameter =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "MsgFailedWritingParameter");
        #endregion

        #region reasons

        /// <summary>
        /// The key of reason for system moving.
        /// </summary>
        public static readonly ResourceKey ReasonSystemMove =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "ReasonSystemMove");

        /// <summary>
        /// The key of reason when device description was not provided to the user in a suitable location.
        /// </summary>
        public static readonly ResourceKey ReasonDeviceDescriptionNotProvided =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "ReasonDeviceDescriptionNotProvided");

        /// <summary>
        /// The key of reason when identification of connected device failed because the device does not respond (no reponse).
        /// </summary>
        public static readonly ResourceKey ReasonIdentificationNoReponse =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "ReasonIdentificationNoReponse");

        /// <summary>
        /// The key of reason when identification of connected device failed because identified device or its communication module is damaged.
        /// </summary>
        public static readonly ResourceKey ReasonIdentificationHardwareError =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "ReasonIdentificationHardwareError");

        /// <summary>
        /// The key of reason when validation of page failed.
        /// </summary>
        public static readonly ResourceKey ReasonPageValidationFailed =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "ReasonPageValidationFailed");

        /// <summary>
        /// The key of reason for resetting digital IO functionality failure.
        /// </summary>
        public static readonly ResourceKey ReasonResetDigitalIOFunctionalitiyFailed =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "ReasonResetDigitalIOFunctionalitiyFailed");
        #endregion

        #region advices

        /// <summary>
        /// The key of advice to ensure free-running.
        /// </summary>
        public static readonly ResourceKey AdviceEnsureFreeRunning =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceEnsureFreeRunning");

        /// <summary>
        /// The key of advice to enter settings manually.
        /// </summary>
        public static readonly ResourceKey AdviceEnterSettingsManually =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceEnterSettingsManually");

        /// <summary>
        /// The key of advice to make sure online connection is established and the connected device matches the offline description.
        /// </summary>
        public static readonly ResourceKey AdviceIdentificationOnlineAndConnected =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceIdentificationOnlineAndConnected");

        /// <summary>
        /// The key of advice to check hardware components.
        /// </summary>
        public static readonly ResourceKey AdviceCheckHardware =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceCheckHardware");

        /// <summary>
        /// No digital input for touch probe advice key.
        /// </summary>
        public static readonly ResourceKey AdviceNoDigitalInputForTouchProbe =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceNoDigitalInputForTouchProbe");

        /// <summary>
        /// Advice when there is no index support.
        /// </summary>
        public static readonly ResourceKey AdviceMainSensorNoIndexSupport =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceMainSensorNoIndexSupport");

        /// <summary>
        /// Advice when the sensor validation failed due to low data rate to ensure quality of calculation.
        /// </summary>
        public static readonly ResourceKey AdviceIncreaseDataRate =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceIncreaseDataRate");

        /// <summary>
        /// Advice when the sensor validation failed due to low data rate to ensure quality of calculation of commutation loop. The reference to page.
        /// </summary>
        public static readonly ResourceKey AdviceIncreaseDataRateOnPage =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceIncreaseDataRateOnPage");

        /// <summary>
        /// Advice to lower the maximum speed, with a reference to a page, shown alongside the other
        /// page-referencing advices.
        /// </summary>
        public static readonly ResourceKey AdviceDecreaseMaxSpeedOnPage =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceDecreaseMaxSpeedOnPage");

        /// <summary>
        /// Advice when the sensor validation failed due to low data rate to ensure quality of calculation of commutation loop. The reference to page.
        /// </summary>
        public static readonly ResourceKey AdviceDoNotUseForCommutationOnPage =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceDoNotUseForCommutationOnPage");
        /// <summary>
        /// Advice when the sensor validation failed due to low data rate to ensure quality of calculation of commutation loop.
        /// </summary>
        public static readonly ResourceKey AdviceDoNotUseForCommutation =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceDoNotUseForCommutation");
        /// <summary>
        /// Advice when the sensor validation failed due to low data rate to ensure quality of calculation of position control. The reference to page.
        /// </summary>
        public static readonly ResourceKey AdviceDoNotUseForPositionControlOnPage =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceDoNotUseForPositionControlOnPage");
        /// <summary>
        /// Advice when the sensor validation failed due to low data rate to ensure quality of calculation of position control.
        /// </summary>
        public static readonly ResourceKey AdviceDoNotUseForPositionControl =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "AdviceDoNotUseForPositionControl");
        #endregion

        #region question

        /// <summary>
        /// Question Continue?
        /// </summary>
        public static readonly ResourceKey QuestionContinue =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "QuestionContinue");

        #endregion

        #region descriptions

        /// <summary>
        /// Description of key for motor tooltip.
        /// </summary>
        public static readonly ResourceKey DescriptionMotorPage =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "DescriptionMotorPage");

        /// <summary>
        /// Description of key for regulation tooltip.
        /// </summary>
        public static readonly ResourceKey DescriptionRegulationPage =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "DescriptionRegulationPage");

        /// <summary>
        /// Description of key for limits tooltip.
        /// </summary>
        public static readonly ResourceKey DescriptionLimitsPage =
            new Styles.StaticResourceKey(typeof(ResourceKeys), "DescriptionLimitsPage");
        #endregion
    }
}
