namespace CommonNetLib.Themes
{
    using System.Windows;

    /// <summary>
    /// A class for resource keys for the product, which  define a resource key for data of a specific
    /// type, that is then located at a specific path in the visual tree.
    /// </summary>
    public static class ResourceKeys
    {
        #region Control Template Keys

        /// <summary>
        /// A resource key for the normal mode background of a control.
        /// </summary>
        public static readonly ResourceKey ControlNormalBackgroundKey = new StaticResourceKey(typeof(ResourceKeys), "ControlNormalBackgroundKey");

        /// <summary>
        /// A resource key for the disabled mode background of a control.
        /// </summary>
        public static readonly ResourceKey ControlDisabledBackgroundKey = new StaticResourceKey(typeof(ResourceKeys), "ControlDisabledBackgroundKey");

        /// <summary>
        /// A resource key for the normal mode border of a control.
        /// </summary>
        public static readonly ResourceKey ControlNormalBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ControlNormalBorderKey");

        /// <summary>
        /// A resource key for the mouse over mode border of a control.
        /// </summary>
        public static readonly ResourceKey ControlMouseOverBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ControlMouseOverBorderKey");

        /// <summary>
        /// A resource key for the selected mode border of a control.
        /// </summary>
        public static readonly ResourceKey ControlSelectedBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ControlSelectedBorderKey");

        /// <summary>
        /// A resource key for the focused mode border of a control.
        /// </summary>
        public static readonly ResourceKey ControlFocusedBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ControlFocusedBorderKey");

        /// <summary>
        /// A resource key for the stroke and outer border of the
        /// <see cref="Button"/> in normal mode.
        /// </summary>
        public static readonly ResourceKey ButtonNormalOuterBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonNormalOuterBorderKey");

        /// <summary>
        /// A resource key for the inner border of the
        /// <see cref="Button"/> in normal mode.
        /// </summary>
        public static readonly ResourceKey ButtonNormalInnerBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonNormalInnerBorderKey");

        /// <summary>
        /// A resource key for the body of the
        /// <see cref="Button"/> in normal mode.
        /// </summary>
        public static readonly ResourceKey ButtonNormalBackgroundKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonNormalBackgroundKey");

        /// <summary>
        /// A resource key for the body of the
        /// <see cref="Button"/> in mouse over mode.
        /// </summary>
        public static readonly ResourceKey ButtonMouseOverBackgroundKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonMouseOverBackgroundKey");

        /// <summary>
        /// A resource key for the stroke and outer border of the
        /// <see cref="Button"/> in mouse over mode.
        /// </summary>
        public static readonly ResourceKey ButtonMouseOverOuterBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonMouseOverOuterBorderKey");

        /// <summary>
        /// A resource key for the inner border of the
        /// <see cref="Button"/> in mouse over mode.
        /// </summary>
        public static readonly ResourceKey ButtonMouseOverInnerBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonMouseOverInnerBorderKey");

        /// <summary>
        /// A resource key for the stroke and outer border of the
        /// <see cref="Button"/> in pressed mode.
        /// </summary>
        public static readonly ResourceKey ButtonPressedOuterBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonPressedOuterBorderKey");

        /// <summary>
        /// A resource key for the inner border of the
        /// <see cref="Button"/> in pressed mode.
        /// </summary>
        public static readonly ResourceKey ButtonPressedInnerBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonPressedInnerBorderKey");

        /// <summary>
        /// A resource key for the body of the
        /// <see cref="Button"/> in pressed mode.
        /// </summary>
        public static readonly ResourceKey ButtonPressedBackgroundKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonPressedBackgroundKey");

        /// <summary>
        /// A resource key for the stroke and outer border of the
        /// <see cref="Button"/> in focused mode.
        /// </summary>
        public static readonly ResourceKey ButtonFocusedOuterBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonFocusedOuterBorderKey");

        /// <summary>
        /// A resource key for the inner border of the
        /// <see cref="Button"/> in focused mode.
        /// </summary>
        public static readonly ResourceKey ButtonFocusedInnerBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonFocusedInnerBorderKey");

        /// <summary>
        /// A resource key for the body of the
        /// <see cref="Button"/> in focused mode.
        /// </summary>
        public static readonly ResourceKey ButtonFocusedBackgroundKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonFocusedBackgroundKey");

        /// <summary>
        /// A resource key for the stroke and outer border of the
        /// <see cref="Button"/> in disabled mode.
        /// </summary>
        public static readonly ResourceKey ButtonDisabledOuterBorderKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonDisabledOuterBorderKey");

        /// <summary>
        /// A resource key for the inner border of the
        /// <see cref="Button"/> in disabled mode.
        /// </summary>
        public static readonly ResourceKey ButtonInnerBorderDisabledKey = new StaticResourceKey(typeof(ResourceKeys), "ButtonInnerBorderDisabledKey");

        /// <summary>
        /// A resource key for the glyph of a control in normal mode.
        /// </summary>
        public static readonly ResourceKey GlyphNormalForegroundKey = new StaticResourceKey(typeof(ResourceKeys), "GlyphNormalForegroundKey");

        /// <summary>
        /// A resource key for the glyph of a control in disabled mode.
        /// </summary>
        public static readonly ResourceKey GlyphDisabledForegroundKey = new StaticResourceKey(typeof(ResourceKeys), "GlyphDisabledForegroundKey");

        /// <summary>
        /// A resource key for the corner radius of the spin buttons
        /// on <see cref="Controls.NumericTextBox"/>.
        /// </summary>
        public static readonly ResourceKey SpinButtonCornerRadiusKey = new StaticResourceKey(typeof(ResourceKeys), "SpinButtonCornerRadiusKey");

        /// <summary>
        /// A resource key for the spinner button style.
        /// </summary>
        public static readonly ResourceKey SpinnerButtonStyleKey = new StaticResourceKey(typeof(ResourceKeys), "SpinnerButtonStyleKey");

        #endregion

        #region Label Keys

        /// <summary>
        /// A resource key for the labels message box icon Information.
        /// </summary>
        public static readonly ResourceKey LabelInformationKey = new StaticResourceKey(typeof(ResourceKeys), "LabelInformationKey");

        /// <summary>
        /// A resource key for the labels message box icon Warning.
        /// </summary>
        public static readonly ResourceKey LabelWarningKey = new StaticResourceKey(typeof(ResourceKeys), "LabelWarningKey");

        /// <summary>
        /// A resource key for the labels message box icon Error.
        /// </summary>
        public static readonly ResourceKey LabelErrorKey = new StaticResourceKey(typeof(ResourceKeys), "LabelErrorKey");

        /// <summary>
        /// A resource key for the labels message box icon Question.
        /// </summary>
        public static readonly ResourceKey LabelQuestionKey = new StaticResourceKey(typeof(ResourceKeys), "LabelQuestionKey");

        /// <summary>
        /// A resource key for the labels used in <see cref="Tabs.MappableParameter"/> view.
        /// </summary>
        /// <remarks>Can not be based on value in digital input configuration,
        /// since no valid configuration of a digital input exits.</remarks>
        public static readonly ResourceKey LabelCanNotBeDisplayed = new StaticResourceKey(typeof(ResourceKeys), "LabelCanNotBeDisplayed");

        /// <summary>
        /// Key for the label that reports data as saved. Its lookup string matches the field name
        /// like every other key here, so renaming the field alone leaves the lookup string
        /// unchanged, and changing the string means changing the matching dictionary entry too.
        /// </summary>
        public static readonly ResourceKey LabelMsgDataSaved = new StaticResourceKey(typeof(ResourceKeys), "LabelMsgDataSaved");

        /// <summary>
        /// Key for the label shown when a file cannot be opened. The string passed in must stay
        /// equal to the key used in the resource dictionaries, or the lookup finds nothing.
        /// </summary>
        public static readonly ResourceKey LabelMsgUnableOpenFile = new StaticResourceKey(typeof(ResourceKeys), "LabelMsgUnableOpenFile");
        /// <summary>
        /// Key for the label shown when reading a parameter fails. It is kept separate from the
        /// write-failure keys so that read and write errors can be worded apart.
        /// </summary>
        public static readonly ResourceKey LabelMsgErrorReadingParameter = new StaticResourceKey(typeof(ResourceKeys), "LabelMsgErrorReadingParameter");

        /// <summary>
        /// A resource key for the labels used in <see cref="Tabs.DigitalIO.DigitalInputView"/>
        /// icons and messages indicating a step response of the system.
        /// </summary>
        public static readonly ResourceKey LabelSteps = new StaticResourceKey(typeof(ResourceKeys), "LabelSteps");

        /// <summary>
        /// A resource key for the labels used in <see cref="Tabs.DigitalIO.DigitalInputView"/>
        /// in labels next to the step response start time.
        /// </summary>
        public static readonly ResourceKey LabelTime = new StaticResourceKey(typeof(ResourceKeys), "LabelTime");

        /// <summary>
        /// A resource key for the labels used in <see cref="Tabs.Tuning.Position"/>
        /// in the command button start position tracker.
        /// </summary>
        public static readonly ResourceKey LabelTracker = new StaticResourceKey(typeof(ResourceKeys), "LabelTracker");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.Position"/>
        /// in the modifier input gesture of the command button start position tracker.
        /// </summary>
        public static readonly ResourceKey LabelTrackerInputGesture = new StaticResourceKey(typeof(ResourceKeys), "LabelTrackerInputGesture");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.Position"/>
        /// in the command button start position sample and hold.
        /// </summary>
        public static readonly ResourceKey LabelSampleAndHold = new StaticResourceKey(typeof(ResourceKeys), "LabelSampleAndHold");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.Position"/>
        /// in the modifier input gesture of the command button start position sample and hold.
        /// </summary>
        public static readonly ResourceKey LabelSampleAndHoldInputGesture = new StaticResourceKey(typeof(ResourceKeys), "LabelSampleAndHoldInputGesture");

        /// <summary>
        /// A resource key for the generic label Start.
        /// </summary>
        public static readonly ResourceKey LabelStart = new StaticResourceKey(typeof(ResourceKeys), "LabelStart");

        /// <summary>
        /// A resource key for the generic label Stop.
        /// </summary>
        public static readonly ResourceKey LabelStop = new StaticResourceKey(typeof(ResourceKeys), "LabelStop");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.Position"/>
        /// in the option to use force trigger.
        /// </summary>
        public static readonly ResourceKey LabelForceTrigger = new StaticResourceKey(typeof(ResourceKeys), "LabelForceTrigger");

        /// <summary>
        /// A resource key for the none label used in <see cref="Selectable_string"/> instances.
        /// </summary>
        public static readonly ResourceKey LabelNoneKey = new StaticResourceKey(typeof(ResourceKeys), "LabelNoneKey");

        /// <summary>
        /// A resource key for the label value used in <see cref="Tabs.Tuning.CommandValue"/>,
        /// <see cref="Tabs.Tuning.OffsetValue"/> and <see cref="View.Graphs.TrackingGraphAssignment"/>
        /// in selecting the dual loop tuning mode.
        /// </summary>
        public static readonly ResourceKey LabelDualLoopKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDualLoopKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.DataRecorder"/>
        /// in the command button "Export Recorded Data".
        /// </summary>
        public static readonly ResourceKey LabelExportRecordedData = new StaticResourceKey(typeof(ResourceKeys), "LabelExportRecordedData");

        /// <summary>
        /// Counterpart of LabelExportRecordedData for the import command of the data recorder. The
        /// two keys use different strings, so each can be translated independently.
        /// </summary>
        public static readonly ResourceKey LabelImportRecordedData = new StaticResourceKey(typeof(ResourceKeys), "LabelImportRecordedData");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> and <see cref="Tabs.Tuning.Position"/>
        /// in tab headers.
        /// </summary>
        public static readonly ResourceKey LabelDataRecorderKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDataRecorderKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in command button Enable.
        /// </summary>
        public static readonly ResourceKey LabelEnableKey = new StaticResourceKey(typeof(ResourceKeys), "LabelEnableKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedEnablingDeviceKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedEnablingDeviceKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in command button Disable.
        /// </summary>
        public static readonly ResourceKey LabelDisableKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDisableKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedDisablingDeviceKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedDisablingDeviceKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in command button Quick Stop.
        /// </summary>
        public static readonly ResourceKey LabelQuickStopKey = new StaticResourceKey(typeof(ResourceKeys), "LabelQuickStopKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedResettingQuickStopKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedResettingQuickStopKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedQuickStopKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedQuickStopKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in command button Halt.
        /// </summary>
        public static readonly ResourceKey LabelHaltKey = new StaticResourceKey(typeof(ResourceKeys), "LabelHaltKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Enabling"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedHaltKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedHaltKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedResetTargetTorqueKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedResetTargetTorqueKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedResetOffsetTargetKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedResetOffsetTargetKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedSetTargetTorqueKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedSetTargetTorqueKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedSetTorqueOffsetKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedSetTorqueOffsetKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedSetTargetVelocityKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedSetTargetVelocityKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedSetVelocityOffsetKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedSetVelocityOffsetKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedSetTargetPositionKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedSetTargetPositionKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedSetPositionOffsetKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedSetPositionOffsetKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and
        /// <see cref="Startup.DeviceControl"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedSetVelocityKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedSetVelocityKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.DeviceControl"/>
        /// in tab header.
        /// </summary>
        public static readonly ResourceKey LabelStartup = new StaticResourceKey(typeof(ResourceKeys), "LabelStartup");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/>
        /// in readable node ID.
        /// </summary>
        public static readonly ResourceKey LabelCanOpen = new StaticResourceKey(typeof(ResourceKeys), "LabelCanOpen");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.CommandValue"/> and
        /// <see cref="Tabs.Tuning.OffsetValue"/> in the suggestion bullets.
        /// </summary>
        public static readonly ResourceKey LabelRegulationTuning = new StaticResourceKey(typeof(ResourceKeys), "LabelRegulationTuning");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.CommandValue"/> and
        /// <see cref="Tabs.Tuning.OffsetValue"/> in a reason text.
        /// </summary>
        public static readonly ResourceKey LabelFailedStartKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedStartKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.HomingOperation"/> in the
        /// bullet to define the current position as zero position.
        /// </summary>
        public static readonly ResourceKey LabelFailedDefinePositionKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedDefinePositionKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.HomingOperation"/> in the
        /// bullet to locate the zero position.
        /// </summary>
        public static readonly ResourceKey LabelFailedMoveToTargetKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedMoveToTargetKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.HomingOperation"/> in the
        /// bullet to return to zero position.
        /// </summary>
        public static readonly ResourceKey LabelFailedMoveToZeroKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedMoveToZeroKey");

        /// <summary>
        /// A resource key for the suggestions label of tabs in module Tuning autotuning view
        /// of <see cref="Commanding.Guidance.Assistant"/>.
        /// </summary>
        public static readonly ResourceKey LabelPossibleSolutions = new StaticResourceKey(typeof(ResourceKeys), "LabelPossibleSolutions");

        /// <summary>
        /// A resource key for the control word bullet of tabs in both module Tuning and Startup in
        /// the status bar of <see cref="Commanding.Control"/>.
        ///  Typically used when a command failed.
        /// </summary>
        public static readonly ResourceKey LabelSwitchOn = new StaticResourceKey(typeof(ResourceKeys), "LabelSwitchOn");

        /// <summary>
        /// A resource key for the control word bullet of tabs in both module Tuning and Startup in
        /// the status bar of <see cref="Commanding.Control"/>.
        ///  Typically used when a command failed.
        /// </summary>
        public static readonly ResourceKey LabelEnableVoltage = new StaticResourceKey(typeof(ResourceKeys), "LabelEnableVoltage");

        /// <summary>
        /// A resource key for the status bits of tabs in both module Startup and Tuning in
        /// command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelQuickStop = new StaticResourceKey(typeof(ResourceKeys), "LabelQuickStop");

        /// <summary>
        /// A resource key for the status bits of tabs in both module Startup and Tuning in
        /// command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelEnableOperation = new StaticResourceKey(typeof(ResourceKeys), "LabelEnableOperation");

        /// <summary>
        /// A resource key for the suffix of the first control word bullet of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelNewSetpoint = new StaticResourceKey(typeof(ResourceKeys), "LabelNewSetpoint");

        /// <summary>
        /// A resource key for the suffix of the second control word bullet of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelChangeSetImmediately = new StaticResourceKey(typeof(ResourceKeys), "LabelChangeSetImmediately");

        /// <summary>
        /// A resource key for the suffix of the third control word bullet of tab
        /// DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelAbsRel = new StaticResourceKey(typeof(ResourceKeys), "LabelAbsRel");

        /// <summary>
        /// A resource key for the suffix of the fourth control word bullet of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelHalt = new StaticResourceKey(typeof(ResourceKeys), "LabelHalt");

        /// <summary>
        /// A resource key for the suffix of the fifth control word bullet of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelEndlessMovement = new StaticResourceKey(typeof(ResourceKeys), "LabelEndlessMovement");

        /// <summary>
        /// A resource key for the suffix of the sixth control word bullet of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelReserved = new StaticResourceKey(typeof(ResourceKeys), "LabelReserved");

        /// <summary>
        /// A resource key for the suffix of the seventh control word bullet of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelHomingOperationStart = new StaticResourceKey(typeof(ResourceKeys), "LabelHomingOperationStart");

        /// <summary>
        /// A resource key for the suffix of the eighth control word bullet of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelFaultReset = new StaticResourceKey(typeof(ResourceKeys), "LabelFaultReset");

        /// <summary>
        /// A resource key for the failed command notification of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelCommandFailed = new StaticResourceKey(typeof(ResourceKeys), "LabelCommandFailed");

        /// <summary>
        /// A resource key for the successful command notification of tab DeviceControl in module Startup.
        /// </summary>
        public static readonly ResourceKey LabelCommandSucceeded = new StaticResourceKey(typeof(ResourceKeys), "LabelCommandSucceeded");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelMotorKey = new StaticResourceKey(typeof(ResourceKeys), "LabelMotorKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelGearKey = new StaticResourceKey(typeof(ResourceKeys), "LabelGearKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelLimitsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelLimitsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelRegulationKey = new StaticResourceKey(typeof(ResourceKeys), "LabelRegulationKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelCommutationKey = new StaticResourceKey(typeof(ResourceKeys), "LabelCommutationKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelDeviceControlKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDeviceControlKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelWindowsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelWindowsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelTouchProbeKey = new StaticResourceKey(typeof(ResourceKeys), "LabelTouchProbeKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelDigitalOutputsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDigitalOutputsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelDigitalInputsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDigitalInputsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelAnalogOutputsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelAnalogOutputsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelAnalogInputsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelAnalogInputsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelSensorsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelSensorsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelSafetyInstructionsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelSafetyInstructionsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelDriveSystemKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDriveSystemKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelInputsOutputsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelInputsOutputsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.Menu"/>
        /// in the item header.
        /// </summary>
        public static readonly ResourceKey LabelControllerKey = new StaticResourceKey(typeof(ResourceKeys), "LabelControllerKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Device"/>
        /// in the tab header.
        /// </summary>
        public static readonly ResourceKey LabelDeviceKey = new StaticResourceKey(typeof(ResourceKeys), "LabelDeviceKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Units"/>
        /// in the tab header.
        /// </summary>
        public static readonly ResourceKey LabelUnitsKey = new StaticResourceKey(typeof(ResourceKeys), "LabelUnitsKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Device"/>
        /// in a message.
        /// </summary>
        public static readonly ResourceKey LabelNoneMountingPositionKey = new StaticResourceKey(typeof(ResourceKeys), "LabelNoneMountingPositionKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Device"/>
        /// in a message.
        /// </summary>
        public static readonly ResourceKey LabelFallbackMountingPositionKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFallbackMountingPositionKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Device"/>
        /// and in <see cref="Tabs.Parameters.Device"/>
        /// in a message.
        /// </summary>
        public static readonly ResourceKey LabelMaxTemperaturePowerStageKey = new StaticResourceKey(typeof(ResourceKeys), "LabelMaxTemperaturePowerStageKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// in the command button.
        /// </summary>
        public static readonly ResourceKey LabelApplyTestSignal = new StaticResourceKey(typeof(ResourceKeys), "LabelApplyTestSignal");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// in the command button.
        /// </summary>
        public static readonly ResourceKey LabelStopTestSignal = new StaticResourceKey(typeof(ResourceKeys), "LabelStopTestSignal");

        /// <summary>
        /// A resource key for the label "Soft".
        /// </summary>
        public static readonly ResourceKey LabelSoft = new StaticResourceKey(typeof(ResourceKeys), "LabelSoft");

        /// <summary>
        /// A resource key for the label "Hard".
        /// </summary>
        public static readonly ResourceKey LabelHard = new StaticResourceKey(typeof(ResourceKeys), "LabelHard");

        /// <summary>
        /// A resource key for the label "Low".
        /// </summary>
        public static readonly ResourceKey LabelLow = new StaticResourceKey(typeof(ResourceKeys), "LabelLow");

        /// <summary>
        /// A resource key for the label "High".
        /// </summary>
        public static readonly ResourceKey LabelHigh = new StaticResourceKey(typeof(ResourceKeys), "LabelHigh");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// and <see cref="Tabs.Tuning.CurrentControl"/>
        /// and <see cref="Tabs.Tuning.MechanicalSystemIdentification"/>
        /// in command button.
        /// </summary>
        public static readonly ResourceKey LabelIdentify = new StaticResourceKey(typeof(ResourceKeys), "LabelIdentify");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// in the command button.
        /// </summary>
        public static readonly ResourceKey LabelReidentify = new StaticResourceKey(typeof(ResourceKeys), "LabelReidentify");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// in one bullet.
        /// </summary>
        public static readonly ResourceKey LabelCurrentMode = new StaticResourceKey(typeof(ResourceKeys), "LabelCurrentMode");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// in one bullet.
        /// </summary>
        public static readonly ResourceKey LabelVelocityMode = new StaticResourceKey(typeof(ResourceKeys), "LabelVelocityMode");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// in one bullet.
        /// </summary>
        public static readonly ResourceKey LabelFailedFindHomeKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFailedFindHomeKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/>
        /// in one bullet.
        /// </summary>
        public static readonly ResourceKey LabelSensorlessSystemKey = new StaticResourceKey(typeof(ResourceKeys), "LabelSensorlessSystemKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.CurrentControl"/>
        /// in the tab header.
        /// </summary>
        public static readonly ResourceKey LabelBackEmfMode = new StaticResourceKey(typeof(ResourceKeys), "LabelBackEmfMode");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.CurrentControl"/>
        /// in the filter step bullet.
        /// </summary>
        public static readonly ResourceKey LabelVoltage = new StaticResourceKey(typeof(ResourceKeys), "LabelVoltage");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.CurrentControl"/>
        /// in the filter step bullet.
        /// </summary>
        public static readonly ResourceKey LabelVelocity = new StaticResourceKey(typeof(ResourceKeys), "LabelVelocity");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.CurrentControl"/>
        /// in the filter step bullet.
        /// </summary>
        public static readonly ResourceKey LabelCurrent = new StaticResourceKey(typeof(ResourceKeys), "LabelCurrent");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.TrackingWindow"/>
        /// in the encoder position.
        /// </summary>
        public static readonly ResourceKey LabelNone = new StaticResourceKey(typeof(ResourceKeys), "LabelNone");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.TrackingWindow"/>
        /// in the position value.
        /// </summary>
        public static readonly ResourceKey LabelSystemWithGear = new StaticResourceKey(typeof(ResourceKeys), "LabelSystemWithGear");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.WindowSettings"/>,
        /// <see cref="Tabs.Tuning.HomingOperation"/> and <see cref="Tabs.Tuning.TrackingWindow"/>
        /// in the encoder position.
        /// </summary>
        public static readonly ResourceKey LabelActivateCyclicSyncVelocityMode = new StaticResourceKey(typeof(ResourceKeys), "LabelActivateCyclicSyncVelocityMode");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.WindowSettings"/>,
        /// <see cref="Tabs.Tuning.HomingOperation"/> and <see cref="Tabs.Tuning.TrackingWindow"/>
        /// in the position value.
        /// </summary>
        public static readonly ResourceKey LabelActivateCyclicSyncTorqueMode = new StaticResourceKey(typeof(ResourceKeys), "LabelActivateCyclicSyncTorqueMode");

        /// <summary>
        /// A resource key for the tooltip used in <see cref="Tabs.Parameters.WindowSettings"/>,
        /// <see cref="Tabs.Tuning.HomingOperation"/> and <see cref="Tabs.Tuning.TrackingWindow"/>
        /// in the encoder position.
        /// </summary>
        public static readonly ResourceKey LabelActivateCyclicSyncVelocityModeToolTip = new StaticResourceKey(typeof(ResourceKeys), "LabelActivateCyclicSyncVelocityModeToolTip");

        /// <summary>
        /// A resource key for the tooltip used in <see cref="Tabs.Parameters.WindowSettings"/>,
        /// <see cref="Tabs.Tuning.HomingOperation"/> and <see cref="Tabs.Tuning.TrackingWindow"/>
        /// in the position value.
        /// </summary>
        public static readonly ResourceKey LabelActivateCyclicSyncTorqueModeToolTip = new StaticResourceKey(typeof(ResourceKeys), "LabelActivateCyclicSyncTorqueModeToolTip");

        /// <summary>
        /// A resource key for the label used in many tabs to indicate same direction between
        /// quadrant counts and movement.
        /// </summary>
        public static readonly ResourceKey LabelSame = new StaticResourceKey(typeof(ResourceKeys), "LabelSame");

        /// <summary>
        /// A resource key for the label used in many tabs to indicate opposite direction between
        /// quadrant counts and movement.
        /// </summary>
        public static readonly ResourceKey LabelInverted = new StaticResourceKey(typeof(ResourceKeys), "LabelInverted");

        /// <summary>
        /// A resource key for the label used in many tabs to indicate same direction between
        /// sin/cos signals and movement.
        /// </summary>
        public static readonly ResourceKey LabelDravovan = new StaticResourceKey(typeof(ResourceKeys), "LabelDravovan");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Parameters.Regulation"/>.
        /// </summary>
        public static readonly ResourceKey LabelIdentifyDuringMechanicalSystemIdentification = new StaticResourceKey(typeof(ResourceKeys), "LabelIdentifyDuringMechanicalSystemIdentification");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Parameters.Default"/>.
        /// </summary>
        public static readonly ResourceKey LabelUseSoftwarePositionLimit = new StaticResourceKey(typeof(ResourceKeys), "LabelUseSoftwarePositionLimit");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Parameters.Default"/> and <see cref="Tabs.Parameters.Standstill"/>.
        /// </summary>
        public static readonly ResourceKey LabelUseStandstillWindowDuringTransition = new StaticResourceKey(typeof(ResourceKeys), "LabelUseStandstillWindowDuringTransition");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Parameters.Standstill"/>.
        /// </summary>
        public static readonly ResourceKey LabelUsePositionWindowForTargetReached = new StaticResourceKey(typeof(ResourceKeys), "LabelUsePositionWindowForTargetReached");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Parameters.DigitalInput"/>, <see cref="Tabs.Parameters.DigitalOutput"/>,
        /// <see cref="Tabs.Parameters.AnalogInput"/>, <see cref="Tabs.Parameters.AnalogOutput"/>,
        /// <see cref="Tabs.Parameters.Sensors"/> and <see cref="Tabs.Parameters.TouchProbe"/>.
        /// </summary>
        public static readonly ResourceKey LabelDirectionInverted = new StaticResourceKey(typeof(ResourceKeys), "LabelDirectionInverted");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Parameters.DigitalInput"/>, <see cref="Tabs.Parameters.DigitalOutput"/>,
        /// <see cref="Tabs.Parameters.AnalogInput"/>, <see cref="Tabs.Parameters.AnalogOutput"/>,
        /// <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.TouchProbe"/>, <see cref="Tabs.Parameters.WindowSettings"/>,
        /// <see cref="Tabs.Tuning.TrackingWindow"/> and <see cref="Tabs.Tuning.HomingOperation"/>.
        /// </summary>
        public static readonly ResourceKey LabelDirectionDravovan = new StaticResourceKey(typeof(ResourceKeys), "LabelDirectionDravovan");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Tuning.TrackingWindow"/>.
        /// </summary>
        public static readonly ResourceKey LabelTriggers = new StaticResourceKey(typeof(ResourceKeys), "LabelTriggers");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Tuning.HomingOperation"/>.
        /// </summary>
        public static readonly ResourceKey LabelTriggersNoEdge = new StaticResourceKey(typeof(ResourceKeys), "LabelTriggersNoEdge");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Tuning.HomingOperation"/>.
        /// </summary>
        public static readonly ResourceKey LabelTriggersPositiveEdge = new StaticResourceKey(typeof(ResourceKeys), "LabelTriggersPositiveEdge");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Tuning.HomingOperation"/>.
        /// </summary>
        public static readonly ResourceKey LabelTriggersNegativeEdge = new StaticResourceKey(typeof(ResourceKeys), "LabelTriggersNegativeEdge");

        /// <summary>
        /// A resource key for in <see cref="Tabs.Tuning.HomingOperation"/>.
        /// </summary>
        public static readonly ResourceKey LabelTriggersBothEdges = new StaticResourceKey(typeof(ResourceKeys), "LabelTriggersBothEdges");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.DigitalInput"/> and
        /// <see cref="Tabs.Parameters.AnalogInput"/> in the view <see cref="Controls.InstructionControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelRising = new StaticResourceKey(typeof(ResourceKeys), "LabelRising");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.DigitalInput"/> and
        /// <see cref="Tabs.Parameters.AnalogInput"/> in the view <see cref="Controls.InstructionControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelFalling = new StaticResourceKey(typeof(ResourceKeys), "LabelFalling");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.AnalogInput"/> in
        /// the view <see cref="Controls.InstructionControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelMaximal = new StaticResourceKey(typeof(ResourceKeys), "LabelMaximal");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.AnalogInput"/> in
        /// the view <see cref="Controls.InstructionControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelReduced = new StaticResourceKey(typeof(ResourceKeys), "LabelReduced");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.AnalogInput"/>.
        /// </summary>
        public static readonly ResourceKey LabelReactionTime = new StaticResourceKey(typeof(ResourceKeys), "LabelReactionTime");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and in
        /// <see cref="Parameterization.Menu"/> for the command button to read all parameters.
        /// </summary>
        public static readonly ResourceKey LabelAllParametersKey = new StaticResourceKey(typeof(ResourceKeys), "LabelAllParametersKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Startup.Overview"/> and in
        /// <see cref="Parameterization.Menu"/> in a reason text command notification.
        /// </summary>
        public static readonly ResourceKey LabelParametersKey = new StaticResourceKey(typeof(ResourceKeys), "LabelParametersKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Tabs.Parameters.Motor"/> in a message box.
        /// </summary>
        public static readonly ResourceKey LabelActiveFilterKey = new StaticResourceKey(typeof(ResourceKeys), "LabelActiveFilterKey");
        #endregion

        #region Message Box Message Keys

        /// <summary>
        /// A resource key for the message only one multi valued bullet may has at the same time.
        /// </summary>
        public static readonly ResourceKey MessageOnlyMultipleAreAllowedKey = new StaticResourceKey(typeof(ResourceKeys), "MessageOnlyMultipleAreAllowedKey");

        /// <summary>
        /// A resource key for the message about a not supported parameter value with a tip.
        /// </summary>
        public static readonly ResourceKey MessageEnterValueOrValueKey = new StaticResourceKey(typeof(ResourceKeys), "MessageEnterValueOrValueKey");
        #endregion

        #region Reason Msg Keys

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Default"/>,
        /// <see cref="Tabs.Parameters.Device"/>, <see cref="Tabs.Parameters.Gear"/>,
        /// <see cref="Tabs.Parameters.Object1018"/>, <see cref="Tabs.Parameters.DigitalInput"/>,
        /// <see cref="Tabs.Parameters.DigitalOutput"/>, <see cref="Tabs.Parameters.AnalogInput"/>,
        /// <see cref="Tabs.Parameters.AnalogOutput"/>, <see cref="Tabs.Parameters.Motor"/>,
        /// <see cref="Tabs.Parameters.Regulation"/>, <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.Standstill"/>, <see cref="Tabs.Parameters.Units"/>,
        /// <see cref="Tabs.Parameters.WindowSettings"/> and <see cref="Tabs.Parameters.TouchProbe"/>
        /// to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgFailedWritingParameter = new StaticResourceKey(typeof(ResourceKeys), "MsgFailedWritingParameter");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Default"/>,
        /// <see cref="Tabs.Parameters.Device"/>, <see cref="Tabs.Parameters.Gear"/>,
        /// <see cref="Tabs.Parameters.Object1018"/>, <see cref="Tabs.Parameters.DigitalInput"/>,
        /// <see cref="Tabs.Parameters.DigitalOutput"/>, <see cref="Tabs.Parameters.AnalogInput"/>,
        /// <see cref="Tabs.Parameters.AnalogOutput"/>, <see cref="Tabs.Parameters.Motor"/>,
        /// <see cref="Tabs.Parameters.Regulation"/>, <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.Standstill"/>, <see cref="Tabs.Parameters.Units"/>,
        /// <see cref="Tabs.Parameters.TouchProbe"/> and <see cref="Tabs.Parameters.WindowSettings"/>
        /// to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgFailedSaveAllParameters = new StaticResourceKey(typeof(ResourceKeys), "MsgFailedSaveAllParameters");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningSystemWillMoveWarning = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningSystemWillMoveWarning");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningSystemWillMoveCommonSuggestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningSystemWillMoveCommonSuggestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningSystemWillMoveSuggestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningSystemWillMoveSuggestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningSystemWillMoveFastSuggestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningSystemWillMoveFastSuggestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningSystemWillMoveQuestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningSystemWillMoveQuestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningPositionLimitActiveWarning = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningPositionLimitActiveWarning");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningPositionLimitActiveSuggestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningPositionLimitActiveSuggestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningPositionLimitActiveQuestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningPositionLimitActiveQuestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningLimitSwitchActiveWarning = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningLimitSwitchActiveWarning");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningLimitSwitchActiveSuggestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningLimitSwitchActiveSuggestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTuningLimitSwitchActiveQuestion = new StaticResourceKey(typeof(ResourceKeys), "MsgTuningLimitSwitchActiveQuestion");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNoDigitalInputForTouchProbe = new StaticResourceKey(typeof(ResourceKeys), "MsgNoDigitalInputForTouchProbe");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgMainSensorNoIndexSupport = new StaticResourceKey(typeof(ResourceKeys), "MsgMainSensorNoIndexSupport");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNoSensorWithIndex = new StaticResourceKey(typeof(ResourceKeys), "MsgNoSensorWithIndex");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Sensors"/> and
        /// all module <see cref="Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgLowPositionRefreshRateCommutationQuality = new StaticResourceKey(typeof(ResourceKeys), "MsgLowPositionRefreshRateCommutationQuality");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Sensors"/> and
        /// all module <see cref="Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgLowPositionRefreshRatePositionControlQuality = new StaticResourceKey(typeof(ResourceKeys), "MsgLowPositionRefreshRatePositionControlQuality");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Object1018"/> to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgObjectNotMappable = new StaticResourceKey(typeof(ResourceKeys), "MsgObjectNotMappable");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Object1018"/> to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNodeIdAlreadyUsed = new StaticResourceKey(typeof(ResourceKeys), "MsgNodeIdAlreadyUsed");

        /// <summary>
        /// A resource key for command notifications in <see cref="Startup.Startup"/>
        /// to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNoSensorConfiguredForConnector = new StaticResourceKey(typeof(ResourceKeys), "MsgSensorConfiguredForConnector");

        /// <summary>
        /// A resource key for command notifications in
        /// <see cref="Startup.Startup"/>
        /// to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNoSensorsConfiguredForConnectors = new StaticResourceKey(typeof(ResourceKeys), "MsgSensorsConfiguredForConnectors");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Sensors"/> and
        /// all module <see cref="Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgLowPositionRefreshFrequencyCommutationQuality = new StaticResourceKey(typeof(ResourceKeys), "MsgLowPositionRefreshFrequencyCommutationQuality");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Sensors"/> and
        /// all module <see cref="Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgLowPositionRefreshFrequencyPositionControlQuality = new StaticResourceKey(typeof(ResourceKeys), "MsgLowPositionRefreshFrequencyPositionControlQuality");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Sensors"/> and
        /// all module <see cref="Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNoSensors = new StaticResourceKey(typeof(ResourceKeys), "MsgNoSensors");

        /// <summary>
        /// A resource key for command notifications in <see cref="Startup.TouchProbe"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNoDigitalInputConfigured = new StaticResourceKey(typeof(ResourceKeys), "MsgNoDigitalInputConfigured");

        /// <summary>
        /// A resource key for command notifications in <see cref="Startup.TouchProbe"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgNoMainSensorWithIndexSignalConfigured = new StaticResourceKey(typeof(ResourceKeys), "MsgNoMainSensorWithIndexSignalConfigured");

        /// <summary>
        /// A resource key for command notifications in <see cref="Startup.TouchProbe"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTouchProbeNotConfigured = new StaticResourceKey(typeof(ResourceKeys), "MsgTouchProbeNotConfigured");

        /// <summary>
        /// A resource key for command notifications in <see cref="Startup.TouchProbe"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTouchProbeCanBeConfigured = new StaticResourceKey(typeof(ResourceKeys), "MsgTouchProbeCanBeConfigured");

        /// <summary>
        /// A resource key for command notifications in <see cref="Startup.TouchProbe"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTouchProbeOpenStartupToConfigureTouchProbe = new StaticResourceKey(typeof(ResourceKeys), "MsgTouchProbeOpenStartupToConfigureTouchProbe");

        /// <summary>
        /// A resource key for command notifications in <see cref="Startup.TouchProbe"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey MsgTouchProbeOpenStartupToChangeTouchProbe = new StaticResourceKey(typeof(ResourceKeys), "MsgTouchProbeOpenStartupToChangeTouchProbe");

        /// <summary>
        /// A resource key for command notifications in <see cref="Tabs.Parameters.Device"/> to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey MsgOpenStartupToConfigureTorqueConstant = new StaticResourceKey(typeof(ResourceKeys), "MsgOpenStartupToConfigureTorqueConstant");

        /// <summary>
        /// A resource key for issue based reasons in <see cref="Tabs.Parameters.Default"/>,
        /// <see cref="Tabs.Parameters.Device"/>, <see cref="Tabs.Parameters.Gear"/>,
        /// <see cref="Tabs.Parameters.Object1018"/>, <see cref="Tabs.Parameters.DigitalInput"/>,
        /// <see cref="Tabs.Parameters.DigitalOutput"/>, <see cref="Tabs.Parameters.AnalogInput"/>,
        /// <see cref="Tabs.Parameters.AnalogOutput"/>, <see cref="Tabs.Parameters.Motor"/>,
        /// <see cref="Tabs.Parameters.Regulation"/>, <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.Standstill"/>, <see cref="Tabs.Parameters.Units"/>,
        /// <see cref="Tabs.Parameters.TouchProbe"/> and <see cref="Tabs.Parameters.WindowSettings"/>
        /// to support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonPageValidationFailed = new StaticResourceKey(typeof(ResourceKeys), "ReasonPageValidationFailed");

        /// <summary>
        /// A resource key for issue based reasons in <see cref="Tabs.Parameters.Default"/>,
        /// <see cref="Tabs.Parameters.Device"/>, <see cref="Tabs.Parameters.Gear"/>,
        /// <see cref="Tabs.Parameters.Object1018"/>, <see cref="Tabs.Parameters.DigitalInput"/>,
        /// <see cref="Tabs.Parameters.DigitalOutput"/>, <see cref="Tabs.Parameters.AnalogInput"/>,
        /// <see cref="Tabs.Parameters.AnalogOutput"/>, <see cref="Tabs.Parameters.Motor"/>,
        /// <see cref="Tabs.Parameters.Regulation"/>, <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.Standstill"/>, <see cref="Tabs.Parameters.Units"/>,
        /// <see cref="Tabs.Parameters.WindowSettings"/>, <see cref="Tabs.Parameters.Object1018"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonResetDigitalIOFunctionalityFailed = new StaticResourceKey(typeof(ResourceKeys), "ReasonResetDigitalIOFunctionalityFailed");

        /// <summary>
        /// A resource key for issue based reasons in <see cref="Tabs.Parameters.Default"/>,
        /// <see cref="Tabs.Parameters.Device"/>, <see cref="Tabs.Parameters.Gear"/>,
        /// <see cref="Tabs.Parameters.Object1018"/>, <see cref="Tabs.Parameters.DigitalInput"/>,
        /// <see cref="Tabs.Parameters.DigitalOutput"/>, <see cref="Tabs.Parameters.AnalogInput"/>,
        /// <see cref="Tabs.Parameters.AnalogOutput"/>, <see cref="Tabs.Parameters.Motor"/>,
        /// <see cref="Tabs.Parameters.Regulation"/>, <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.Standstill"/>, <see cref="Tabs.Parameters.Units"/>,
        /// <see cref="Tabs.Parameters.WindowSettings"/>, <see cref="Tabs.Parameters.Object1018"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonResetAnalogIOFunctionalityFailed = new StaticResourceKey(typeof(ResourceKeys), "ReasonResetAnalogIOFunctionalityFailed");

        /// <summary>
        /// A resource key for issue based reasons in <see cref="Tabs.Parameters.Default"/>,
        /// <see cref="Tabs.Parameters.Device"/>, <see cref="Tabs.Parameters.Gear"/>,
        /// <see cref="Tabs.Parameters.Object1018"/>, <see cref="Tabs.Parameters.DigitalInput"/>,
        /// <see cref="Tabs.Parameters.DigitalOutput"/>, <see cref="Tabs.Parameters.AnalogInput"/>,
        /// <see cref="Tabs.Parameters.AnalogOutput"/>, <see cref="Tabs.Parameters.Motor"/>,
        /// <see cref="Tabs.Parameters.Regulation"/>, <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.Standstill"/>, <see cref="Tabs.Parameters.Units"/>,
        /// <see cref="Tabs.Parameters.WindowSettings"/>, <see cref="Tabs.Parameters.Object1018"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonWriteParameterFailed = new StaticResourceKey(typeof(ResourceKeys), "ReasonWriteParameterFailed");

        /// <summary>
        /// A resource key for issue based reasons in <see cref="Tabs.Parameters.Default"/>,
        /// <see cref="Tabs.Parameters.Device"/>, <see cref="Tabs.Parameters.Gear"/>,
        /// <see cref="Tabs.Parameters.Object1018"/>, <see cref="Tabs.Parameters.DigitalInput"/>,
        /// <see cref="Tabs.Parameters.DigitalOutput"/>, <see cref="Tabs.Parameters.AnalogInput"/>,
        /// <see cref="Tabs.Parameters.AnalogOutput"/>, <see cref="Tabs.Parameters.Motor"/>,
        /// <see cref="Tabs.Parameters.Regulation"/>, <see cref="Tabs.Parameters.Sensors"/>,
        /// <see cref="Tabs.Parameters.Standstill"/>, <see cref="Tabs.Parameters.Units"/>,
        /// <see cref="Tabs.Parameters.WindowSettings"/>, <see cref="Tabs.Parameters.Object1018"/>
        /// and <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonFailedSaveAllParameters = new StaticResourceKey(typeof(ResourceKeys), "ReasonFailedSaveAllParameters");

        /// <summary>
        /// A resource key for issue based reasons in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonTuningProcessFailed = new StaticResourceKey(typeof(ResourceKeys), "ReasonTuningProcessFailed");

        /// <summary>
        /// A resource key for issue based reasons in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonNoCommunication = new StaticResourceKey(typeof(ResourceKeys), "ReasonNoCommunication");

        /// <summary>
        /// A resource key for advices in <see cref="Tabs.Parameters.Sensors"/> and all module
        /// <see cref="Tabs.Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey AdviceIncreaseDataRate = new StaticResourceKey(typeof(ResourceKeys), "AdviceIncreaseDataRate");

        /// <summary>
        /// A resource key for advices in <see cref="Tabs.Parameters.Sensors"/> and all module
        /// <see cref="Tabs.Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey AdviceIncreaseDataRateOnPage = new StaticResourceKey(typeof(ResourceKeys), "AdviceIncreaseDataRateOnPage");

        /// <summary>
        /// A resource key for advices in <see cref="Tabs.Parameters.Sensors"/> and all module
        /// <see cref="Tabs.Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey AdviceDecreaseMaxSpeedOnPage = new StaticResourceKey(typeof(ResourceKeys), "AdviceDecreaseMaxSpeedOnPage");
        
        /// <summary>
        /// A resource key for advices in <see cref="Tabs.Parameters.Sensors"/> and all module
        /// <see cref="Tabs.Tuning"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey AdviceDoNotUseForCommutationOnPage = new StaticResourceKey(typeof(ResourceKeys), "AdviceDoNotUseForCommutationOnPage");

        /// <summary>
        /// A resource key for reasons in <see cref="Tabs.Parameters.Object1018"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ReasonObjectSizeToLarge = new StaticResourceKey(typeof(ResourceKeys), "ReasonObjectSizeToLarge");
        
        /// <summary>
        /// A resource key for reasons in <see cref="Tabs.Parameters.Object1018"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey RemainingObjectSizeByte = new StaticResourceKey(typeof(ResourceKeys), "RemainingObjectSizeByte");
        
        /// <summary>
        /// A resource key for reasons in <see cref="Tabs.Parameters.Object1018"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey RemainingObjectSizeBytes = new StaticResourceKey(typeof(ResourceKeys), "RemainingObjectSizeBytes");
        
        /// <summary>
        /// A resource key for reasons in <see cref="Tabs.Parameters.Object1018"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ReasonObjectAlreadyMapped = new StaticResourceKey(typeof(ResourceKeys), "ReasonObjectAlreadyMapped");

        /// <summary>
        /// A resource key for reasons in all tabs of module <see cref="Parameterization"/> to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonControllerVersionMismatch = new StaticResourceKey(typeof(ResourceKeys), "ReasonControllerVersionMismatch");

        /// <summary>
        /// A resource key for reasons in <see cref="Startup.TouchProbe"/> and
        /// <see cref="Tabs.Parameters.TouchProbe"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey ReasonDigitalInputConfiguredAs = new StaticResourceKey(typeof(ResourceKeys), "ReasonDigitalInputConfiguredAs");

        /// <summary>
        /// A resource key for reasons in <see cref="Tabs.Parameters.Device"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ReasonTorqueConstantNotDefinedCorrectly = new StaticResourceKey(typeof(ResourceKeys), "ReasonTorqueConstantNotDefinedCorrectly");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterCurrentActualValueAveraged = new StaticResourceKey(typeof(ResourceKeys), "ParameterCurrentActualValueAveraged");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterHomeOffset = new StaticResourceKey(typeof(ResourceKeys), "ParameterHomeOffset");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterHomePosition = new StaticResourceKey(typeof(ResourceKeys), "ParameterHomePosition");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterHomingAcceleration = new StaticResourceKey(typeof(ResourceKeys), "ParameterHomingAcceleration");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterHomingCurrentThreshold = new StaticResourceKey(typeof(ResourceKeys), "ParameterHomingCurrentThreshold");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterHomingMethod = new StaticResourceKey(typeof(ResourceKeys), "ParameterHomingMethod");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMotorRatedTorque = new StaticResourceKey(typeof(ResourceKeys), "ParameterMotorRatedTorque");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterPositionActualValue = new StaticResourceKey(typeof(ResourceKeys), "ParameterPositionActualValue");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterPositionDemandValue = new StaticResourceKey(typeof(ResourceKeys), "ParameterPositionDemandValue");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterProfileAcceleration = new StaticResourceKey(typeof(ResourceKeys), "ParameterProfileAcceleration");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterProfileDeceleration = new StaticResourceKey(typeof(ResourceKeys), "ParameterProfileDeceleration");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterProfileType = new StaticResourceKey(typeof(ResourceKeys), "ParameterProfileType");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterQuickStopDeceleration = new StaticResourceKey(typeof(ResourceKeys), "ParameterQuickStopDeceleration");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterSpeedForSwitchSearch = new StaticResourceKey(typeof(ResourceKeys), "ParameterSpeedForSwitchSearch");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterSpeedForZeroSearch = new StaticResourceKey(typeof(ResourceKeys), "ParameterSpeedForZeroSearch");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterTargetTorque = new StaticResourceKey(typeof(ResourceKeys), "ParameterTargetTorque");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterTargetCurrent = new StaticResourceKey(typeof(ResourceKeys), "ParameterTargetCurrent");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterTargetVelocity = new StaticResourceKey(typeof(ResourceKeys), "ParameterTargetVelocity");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterTorqueActualValueAveraged = new StaticResourceKey(typeof(ResourceKeys), "ParameterTorqueActualValueAveraged");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterTorqueOffset = new StaticResourceKey(typeof(ResourceKeys), "ParameterTorqueOffset");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterVelocityActualValue = new StaticResourceKey(typeof(ResourceKeys), "ParameterVelocityActualValue");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterVelocityActualValueAveraged = new StaticResourceKey(typeof(ResourceKeys), "ParameterVelocityActualValueAveraged");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterVelocityDemandValue = new StaticResourceKey(typeof(ResourceKeys), "ParameterVelocityDemandValue");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterTargetPosition = new StaticResourceKey(typeof(ResourceKeys), "ParameterTargetPosition");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterProfileVelocity = new StaticResourceKey(typeof(ResourceKeys), "ParameterProfileVelocity");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterPositionOffset = new StaticResourceKey(typeof(ResourceKeys), "ParameterPositionOffset");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/> and all module
        /// <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterVelocityOffset = new StaticResourceKey(typeof(ResourceKeys), "ParameterVelocityOffset");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Default"/>, <see cref="Tabs.Parameters.Sensors"/>
        /// and all module <see cref="Tabs.Startup"/> tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMaxSpeed = new StaticResourceKey(typeof(ResourceKeys), "ParameterMaxSpeed");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMotorModelTransitionA = new StaticResourceKey(typeof(ResourceKeys), "ParameterMotorModelTransitionA");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMotorModelTransitionB = new StaticResourceKey(typeof(ResourceKeys), "ParameterMotorModelTransitionB");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterKalmanCurrentGain1 = new StaticResourceKey(typeof(ResourceKeys), "ParameterKalmanCurrentGain1");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterKalmanBackEmfGain1 = new StaticResourceKey(typeof(ResourceKeys), "ParameterKalmanBackEmfGain1");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterKalmanCurrentGain2 = new StaticResourceKey(typeof(ResourceKeys), "ParameterKalmanCurrentGain2");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterKalmanBackEmfGain2 = new StaticResourceKey(typeof(ResourceKeys), "ParameterKalmanBackEmfGain2");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMagnitudeOffsetCurrentFactor1 = new StaticResourceKey(typeof(ResourceKeys), "ParameterMagnitudeOffsetCurrentFactor1");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMagnitudeOffsetCurrentFactor2 = new StaticResourceKey(typeof(ResourceKeys), "ParameterMagnitudeOffsetCurrentFactor2");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMagnitudeOffsetCurrentThreshold = new StaticResourceKey(typeof(ResourceKeys), "ParameterMagnitudeOffsetCurrentThreshold");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Regulation"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterObserverSwitchHysteresisLowerThreshold = new StaticResourceKey(typeof(ResourceKeys), "ParameterObserverSwitchHysteresisLowerThreshold");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.AnalogInput"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterAnalogInputXKey = new StaticResourceKey(typeof(ResourceKeys), "ParameterAnalogInputXKey");

        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Device"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterTemperaturePowerStage = new StaticResourceKey(typeof(ResourceKeys), "ParameterTemperaturePowerStage");
        
        /// <summary>
        /// A resource key for messages in <see cref="Tabs.Parameters.Device"/> to support
        /// error handling.
        /// </summary>
        public static readonly ResourceKey ParameterMaxTemperaturePowerStage = new StaticResourceKey(typeof(ResourceKeys), "ParameterMaxTemperaturePowerStage");
        #endregion

        #region Solution Message Keys

        /// <summary>
        /// A resource key for command notifications in all tabs of module <see cref="Parameterization"/>
        /// to support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionPageValidationFailed = new StaticResourceKey(typeof(ResourceKeys), "SolutionPageValidationFailed");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Startup"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionStartupFailedSaveAllParameters = new StaticResourceKey(typeof(ResourceKeys), "SolutionStartupFailedSaveAllParameters");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionTuningFailedSaveAllParameters = new StaticResourceKey(typeof(ResourceKeys), "SolutionTuningFailedSaveAllParameters");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Parameterization"/>
        /// tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionCanFailedSaveAllParameters = new StaticResourceKey(typeof(ResourceKeys), "SolutionCanFailedSaveAllParameters");

        /// <summary>
        /// A resource key for command notifications in all tabs of modules
        /// <see cref="Parameterization"/> and <see cref="Startup"/> to support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionWriteParameterFailed = new StaticResourceKey(typeof(ResourceKeys), "SolutionWriteParameterFailed");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionTuningProcessFailed = new StaticResourceKey(typeof(ResourceKeys), "SolutionTuningProcessFailed");
 
        /// <summary>
        /// A resource key for command notifications in all module <see cref="Parameterization"/>
        /// tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionEnsureNodeOnline = new StaticResourceKey(typeof(ResourceKeys), "SolutionEnsureNodeOnline");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Parameterization"/>
        /// tabs to support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionUseAnotherNodeId = new StaticResourceKey(typeof(ResourceKeys), "SolutionUseAnotherNodeId");

        /// <summary>
        /// A resource key for command notifications in all module <see cref="Tuning"/> tabs to
        /// support error handling.
        /// </summary>
        public static readonly ResourceKey SolutionTuningFailedVersionMismatch = new StaticResourceKey(typeof(ResourceKeys), "SolutionTuningFailedVersionMismatch");
        #endregion

        #region Advice Msg Keys

        /// <summary>
        /// A resource key for advice used in <see cref="Tabs.Parameters.TouchProbe"/> and
        /// <see cref="Startup.TouchProbe"/>.
        /// </summary>
        public static readonly ResourceKey AdviceNoDigitalInputForTouchProbe = new StaticResourceKey(typeof(ResourceKeys), "AdviceNoDigitalInputForTouchProbe");

        /// <summary>
        /// A resource key for advice used in <see cref="Tabs.Parameters.TouchProbe"/> and
        /// <see cref="Startup.TouchProbe"/>.
        /// </summary>
        public static readonly ResourceKey AdviceMainSensorNoIndexSupport = new StaticResourceKey(typeof(ResourceKeys), "AdviceMainSensorNoIndexSupport");

        /// <summary>
        /// A resource key for advice used in <see cref="Tabs.Parameters.TouchProbe"/>,
        /// <see cref="Tabs.Tuning.HomingOperation"/> and <see cref="Tabs.Tuning.TrackingWindow"/>.
        /// </summary>
        public static readonly ResourceKey AdviceConfigureSensorsOnPage = new StaticResourceKey(typeof(ResourceKeys), "AdviceConfigureSensorsOnPage");

        /// <summary>
        /// A resource key for advice used in <see cref="Tabs.Parameters.Sensors"/> and
        /// <see cref="Tabs.Parameters.TouchProbe"/>.
        /// </summary>
        public static readonly ResourceKey AdviceConfigureCommutationSensor = new StaticResourceKey(typeof(ResourceKeys), "AdviceConfigureCommutationSensor");

        /// <summary>
        /// A resource key for advice used in almost all parameter and tuning pages.
        /// </summary>
        public static readonly ResourceKey AdviceConfigureSensorOnPage = new StaticResourceKey(typeof(ResourceKeys), "AdviceConfigureSensorOnPage");
        #endregion

        #region Command Notification Labels

        /// <summary>
        /// A resource key for the status bit "Ready To Switch On" of tabs in both module Startup
        /// and Tuning only for command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordReadyToSwitchOn = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordReadyToSwitchOn");

        /// <summary>
        /// A resource key for the status bit "Switched On" of tabs in both module Startup
        /// and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordSwitchedOn = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordSwitchedOn");

        /// <summary>
        /// A resource key for the status bit "Operation Enable" of tabs in both module Startup and
        /// Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordOperationEnable = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordOperationEnable");

        /// <summary>
        /// A resource key for the status bit "Fault" of tabs in both module Startup and Tuning in
        /// command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordFault = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordFault");

        /// <summary>
        /// A resource key for the status bit "Voltage Enabled" of tabs in both module Startup
        /// and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordVoltageEnabled = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordVoltageEnabled");

        /// <summary>
        /// A resource key for the status bit Quick Stop of tabs in both module Startup and Tuning in
        /// command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordQuickStop = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordQuickStop");

        /// <summary>
        /// A resource key for the status bit "Switched On Disable" of tabs in both module Startup and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordSwitchedOnDisable = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordSwitchedOnDisable");

        /// <summary>
        /// A resource key for the status bit "Warning" of tabs in both module Startup
        /// and Tuning in command notification of <see cref="Commanding.Control"/> and command
        /// notification <see cref="Tabs.Parameters.Device"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordWarning = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordWarning");

        /// <summary>
        /// A resource key for the status bit "Reserved" of tabs in both module Startup and Tuning
        /// in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordReserved = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordReserved");

        /// <summary>
        /// A resource key for the status bit "Remote" of tabs in both module Startup and Tuning
        /// in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordRemote = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordRemote");

        /// <summary>
        /// A resource key for the status bit "Target Reached" of tabs in both module Startup and
        /// Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordTargetReached = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordTargetReached");

        /// <summary>
        /// A resource key for the status bit "Internal Limit Active" of tabs in both module
        /// Startup and Tuning in command notification of <see cref="Commanding.Control"/> and
        /// command notification <see cref="Tabs.Parameters.Device"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordInternalLimitActive = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordInternalLimitActive");

        /// <summary>
        /// A resource key for the status bit "Set Point Acknowledge" of tabs in both module Startup
        /// and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordSetpointAck = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordSetpointAck");

        /// <summary>
        /// A resource key for the status bit "Speed" of tabs in both module Startup and Tuning
        /// in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordSpeed = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordSpeed");

        /// <summary>
        /// A resource key for the status bit "Homing Attained" of tabs in both module Startup and
        /// Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordHomingAttained = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordHomingAttained");

        /// <summary>
        /// A resource key for the status bit "Device Follows Command Value" of tabs in both module
        /// Startup and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordDriveFollowsCommandValue = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordDriveFollowsCommandValue");

        /// <summary>
        /// A resource key for the status bit "Maximum Slippage Error" of tabs in both module
        /// Startup and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordMaxSlippageError = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordMaxSlippageError");

        /// <summary>
        /// A resource key for the status bit "Following Error/ Speed" of tabs in both module
        /// Startup and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordFollowingError = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordFollowingError");

        /// <summary>
        /// A resource key for the status bit "Not Used ..." of tabs in both module Startup and
        /// Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordNotUsed = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordNotUsed");

        /// <summary>
        /// A resource key for the status bit "Homing Error/ Speed" of tabs in both module Startup
        /// and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordHomingError = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordHomingError");

        /// <summary>
        /// A resource key for the status bit "Position Referenced To Home Position" of tabs in both
        /// module Startup and Tuning in command notification of <see cref="Commanding.Control"/>.
        /// </summary>
        public static readonly ResourceKey LabelStatuswordPositionReferencedToHomePosition = new StaticResourceKey(typeof(ResourceKeys), "LabelStatuswordPositionReferencedToHomePosition");
        #endregion

        #region Command Trace Labels

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelApplicationLayer = new StaticResourceKey(typeof(ResourceKeys), "LabelApplicationLayer");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelDeviceLayer = new StaticResourceKey(typeof(ResourceKeys), "LabelDeviceLayer");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelProtocolLayer = new StaticResourceKey(typeof(ResourceKeys), "LabelProtocolLayer");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelInterfaceLayer = new StaticResourceKey(typeof(ResourceKeys), "LabelInterfaceLayer");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelNoLayer = new StaticResourceKey(typeof(ResourceKeys), "LabelNoLayer");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelAllLayers = new StaticResourceKey(typeof(ResourceKeys), "LabelAllLayers");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelDelete = new StaticResourceKey(typeof(ResourceKeys), "LabelDelete");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelDeleteAll = new StaticResourceKey(typeof(ResourceKeys), "LabelDeleteAll");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelExpand = new StaticResourceKey(typeof(ResourceKeys), "LabelExpand");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelExpandAll = new StaticResourceKey(typeof(ResourceKeys), "LabelExpandAll");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelCollapse = new StaticResourceKey(typeof(ResourceKeys), "LabelCollapse");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelCollapseAll = new StaticResourceKey(typeof(ResourceKeys), "LabelCollapseAll");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelLoad = new StaticResourceKey(typeof(ResourceKeys), "LabelLoad");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelSave = new StaticResourceKey(typeof(ResourceKeys), "LabelSave");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelLoadCommandTraceFailed = new StaticResourceKey(typeof(ResourceKeys), "LabelLoadCommandTraceFailed");

        /// <summary>
        /// A resource key for the label used in <see cref="View.CommandTrace"/>.
        /// </summary>
        public static readonly ResourceKey LabelSaveCommandTraceFailed = new StaticResourceKey(typeof(ResourceKeys), "LabelSaveCommandTraceFailed");
        #endregion

        #region Watermark Labels

        /// <summary>
        /// A resource key for the label used in <see cref="Controls.SearchControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelSearchCtrlWatermark = new StaticResourceKey(typeof(ResourceKeys), "LabelSearchCtrlWatermark");

        /// <summary>
        /// A resource key for the label used in <see cref="Controls.WizardControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelBackKey = new StaticResourceKey(typeof(ResourceKeys), "LabelBackKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Controls.WizardControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelNextKey = new StaticResourceKey(typeof(ResourceKeys), "LabelNextKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Controls.WizardControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelCancelKey = new StaticResourceKey(typeof(ResourceKeys), "LabelCancelKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Controls.WizardControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelHelpKey = new StaticResourceKey(typeof(ResourceKeys), "LabelHelpKey");

        /// <summary>
        /// A resource key for the label used in <see cref="Controls.WizardControl"/>.
        /// </summary>
        public static readonly ResourceKey LabelFinishKey = new StaticResourceKey(typeof(ResourceKeys), "LabelFinishKey");
        #endregion

        #region <view.ObjectsView> Labels

        /// <summary>
        /// A resource key for the label used in <see cref="View.ObjectsView"/>
        /// for text of the group sdo.
        /// </summary>
        public static readonly ResourceKey LabelServiceDataObjects = new StaticResourceKey(typeof(ResourceKeys), "LabelServiceDataObjects");

        /// <summary>
        /// A resource key for the label used in <see cref="View.ObjectsView"/>
        /// for text of the group pdos.
        /// </summary>
        public static readonly ResourceKey LabelProcessDataObjects = new StaticResourceKey(typeof(ResourceKeys), "LabelProcessDataObjects");

        /// <summary>
        /// A resource key for the label used in <see cref="View.ObjectsView"/>
        /// for text of the group Receive PDOS.
        /// </summary>
        public static readonly ResourceKey LabelReceivePdos = new StaticResourceKey(typeof(ResourceKeys), "LabelReceivePdos");

        /// <summary>
        /// A resource key for the label used in <see cref="View.ObjectsView"/>
        /// for text of the group Transmit PDOS.
        /// </summary>
        public static readonly ResourceKey LabelTransmitPdos = new StaticResourceKey(typeof(ResourceKeys), "LabelTransmitPdos");

        /// <summary>
        /// A resource key for the label used in <see cref="View.ObjectsView"/>
        /// for text of the group CANopen error protocol.
        /// </summary>
        public static readonly ResourceKey LabelErrorProtocol = new StaticResourceKey(typeof(ResourceKeys), "LabelErrorProtocol");

        /// <summary>
        /// A resource key for the label used in <see cref="View.ObjectsView"/>
        /// for text of the watermark of the filter text box.
        /// </summary>
        public static readonly ResourceKey LabelMappableParameterFilterWatermark = new StaticResourceKey(typeof(ResourceKeys), "LabelMappableParameterFilterWatermark");
        #endregion

        #region Description Labels

        /// <summary>
        /// A resource key for the label used in <see cref="View.Device"/>
        /// for found description of the group sdo.
        /// </summary>
        public static readonly ResourceKey DescriptionServiceDataObjectsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionServiceDataObjectsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="View.Device"/>
        /// for found description of the group Receive PDOS.
        /// </summary>
        public static readonly ResourceKey DescriptionReceivePdosPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionReceivePdosPage");

        /// <summary>
        /// A resource key for the label used in <see cref="View.Device"/>
        /// for found description of the group Transmit PDOS.
        /// </summary>
        public static readonly ResourceKey DescriptionTransmitPdosPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionTransmitPdosPage");

        /// <summary>
        /// A resource key for the label used in <see cref="View.Device"/>
        /// for found description of the group error protocol.
        /// </summary>
        public static readonly ResourceKey DescriptionErrorProtocolPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionErrorProtocolPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.SafetyInstructionsPage"/>
        /// for found Type.
        /// </summary>
        public static readonly ResourceKey DescriptionSafetyInstructionsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionSafetyInstructionsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.MotorPage"/>
        /// for found description.
        /// </summary>
        public static readonly ResourceKey DescriptionMotorPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionMotorPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.GearPage"/>
        /// for found description.
        /// </summary>
        public static readonly ResourceKey DescriptionGearPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionGearPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.CommutationPage"/>
        /// for found description.
        /// </summary>
        public static readonly ResourceKey DescriptionCommutationPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionCommutationPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.SensorsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionSensorsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionSensorsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.UnitsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionUnitsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionUnitsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.RegulationPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionRegulationPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionRegulationPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.LimitsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionLimitsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionLimitsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.DeviceControlPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionDeviceControlPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionDeviceControlPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.StandstillPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionStandstillPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionStandstillPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.WindowSettingsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionPositionPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionPositionPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.TouchProbePage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionTouchProbePage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionTouchProbePage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.DigitalInputsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionDigitalInputsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionDigitalInputsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.DigitalOutputsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionDigitalOutputsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionDigitalOutputsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.AnalogInputsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionAnalogInputsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionAnalogInputsPage");

        /// <summary>
        /// A resource key for the label used in <see cref="Parameterization.AnalogOutputsPage"/>
        /// for description.
        /// </summary>
        public static readonly ResourceKey DescriptionAnalogOutputsPage = new StaticResourceKey(typeof(ResourceKeys), "DescriptionAnalogOutputsPage");
        #endregion

        #region Tool Tips

        /// <summary>
        /// A resource key for the tool tip used in many tabs to indicate enabled direction
        /// changed note.
        /// </summary>
        public static readonly ResourceKey TooltipDirectionNote = new StaticResourceKey(typeof(ResourceKeys), "TooltipDirectionNote");

        /// <summary>
        /// A resource key for the tool tip used in many tabs to indicate same direction between
        /// quadrant counts and movement.
        /// </summary>
        public static readonly ResourceKey TooltipIncEncDirectionDravovan = new StaticResourceKey(typeof(ResourceKeys), "TooltipIncEncDirectionDravovan");

        /// <summary>
        /// A resource key for the tool tip used in many tabs to indicate opposite direction between
        /// quadrant counts and movement.
        /// </summary>
        public static readonly ResourceKey TooltipIncEncDirectionInverted = new StaticResourceKey(typeof(ResourceKeys), "TooltipIncEncDirectionInverted");

        /// <summary>
        /// A resource key for the tool tip used in many tabs to indicate same direction between
        /// sin/cos signals and movement.
        /// </summary>
        public static readonly ResourceKey TooltipSsiDirectionDravovan = new StaticResourceKey(typeof(ResourceKeys), "TooltipSsiDirectionDravovan");

        /// <summary>
        /// A resource key for the tool tip used in many tabs to indicate opposite direction between
        /// sin/cos signals and movement.
        /// </summary>
        public static readonly ResourceKey TooltipSsiDirectionInverted = new StaticResourceKey(typeof(ResourceKeys), "TooltipSsiDirectionInverted");
        #endregion
    }
}
